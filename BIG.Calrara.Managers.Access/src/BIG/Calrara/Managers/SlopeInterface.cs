/*
 * Polls a reservation REST API on a background thread and mirrors each reservation into the local
 * reservation store through the base-class check-in, check-out and room-change operations. Start
 * reads the settings from the SETTINGS table: base URL, bearer key, last sync time, poll interval
 * and notify flag. It then builds one shared HttpClient and starts the worker thread.
 * ElaborateRequestsAsync pages through reservations whose arrival falls on or after the day before
 * the last sync and hands each page to HandleSlopeRequest. When at least one page was read, it
 * persists the cycle's start time as the new sync point. Stop aborts the worker, and Dispose runs
 * Stop before base disposal.
 */
namespace BIG.Calrara.Managers
{
    using System;
    using System.Collections.Generic;

    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    using BIG.Database.Classes;
    using BIG.Calrara.BIGPMSInterface;
    using BIG.Static.Enum;

    using BIG.Static;
    using System.Net.Http.Headers;
    using System.Net.Http;

    public class SlopeInterface : PMSInterface
    {
        /// <summary>
        /// Returns true once the settings are loaded and the worker thread is started. Any
        /// exception is logged and yields false, and fields assigned before the failure keep their
        /// new values.
        /// </summary>
        public override bool Start()
        {
            bool retVal = true;

            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SlopeInterface: starting");

                this.url = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeUrl", "VALUE", "https://api.staging.slope.it", true);
                this.APIKey = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeAPIKey", "VALUE", "<api-key>", true);
                // The fallback value is DateTime.MinValue in the same timestamp format, so an
                // unset setting parses back to MinValue. The check below then replaces it with the
                // current time, and a first run only asks for arrivals from the previous day
                // onward.
                this.lastDateTimeSync = global::BIG.Static.BIG.GetDateTimeWelbeRiaFormat(global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeLastDateTimeSync", "VALUE", global::BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue, false), true));
                if (this.lastDateTimeSync == DateTime.MinValue)
                {
                    this.lastDateTimeSync = DateTime.Now;
                }
                // The interval is in seconds because the loop sleeps timeBetweenTwoPoll * 1000 ms.
                // The default of 50 gives a 50-second pause after every cycle.
                this.timeBetweenTwoPoll = global::BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeTimePoll", "VALUE", 50, true);

                this.sendNotifyToCustomer = global::BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeSendNotifyToCustomer", "VALUE", true, true);

                // One client is created per Start and reused by every request on the worker
                // thread. The Accept header and bearer token are set as defaults, so each GetAsync
                // carries them without per-request setup.
                this.httpClient = new HttpClient();
                this.httpClient.DefaultRequestHeaders.Accept.Clear();
                this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                this.httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.APIKey);

                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> ElaborateRequestsAsync: pre started....");
                // The field is assigned before the thread starts, which matters because the
                // worker's loop condition reads this same field.
                this.elaborateRequestsThread = new Thread(new ThreadStart(this.ElaborateRequestsAsync));
                this.elaborateRequestsThread.Start();
            }
            catch (Exception e)
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "Start", e.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Aborts the worker thread only if Start created one. It returns false when the abort
        /// throws.
        /// </summary>
        public override bool Stop()
        {
            bool retVal = true;

            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SlopeInterface: stop elaborate requests thread.");

                if (this.elaborateRequestsThread != null)
                {
                    this.elaborateRequestsThread.Abort();
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "Stop", e.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Stops polling first so the worker is no longer running when the base-class resources are
        /// released.
        /// </summary>
        public override void Dispose()
        {
            this.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Handles one page of reservations. A reservation lacking an order, customer or lodging is
        /// skipped without a log entry. A cancelled reservation that exists locally is checked out.
        /// An existing one whose dates, room or guest data differ is moved with ChangeRoom. An
        /// unknown one whose check-in time has passed is checked in. A single try wraps the whole
        /// loop, so an exception abandons the rest of the page. It is logged and not rethrown,
        /// which lets the caller keep paging.
        /// </summary>
        private void HandleSlopeRequest(SlopeData data)
        {
            // These lists are filled through ref by GetReservationByReservationCode and are
            // declared once for the whole page rather than per reservation.
            List<SelraLio> reservationsDB = null;
            List<SelraLio> reservationsDB2 = null;
            BIGCustomerStaffDB customerStaffDB = null;
            List<BIGCustomerStaffDB> customersStaffDB = null;

            try
            {
                foreach(SlopeReservation reservation in data.Data)
                {
                    if (reservation.Order != null && reservation.Order.Customer != null && reservation.Lodging != null)
                    {
                        this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Received reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ") " + reservation.Lodging.Name);

                        // A cancelled reservation with no local record matches neither branch and
                        // is ignored.
                        if (reservation.IsCanceled)
                        {
                            if (this.bigQuery.GetReservationByReservationCode(reservation.Id, ref reservationsDB))
                            {
                                if (this.CheckOut(0, WORKSTATION_NAME, reservation.Lodging.Name, reservation.Id, true))
                                {
                                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Deleted reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ")");
                                }
                                else
                                {
                                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Unable to delete reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ")");
                                }                                
                            }
                        }
                        else
                        {
                            if (this.bigQuery.GetReservationByReservationCode(reservation.Id, ref reservationsDB2))
                            {
                                // exitLoop here means "a difference was found". Once it is true,
                                // later local records are no longer compared and the flag stays
                                // set.
                                bool exitLoop = false;
                                foreach(SelraLio reservationDB in reservationsDB2)
                                {
                                    // Only the date parts are compared, so a changed time on the
                                    // same day counts as no change. For example, a local arrival
                                    // on day 10 against a remote arrival on day 11 sets the flag.
                                    if (
                                        !exitLoop && (reservationDB.ArrivalDate.Date != reservation.StayPeriod.Arrival.Date ||
                                            reservationDB.DepartureDate.Date != reservation.StayPeriod.Departure.Date ||
                                            reservationDB.NRoom != reservation.Lodging.Name))
                                        {
                                            exitLoop = true;
                                        }

                                        // The customer is looked up only while no difference has
                                        // been found. If the lookup fails, this record counts as
                                        // unchanged.
                                        if (!exitLoop && this.bigQuery.GetCustomerStaffByID(reservationDB.IDCustomer, ref customerStaffDB, false))
                                        {
                                            // The email is compared only when the remote customer
                                            // has a primary email. A reservation without one is
                                            // never moved because of the email alone.
                                            exitLoop = exitLoop || (
                                                                    customerStaffDB.Name != reservation.Order.Customer.FirstName ||
                                                                    customerStaffDB.Surname != reservation.Order.Customer.LastName ||
                                                                    (reservation.Order.Customer.PrimaryEmail != null && customerStaffDB.EmailWork != reservation.Order.Customer.PrimaryEmail.Address)
                                                                   );
                                        }
                                }

                                if (exitLoop)
                                {
                                    // The stay period supplies only the date. The date string and
                                    // defaultArrivalTime (or defaultDepartureTime for the end) are
                                    // joined with a space and parsed back into a DateTime.
                                    DateTime startReservation = global::BIG.Static.BIG.GetDateTimeWelbeRiaFormat(global::BIG.Static.BIG.GetDateWelbeRiaFormat(reservation.StayPeriod.Arrival) + " " + this.defaultArrivalTime);
                                    DateTime endReservation = global::BIG.Static.BIG.GetDateTimeWelbeRiaFormat(global::BIG.Static.BIG.GetDateWelbeRiaFormat(reservation.StayPeriod.Departure) + " " + this.defaultDepartureTime);

                                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Change reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ") to room " + reservation.Lodging.Name +  " for period [" + startReservation.ToString() + " | " + endReservation.ToString() + "]");
                                    // The source room comes from the first local record and the
                                    // target room from the lodging name. Other local records with
                                    // the same code are not used here.
                                    this.ChangeRoom(0, WORKSTATION_NAME, reservationsDB2[0].NRoom, reservation.Lodging.Name, startReservation, endReservation, reservation.Id, true, 1, PMS.Slope, "", "", "");
                                }
                            }
                            else if(reservation.CheckInDate != null && reservation.CheckInDate < DateTime.Now)
                            {
                                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ") created!");

                                // The customer email falls back to an empty string when there is
                                // no primary email. The notify flag read in Start is passed
                                // through on every check-in.
                                this.CheckIn(0, WORKSTATION_NAME, reservation.Lodging.Name, reservation.Order.Customer.LastName, reservation.Order.Customer.FirstName,
                                    global::BIG.Static.BIG.GetDateWelbeRiaFormat(reservation.StayPeriod.Arrival), global::BIG.Static.BIG.GetDateWelbeRiaFormat(reservation.StayPeriod.Departure),
                                    true, reservation.Id, true, 1, true, (reservation.Order.Customer.PrimaryEmail != null ? reservation.Order.Customer.PrimaryEmail.Address : ""), PMS.Slope, "", 0, 0, true, this.sendNotifyToCustomer);

                                // The guest just checked in is found again by surname, first name
                                // and Guest type. If several guests share the name, only the first
                                // in the list is updated. SaveChanges runs even when no phone
                                // number arrived.
                                if (this.bigQuery.GetCustomerStaffBySurnameNameAndType(reservation.Order.Customer.LastName, reservation.Order.Customer.FirstName, CustomerStaffTypeID.Guest, ref customersStaffDB))
                                {
                                    if(reservation.Order.Customer.PrimaryPhoneNumber != null) { 
                                        customersStaffDB[0].PhonePersonal = this.bigQuery.GetPhoneNumberClear(reservation.Order.Customer.PrimaryPhoneNumber.Number);
                                    }
                                    customersStaffDB[0].SaveChanges(WORKSTATION_NAME);
                                }
                                else
                                {
                                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SLOPE INTERFACE: Found no customers with data " + reservation.Order.Customer.LastName + " " +  reservation.Order.Customer.FirstName + " " +  CustomerStaffTypeID.Guest + " so the notify will not be sent");
                                }
                            }
                            else
                            {
                                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> Reservation with code " + reservation.Id + " (" + reservation.Order.Customer.LastName + " " + reservation.Order.Customer.FirstName + ") not created, not in checkin");
                            }
                        }                        
                    }
                }                
            }
            catch (Exception de)
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "handleSlopeRequest", de.Message);
            }
        }

        /// <summary>
        /// Worker loop that runs one sync cycle, then sleeps for the poll interval. A cycle fetches
        /// pages from 1 upward until pagination reports no next page or a request returns a failure
        /// status. If any page succeeded, the time captured before the first request becomes
        /// lastDateTimeSync, both in memory and in SETTINGS.
        /// </summary>
        private void ElaborateRequestsAsync()
        {
            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> ElaborateRequestsAsync: started....");
                // The running thread sees its own IsAlive as true, so the loop is left only
                // through an exception that reaches the outer catch, such as the abort raised by
                // Stop.
                while (this.elaborateRequestsThread.IsAlive)
                {
                    try
                    {
                        bool hasNextPage = true;
                        int pageCount = 1;
                        // The time is captured before the first request so that the stored sync
                        // point is the cycle's start, not its end.
                        DateTime dateTimeSyncTry = DateTime.Now;
                        bool hasRead = false;

                        while (hasNextPage)
                        {
                            string APItoCall = this.APIReservation;
                            APItoCall += ("?page=" + pageCount);
                            APItoCall += "&expand=lodging,order.customer.primaryEmail,order.customer.primaryPhoneNumber";
                            // The quoted hyphens make the date format culture-independent. For a
                            // last sync on day D, the filter asks for arrivals on or after day
                            // D-1.
                            APItoCall += ("&filter=stayPeriod.arrival:ge:" + this.lastDateTimeSync.AddDays(-1).ToString("yyyy'-'MM'-'dd"));

                            this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> ElaborateRequestsAsync: synching with url " + this.url + APItoCall);

                            Task<HttpResponseMessage> response = this.httpClient.GetAsync(this.url + APItoCall);
                            // Waiting blocks the worker thread. A transport failure surfaces as an
                            // exception caught by the inner catch, which ends the cycle without
                            // advancing the sync time.
                            response.Wait();
                            HttpResponseMessage Res = response.Result;

                            this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> ElaborateRequestsAsync: synching with url " + this.url + APItoCall);

                            if (Res.IsSuccessStatusCode)
                            {
                                SlopeData result = JsonConvert.DeserializeObject<SlopeData>(Res.Content.ReadAsStringAsync().Result);

                                this.HandleSlopeRequest(result);

                                // If a later page fails, the pages already handled stay applied
                                // and hasRead remains true, so the sync time still advances for
                                // this cycle.
                                hasNextPage = result.Pagination.HasNextPage;
                                pageCount++;

                                hasRead = true;
                            }
                            else
                            {
                                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SLOPE-> ElaborateRequestsAsync: synching with url " + APItoCall + " result: " + Res.StatusCode);
                                // A failure status ends paging for this cycle. The next attempt
                                // waits for the poll interval.
                                hasNextPage = false;
                            }
                        }

                        if (hasRead)
                        {
                            // The sync time is written to SETTINGS as well, so a restart resumes
                            // from this point through Start.
                            this.lastDateTimeSync = dateTimeSyncTry;
                            global::BIG.Static.DB.SetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SlopeLastDateTimeSync", "VALUE", global::BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.lastDateTimeSync, false));
                        }
                    }
                    catch (Exception e)
                    {
                        this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "ElaborateRequests", e.Message);

                    }
                    finally
                    {
                        // The sleep sits in finally, so it also follows a failed cycle. This
                        // retries at the poll interval instead of in a tight loop.
                        Thread.Sleep(this.timeBetweenTwoPoll * 1000);
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "ElaborateRequests out of while", e.Message);
            }
        }
    }
}

/*
 * Polls a remote PMS endpoint on a background thread and applies the returned reservation records
 * locally through the base-class check-in, check-out, room-change and create operations. Start
 * reads the settings from SETTINGS: URL, program, credentials, company, first-call flag, poll
 * interval and notify flag. It then creates a shared HttpClient and starts the worker thread. Each
 * cycle sends one GET with the credentials in the query string and adds a reset parameter while
 * needToReset is set. On an "OK" result, the cycle passes the records to HandleSysDatRequest and
 * then clears the first-call flag in memory and in SETTINGS. DoCheckIn performs check-ins and the
 * optional customer notification. Stop aborts the worker, and Dispose calls Stop.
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

    public class SysDatInterface : PMSInterface
    {
        /// <summary>
        /// Returns true once the settings are loaded and the worker is started. Any exception is
        /// logged and yields false.
        /// </summary>
        public override bool Start()
        {
            bool retVal = true;

            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SysDatInterface: starting...");

                this.url = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatUrl", "VALUE", "http://203.0.113.11", true);
                this.program = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatProgram", "VALUE", "G7TestWeb.sh", true);
                this.user = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatUser", "VALUE", "webuser", true);
                this.password = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatPassword", "VALUE", "<password>", true);
                this.company = global::BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatCompany", "VALUE", "TEST", true);
                // The setting defaults to true, so a fresh setup sends the reset parameter on
                // every poll until one reply returns "OK".
                this.needToReset = global::BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatFirstCall", "VALUE", true, true);
                // The interval is in seconds, because the worker sleeps timeBetweenTwoPoll * 1000
                // ms after each cycle.
                this.timeBetweenTwoPoll = global::BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatTimePoll", "VALUE", 50, true);

                this.sendNotifyToCustomer = global::BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatSendNotifyToCustomer", "VALUE", true, true);

                // No authorization header is set. The user and password travel in each request's
                // query string instead.
                this.httpClient = new HttpClient();
                this.httpClient.DefaultRequestHeaders.Accept.Clear();
                this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SysDat-> ElaborateRequestsAsync: pre started....");
                // The field is assigned before the thread starts, and the worker's loop condition
                // reads this same field.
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
        /// Aborts the worker only if Start created one. It returns false when the abort throws.
        /// </summary>
        public override bool Stop()
        {
            bool retVal = true;

            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SysDatInterface: stop elaborate requests thread.");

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
        /// Stops polling before the base-class resources are released.
        /// </summary>
        public override void Dispose()
        {
            this.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Applies one batch of SysDat records in order. Status "I" checks in or creates a
        /// reservation. Status "M" checks in, checks out when cancelled, or changes or creates the
        /// reservation depending on whether its code already exists. Status "C" checks out. Any
        /// other status is ignored. Only the first room type of each record is used. An exception
        /// on one record skips only that record. It is logged and not rethrown, so the caller
        /// still clears the first-call flag.
        /// </summary>
        private void HandleSysDatRequest(SysDatReservationData[] data)
        {
            foreach (SysDatReservationData reservation in data)
            {
                try
                {
                    // An empty Roomtypes array makes the [0] index throw here, so such a record is
                    // logged by the per-record catch and skipped.
                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SysDat-> Received " + reservation.Status + " with code " + reservation.Number + " (" + reservation.Name + ") " + reservation.Roomtypes[0].RoomNum);

                    // nRoom starts as the remote room number, so an unmapped number passes through
                    // unchanged. When a mapping exists, the record itself is rewritten, and every
                    // later call for this record uses the local room.
                    string nRoom = reservation.Roomtypes[0].RoomNum;
                    if(this.bigQuery.GetNRoomEnvironmentFromPMSNRoom(reservation.Roomtypes[0].RoomNum, ref nRoom))
                    {
                        reservation.Roomtypes[0].RoomNum = nRoom;
                    }

                    // Only the date part from SysDat is kept. The time comes from
                    // defaultArrivalTime and defaultDepartureTime, which must be "HH:mm": "14:30"
                    // gives 14:30:00 on the arrival date. A value without ':' makes Split(':')[1]
                    // throw, which skips the record.
                    reservation.Arrival = new DateTime(reservation.Arrival.Year, reservation.Arrival.Month, reservation.Arrival.Day,
                        Convert.ToInt32(defaultArrivalTime.Split(':')[0]), Convert.ToInt32(defaultArrivalTime.Split(':')[1]), 0);
                    reservation.Departure = new DateTime(reservation.Departure.Year, reservation.Departure.Month, reservation.Departure.Day,
                        Convert.ToInt32(defaultDepartureTime.Split(':')[0]), Convert.ToInt32(defaultDepartureTime.Split(':')[1]), 0);

                    // The status comparisons are ordinal and case-sensitive, so a lowercase "i"
                    // falls through to no action.
                    if (reservation.Status == "I")
                    {
                        if (reservation.Validity == SysDatReservationValidity.CheckIn)
                        {
                            this.DoCheckIn(reservation);
                        }
                        else
                        {                            
                            // A reservation created from an "I" record gets empty email and phone.
                            // The "M" path below passes both fields from the record.
                            this.CreateReservation(0, WORKSTATION_NAME,
                                reservation.Roomtypes[0].RoomNum,
                                "",
                                reservation.Name.Trim(),
                                "",
                                reservation.City,
                                reservation.Number,
                                reservation.Arrival,
                                reservation.Departure,
                                reservation.Number,
			                    "",
                                "");
                        }
                    }
                    else if (reservation.Status == "M")
                    {
                        if (reservation.Validity == SysDatReservationValidity.CheckIn)
                        {
                            this.DoCheckIn(reservation);
                        }
                        else if(reservation.Validity == SysDatReservationValidity.Cancelled)
                        {
                            // The check-out uses the already-mapped room and the reservation
                            // number as its code.
                            this.CheckOut(0, WORKSTATION_NAME, reservation.Roomtypes[0].RoomNum, reservation.Number, true);
                        }
                        else
                        {
                            List<SelraLio> reservationsDB = null;

                            // Whether the reservation number already exists locally decides
                            // between moving the existing reservation and creating a new one.
                            if (this.bigQuery.GetReservationByReservationCode(reservation.Number, ref reservationsDB))
                            {
                                // The source room argument is left empty. The target room, the
                                // adjusted dates, the number, the trimmed name and the email come
                                // from the record.
                                this.ChangeRoom(0, WORKSTATION_NAME,
                                    "",
                                    reservation.Roomtypes[0].RoomNum,
                                    reservation.Arrival,
                                    reservation.Departure,
                                    reservation.Number,
                                    false, 1, PMS.SysDat,
                                    reservation.Name.Trim(), "", reservation.Email);
                            }
                            else
                            {
                                this.CreateReservation(0, WORKSTATION_NAME,
                                    reservation.Roomtypes[0].RoomNum,
                                    "",
                                    reservation.Name.Trim(),
                                    "",
                                    reservation.City,
                                    reservation.Number,
                                    reservation.Arrival,
                                    reservation.Departure,
                                    reservation.Number,
			                        reservation.Email,
                                    reservation.Phone);
                            }
                        }
                    }
                    else if (reservation.Status == "C")
                    {
                        // A "C" record is checked out whatever its validity.
                        this.CheckOut(0, WORKSTATION_NAME, reservation.Roomtypes[0].RoomNum, reservation.Number, true);
                    }
                }
                catch (Exception de)
                {
                    this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "handleSysDatRequest", de.Message);
                }
            }
        }

        /// <summary>
        /// Checks in one record and, when the notify setting is on, sends a notification for the
        /// customer's first card. It has its own try, so a failure here is logged under DoCheckIn
        /// and the caller treats the record as handled.
        /// </summary>
        private void DoCheckIn(SysDatReservationData reservation)
        {
            try
            {
                // The reservation number appears twice in these arguments. The notification lookup
                // below finds the customer by that same number used as the customer code.
                this.CheckIn(0, WORKSTATION_NAME,
                    reservation.Roomtypes[0].RoomNum,
                    "",
                    "",
                    reservation.Name.Trim(),
                    reservation.City,
                    reservation.Number,
                    reservation.Arrival,
                    reservation.Departure,
                    true,
                    reservation.Number,
                    false, 1,
                    true,
                    reservation.Email,
                    PMS.SysDat,
                    "",
                    0,
                    0,
                    true, reservation.Email, false);

                if (this.sendNotifyToCustomer)
                {
                    BIGCustomerStaffDB customerDB = null;
                    List<BIGCardDB> cardsDB = null;

                    // A missing customer is logged. A customer with no cards, or a failed card
                    // lookup, sends nothing and logs nothing.
                    if (this.bigQuery.GetCustomerStaffByCustomerCode(reservation.Number, ref customerDB))
                    {
                        if (this.bigQuery.GetCardsByIDCustomerStaff(customerDB.ID, ref cardsDB))
                        {
                            if (cardsDB.Count > 0)
                            {
                                // Only the first card in the returned list is used for the
                                // notification.
                                this.bigQuery.SendNotificationToCustomer(ref this.bigSrv3, customerDB, cardsDB[0]);
                            }
                        }
                    }
                    else
                    {
                        this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, "SysDat INTERFACE: Found no customers with data " + reservation.Number + " so the notify will not be sent");
                    }
                }
            }
            catch (Exception de)
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.ERROR, this.GetType().Name, "DoCheckIn", de.Message);
            }
        }

        /// <summary>
        /// Worker loop that sends one request per cycle, then sleeps for the poll interval.
        /// Transport, parse and status failures are logged as warnings and leave needToReset
        /// unchanged, so the next cycle repeats the same request.
        /// </summary>
        private void ElaborateRequestsAsync()
        {
            try
            {
                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SysDat-> ElaborateRequestsAsync: started....");
                // The running thread sees its own IsAlive as true, so the loop ends only through
                // an exception reaching the outer catch, such as the abort from Stop.
                while (this.elaborateRequestsThread.IsAlive)
                {
                    try
                    {
                        // The query is rebuilt every cycle, so clearing needToReset removes the
                        // reset parameter from the very next request.
                        string APItoCall = "/Acucgi/" + this.program +
                                                    "?funzione=request_prn" +
                                                    "&utente=" + this.user +
                                                    "&password=" + this.password +
                                                    "&azienda=" + this.company +
                                                    "&subfunz=0";

                        if (this.needToReset)
                        {
                            APItoCall = APItoCall + "&fl_sc=2";
                        }

                        // Masking relies on another parameter following the password. For example,
                        // "&password=x&azienda=" becomes "&password=***&azienda=". The unmasked
                        // string is what gets sent.
                        string APItoLog = APItoCall.Replace("&password=" + this.password + "&", "&password=***&");

                        this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.DEBUG, "SysDat-> ElaborateRequestsAsync: synching with url " + this.url + APItoLog);

                        Task<HttpResponseMessage> response = this.httpClient.GetAsync(this.url + APItoCall);
                        response.Wait();
                        HttpResponseMessage Res = response.Result;

                        if (Res.IsSuccessStatusCode)
                        {
                            SysDatReservation result = JsonConvert.DeserializeObject<SysDatReservation>(Res.Content.ReadAsStringAsync().Result);

                            // Any result other than "OK" is logged with its message, and the
                            // records are not applied.
                            if (result.Result == "OK")
                            {
                                this.HandleSysDatRequest(result.Data);

                                // The flag is cleared only after HandleSysDatRequest returns. That
                                // method catches per record, so the flag is cleared even when some
                                // records failed. It is written to SETTINGS first, so if that
                                // write throws, the in-memory flag stays true.
                                global::BIG.Static.DB.SetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatFirstCall", "VALUE", "False");
                                this.needToReset = false;
                            }
                            else
                            {
                                this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.WARNING, "SysDat-> ElaborateRequestsAsync: synching with url " + APItoLog+ " result: "+ result.Result+" ["+result.Result_message+"]");
                            }
                        }
                        else
                        {
                            this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.WARNING, "SysDat-> ElaborateRequestsAsync: synching with url " + APItoLog + " result: " + Res.StatusCode);
                        }                         
                    }
                    catch (Exception e)
                    {
                        this.bigLogger.Log((int)BIGLogger.BIGLoggerMessage.WARNING, this.GetType().Name, "ElaborateRequests", e.Message);
                    }
                    finally
                    {
                        // The sleep sits in finally, so it follows failed cycles too, which keeps
                        // retries at the poll interval.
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

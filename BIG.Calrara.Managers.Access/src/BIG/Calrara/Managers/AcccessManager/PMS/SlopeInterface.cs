/*
 * Polls a reservation web service over HTTP on a background thread and mirrors each reservation
 * into the local booking store. Start reads the endpoint, key, last sync time and poll interval
 * from the SETTINGS table, builds one shared HttpClient, then launches the worker thread, so every
 * setting is in place before the worker reads it. Each pass fetches all pages of reservations
 * arriving from one day before the last sync and hands each page to HandleSlopeRequest. If any
 * page succeeded, the pass start time is saved as the new sync point. HandleSlopeRequest sends
 * cancelled bookings to CheckOut, changed ones to ChangeRoom, and new ones whose check-in has
 * passed to CreateReservation followed by CheckIn.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BIG.Calrara.Managers.AccessManager.Models.Slope;
using Newtonsoft.Json;
#pragma warning disable CS4014

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class SlopeInterface : BIGPMSInterface.PMSInterface
    {
        /// <summary>
        /// Returns false if any settings read, the client setup or the thread start throws. The
        /// exception is logged and the fields set before the failure keep their values.
        /// </summary>
        public override bool Start()
        {
            bool retVal = true;

            try
            {
                bigLogger.Log(99, "SlopeInterface: starting");

                url = DB.GetDatabaseParameter
                (
                    bigQuery.ConnectionString,
                    "SETTINGS",
                    new string[] { },
                    new string[] { },
                    "NAME", "PMS_SlopeUrl",
                    "VALUE",
                    "https://api.staging.slope.it",
                    true
                );
                APIKey = DB.GetDatabaseParameter
                (
                    bigQuery.ConnectionString,
                    "SETTINGS",
                    new string[] { },
                    new string[] { },
                    "NAME", "PMS_SlopeAPIKey",
                    "VALUE",
                    "YOUR_SLOPE_API_KEY",
                    true
                );
                // The stored sync time is written back in ElaborateRequestsAsync with
                // GetTimeStampWelbeRiaFormat and read here with GetDateTimeWelbeRiaFormat, so the
                // two helpers must stay a matching pair.
                lastDateTimeSync = Static.BIG.GetDateTimeWelbeRiaFormat(
                    DB.GetDatabaseParameter
                    (
                        bigQuery.ConnectionString,
                        "SETTINGS",
                        new string[] { },
                        new string[] { },
                        "NAME", "PMS_SlopeLastDateTimeSync",
                        "VALUE",
                        Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue),
                        true
                    )
                );
                // A stored value on MinValue's date means no sync has been saved yet. Replacing it
                // with now makes the first pass ask only for arrivals from one day before startup,
                // instead of the whole history.
                if (lastDateTimeSync.Date == DateTime.MinValue.Date)
                {
                    lastDateTimeSync = DateTime.Now;
                }
                // The interval is in seconds, and the worker multiplies it by 1000 for
                // Thread.Sleep. The value 50 gives a 50-second pause after each pass, whether it
                // succeeded or failed.
                timeBetweenTwoPoll = DB.GetDatabaseParameterAsInt
                (
                    bigQuery.ConnectionString,
                    "SETTINGS",
                    new string[] { },
                    new string[] { },
                    "NAME", "PMS_SlopeTimePoll",
                    "VALUE",
                    50,
                    true
                );
                sendNotifyToCustomer = DB.GetDatabaseParameterAsBool
                (
                    bigQuery.ConnectionString,
                    "SETTINGS",
                    new string[] { },
                    new string[] { },
                    "NAME", "PMS_SlopeSendNotifyToCustomer",
                    "VALUE",
                    true,
                    true
                );

                // One client is reused for every request. The Accept and bearer headers are set
                // once here, so every GET the worker sends carries them. The client must exist
                // before the thread starts, because the worker uses it on its first pass.
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", APIKey);

                bigLogger.Log(1, "SLOPE-> ElaborateRequestsAsync: pre started....");
                // The thread runs the method synchronously and Start returns at once. Stop aborts
                // this thread through the same field.
                elaborateRequestsThread = new Thread(ElaborateRequestsAsync);
                elaborateRequestsThread.Start();
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "Start", exc.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Aborts the worker only if Start got far enough to create it. Any exception is logged and
        /// reported as false.
        /// </summary>
        public override bool Stop()
        {
            bool retVal = true;

            try
            {
                bigLogger.Log(99, "SlopeInterface: stop elaborate requests thread.");

                if (elaborateRequestsThread != null)
                {
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "Stop", exc.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Stops the worker before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// Each iteration is one full sync pass followed by the configured sleep. An exception
        /// inside a pass is logged and only skips the rest of that pass.
        /// </summary>
        private void ElaborateRequestsAsync()
        {

            try
            {
                bigLogger.Log(1, "SLOPE-> ElaborateRequestsAsync: started....");

                // Loop infinito
                while (elaborateRequestsThread.IsAlive)
                {
                    try
                    {
                        bool hasNextPage = true;
                        int pageCount = 1;
                        // Captured before the first request, so the saved sync point never moves
                        // past reservations that change while the pages are still being read.
                        DateTime dateTimeSyncTry = DateTime.Now;
                        bool successSynchronize = false;
                        // Pages are requested starting from 1 until the service reports no next
                        // page or a request fails.
                        while (hasNextPage)
                        {
                            string urlExt = APIReservation;
                            urlExt += "?page=" + pageCount.ToString();
                            urlExt += "&expand=lodging,order.customer.primaryEmail,order.customer.primaryPhoneNumber";
                            // The filter keeps arrivals on or after the day before the last sync,
                            // formatted as yyyy-MM-dd. For example, a last sync on day D asks for
                            // arrivals from D-1 on. This overlaps the previous pass, so
                            // HandleSlopeRequest sees repeats and matches them by reservation
                            // code.
                            urlExt +=
                                "&filter=stayPeriod.arrival:ge:" +
                                lastDateTimeSync.AddDays(-1).ToString("yyyy'-'MM'-'dd");

                            string waitStr = "SLOPE-> ElaborateRequestsAsync: synching with url " + url + urlExt;
                            bigLogger.Log(1, waitStr);

                            // Blocks this thread until the response arrives. A transport failure
                            // throws into the pass's catch, so the sync point is not saved and the
                            // loop sleeps.
                            Task<HttpResponseMessage> responseTask = httpClient.GetAsync(url + urlExt);
                            responseTask.Wait();
                            HttpResponseMessage response = responseTask.Result;

                            waitStr = "SLOPE-> ElaborateRequestsAsync: synching with url " + url + urlExt;
                            bigLogger.Log(1, waitStr);

                            // A non-success status ends paging. If earlier pages of the same pass
                            // succeeded, successSynchronize is already true and the sync point
                            // still advances.
                            if (response.IsSuccessStatusCode)
                            {
                                // The whole body is read and deserialized before the page is
                                // handled. The next-page flag is read only after the reservations
                                // are processed.
                                SlopeData data = JsonConvert.DeserializeObject<SlopeData>(response.Content.ReadAsStringAsync().Result);
                                HandleSlopeRequest(data);
                                hasNextPage = data.Pagination.HasNextPage;
                                pageCount++;
                                successSynchronize = true;
                            }
                            else
                            {
                                bigLogger.Log(1, "SLOPE-> ElaborateRequestsAsync: synching with url " + urlExt + " result: " + response.StatusCode);
                                hasNextPage = false;
                            }
                        }
                        // The sync point is updated in memory and persisted, so a restart resumes
                        // the arrival filter from the same point.
                        if (successSynchronize)
                        {
                            lastDateTimeSync = dateTimeSyncTry;
                            DB.SetDatabaseParameter
                            (
                                bigQuery.ConnectionString,
                                "SETTINGS",
                                new string[] { },
                                new string[] { },
                                "NAME", "PMS_SlopeLastDateTimeSync",
                                "VALUE",
                                Static.BIG.GetTimeStampWelbeRiaFormat(lastDateTimeSync)
                            );
                        }
                    }
                    catch (Exception e)
                    {
                        bigLogger.Log(99, GetType().Name, "ElaborateRequests", e.Message);
                    }
                    finally
                    {
                        // Anyway wait (config time)
                        Thread.Sleep(timeBetweenTwoPoll * 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "ElaborateRequests out of while", ex.Message);
            }
        }

        /// <summary>
        /// Applies one page of reservations to the local store, one reservation at a time, deciding
        /// by whether its code already exists locally.
        /// </summary>
        private void HandleSlopeRequest(SlopeData Data)
        {
            List<SelraLio> reservations = null;
            BIGCustomerStaffDB customerStaff = null;

            try
            {
                foreach (SlopeReservation r in Data.Data)
                {
                    // Every branch below reads the customer names and the lodging name, so entries
                    // missing the order, the customer or the lodging are skipped without a log
                    // line.
                    if (r.Order != null && r.Order.Customer != null && r.Lodging != null)
                    {
                        bigLogger.Log(1, "SLOPE-> Received reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ") " + r.Lodging.Name);
                        if (r.IsCanceled)
                        {
                            // A cancellation is applied only when the code already exists locally.
                            // Cancelled bookings that were never imported are ignored.
                            if (bigQuery.GetReservationByReservationCode(r.Id, out reservations))
                            {
                                if (CheckOut(0, nameof(SlopeInterface), r.Lodging.Name, r.Id, true) == true)
                                {
                                    bigLogger.Log(1, "SLOPE-> Deleted reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ")");
                                }
                                else
                                {
                                    bigLogger.Log(1, "SLOPE-> Unable to delete reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ")");
                                }
                            }
                        }
                        else
                        {
                            if (bigQuery.GetReservationByReservationCode(r.Id, out reservations))
                            {
                                bool changeRoom = false;
                                // changeRoom accumulates over all local rows for the code. Once
                                // one row differs, the customer lookups for the later rows are
                                // skipped.
                                foreach (SelraLio rr in reservations)
                                {
                                    // Only the date parts of arrival and departure are compared,
                                    // so a difference in time of day alone is not a change. A
                                    // different room name is.
                                    changeRoom = changeRoom ||
                                        rr.ArrivalDate.Date != r.StayPeriod.Arrival.Date ||
                                        rr.DepartureDate.Date != r.StayPeriod.Departure.Date ||
                                        rr.NRoom != r.Lodging.Name;
                                    if (changeRoom == false)
                                    {
                                        if (bigQuery.GetCustomerStaffByID(rr.IDCustomer, out customerStaff))
                                        {
                                            // An email counts as changed only when the service
                                            // sends one. A missing remote email never triggers an
                                            // update.
                                            changeRoom = changeRoom ||
                                                customerStaff.Name != r.Order.Customer.FirstName ||
                                                customerStaff.Surname != r.Order.Customer.LastName ||
                                                (r.Order.Customer.PrimaryEmail != null && customerStaff.EmailWork != r.Order.Customer.PrimaryEmail.Address);
                                        }
                                    }
                                }
                                if (changeRoom)
                                {
                                    // The local arrival and departure keep the remote dates but
                                    // take their times from defaultArrivalTime and
                                    // defaultDepartureTime.
                                    DateTime arrival = Static.BIG.GetDateTimeWelbeRiaFormat(Static.BIG.GetDateWelbeRiaFormat(r.StayPeriod.Arrival) + " " + defaultArrivalTime);
                                    DateTime departure = Static.BIG.GetDateTimeWelbeRiaFormat(Static.BIG.GetDateWelbeRiaFormat(r.StayPeriod.Departure) + " " + defaultDepartureTime);

                                    bigLogger.Log(1, "SLOPE-> Change reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ") to room " + r.Lodging.Name + " for period [" + arrival.ToString() + " | " + departure.ToString() + "]");

                                    // The move starts from the room of the first local row, even
                                    // when several rows exist for the code.
                                    ChangeRoom(0, nameof(SlopeInterface), reservations[0].NRoom, r.Lodging.Name, arrival, departure, r.Id, 1, Static.Enum.PMS.Slope);
                                }
                            }
                            else
                            {
                                // Unknown bookings are created only once their check-in time has
                                // passed. A future booking is logged and tried again on later
                                // passes, as long as its arrival still falls inside the date
                                // filter.
                                if (r.CheckInDate < DateTime.Now)
                                {
                                    bigLogger.Log(1, "SLOPE-> Reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ") created!");

                                    // A missing email or phone becomes an empty string. The phone
                                    // number is normalised through GetPhoneNumberClear first.
                                    CreateReservation(0, nameof(SlopeInterface), r.Lodging.Name, "", r.Order.Customer.LastName, r.Order.Customer.FirstName, "", r.Order.Customer.Id, r.StayPeriod.Arrival, r.StayPeriod.Departure, r.Id,
                                                                                                r.Order.Customer.PrimaryEmail != null ? r.Order.Customer.PrimaryEmail.Address : "",
                                                                                                r.Order.Customer.PrimaryPhoneNumber != null ? bigQuery.GetPhoneNumberClear(r.Order.Customer.PrimaryPhoneNumber.Number) : "");
                                    // The new booking is checked in right away, using the same
                                    // room, names and code, with the dates passed as formatted
                                    // date strings.
                                    CheckIn(0, nameof(SlopeInterface), r.Lodging.Name, r.Order.Customer.LastName, r.Order.Customer.FirstName, Static.BIG.GetDateWelbeRiaFormat(r.StayPeriod.Arrival), Static.BIG.GetDateWelbeRiaFormat(r.StayPeriod.Departure), r.Id, 1,
                                        r.Order.Customer.PrimaryEmail != null ? r.Order.Customer.PrimaryEmail.Address : "", Static.Enum.PMS.Slope);
                                }
                                else
                                {
                                    bigLogger.Log(1, "SLOPE-> Reservation with code " + r.Id + " (" + r.Order.Customer.LastName + " " + r.Order.Customer.FirstName + ") not created, not in checkin");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // One failing reservation ends the handling of the rest of this page. The
                // exception does not reach the pager, so the next page is still requested.
                bigLogger.Log(99, GetType().Name, "handleSlopeRequest", ex.Message);
            }
        }
    }
}

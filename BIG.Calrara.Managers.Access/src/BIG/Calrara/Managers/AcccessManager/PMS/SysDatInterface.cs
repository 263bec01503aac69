/*
 * Polls a SysDat PMS over HTTP on a background thread and turns each returned reservation record
 * into local check-in, reservation, room-change or check-out calls. Start reads the endpoint and
 * behaviour settings from the SETTINGS table, builds one shared HttpClient and launches the
 * polling thread. Each poll builds a query URL, deserializes the JSON reply and passes its Data
 * array to HandleSysDatRequest, which rewrites room number and times before dispatching on Status
 * and Validity. The fields set in Start (endpoint parts, reset flag, poll interval, notify flag)
 * are read by the polling loop, which is why the thread starts only after all of them are loaded.
 * Stop aborts the thread, and Dispose calls Stop before the base cleanup.
 */
using BIG.Database.Classes;
using BIG.Calrara.Managers.AccessManager.Models.SysDat;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    /// <summary>
    /// This interface allows the communitation with the SysDat PMS software
    /// </summary>
    public partial class SysDatInterface : BIGPMSInterface.PMSInterface
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Starts the PMS interface
        /// </summary>
        public override bool Start()
        {
            // Stays true unless a settings read or the thread start throws; then the error is
            // logged and Start reports false.
            bool ret = true;
            try
            {
                bigLogger.Log(99, "SysDatInterface: starting...");

                // Endpoint parts are read by NAME from SETTINGS and concatenated into the query
                // URL on every poll, so changes take effect only on the next Start.
                url = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatUrl", "VALUE", "http://203.0.113.11", true);
                program = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatProgram", "VALUE", "G7TestWeb.sh", true);
                user = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatUser", "VALUE", "pmsuser", true);
                password = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatPassword", "VALUE", "<password>", true);
                company = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatCompany", "VALUE", "TEST", true);
                // When true, the first poll adds fl_sc=2; after the first OK reply the loop writes
                // "False" back to this setting so later restarts skip it.
                needToReset = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatFirstCall", "VALUE", true, true);

                // Interval in seconds: the loop sleeps timeBetweenTwoPoll * 1000 ms, so 50 gives
                // 50000 ms between polls, and 0 makes it poll without pause.
                timeBetweenTwoPoll = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatTimePoll", "VALUE", 50, true);
                sendNotifyToCustomer = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatSendNotifyToCustomer", "VALUE", true, true);

                // One client is created per Start and reused by every poll; clearing Accept first
                // leaves application/json as the only accepted type.
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));


                bigLogger.Log((int)BIG.Static.Enum.LogLevel.NORMAL, "SysDat-> ElaborateRequestsAsync: pre started....");
                // The loop in ElaborateRequestsAsync tests this thread's own IsAlive, so it ends
                // only through Abort in Stop or an exception outside its inner try.
                elaborateRequestsThread = new Thread(new ThreadStart(ElaborateRequestsAsync));
                elaborateRequestsThread.Start();
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "Start", ex.Message);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Handles records one by one; an exception in one record is logged and the next record is
        /// still processed, and statuses other than "I", "M" and "C" are ignored.
        /// </summary>
        private void HandleSysDatRequest(SysDatReservationData[] data)
        {
            foreach (SysDatReservationData d in data)
            {
                try
                {
                    // Only the first room type is used for the whole booking, and an empty
                    // Roomtypes array throws and skips this entry.
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.NORMAL, "SysDat-> Received " + d.Status + " with code " + d.Number + " (" + d.Name + ") " + d.Roomtypes[0].RoomNum);

                    // Starts as the PMS room number; when a mapping to a local room exists it
                    // replaces the value on the record, so every later call uses the local number,
                    // otherwise the PMS number is used unchanged.
                    string roomNumber = d.Roomtypes[0].RoomNum;
                    if (bigQuery.GetNRoomEnvironmentFromPMSNRoom(d.Roomtypes[0].RoomNum, out roomNumber))
                    {
                        d.Roomtypes[0].RoomNum = roomNumber;
                    }

                    // The date from the PMS is kept and its time of day is replaced by the
                    // configured default, so "14:30" on the arrival day gives 14:30:00. Both
                    // defaults must be "HH:mm"; a value without ':' throws and skips the
                    // entry.
                    d.Arrival = new DateTime(d.Arrival.Year, d.Arrival.Month, d.Arrival.Day, Convert.ToInt32(defaultArrivalTime.Split(':')[0]), Convert.ToInt32(defaultArrivalTime.Split(':')[1]), 0);
                    d.Departure = new DateTime(d.Departure.Year, d.Departure.Month, d.Departure.Day, Convert.ToInt32(defaultDepartureTime.Split(':')[0]), Convert.ToInt32(defaultDepartureTime.Split(':')[1]), 0);

                    // Status is matched exactly and case-sensitively, so "i" or " I" falls through
                    // with no action.
                    if (d.Status == "I")
                    {
                        /* insert reservation */
                        if (d.Validity == BIG.Static.Enum.SysDatReservationValidity.CHECK_IN)
                        {
                            /* do a check-in */
                            DoCheckIn(d);
                        }
                        else if (d.Validity == BIG.Static.Enum.SysDatReservationValidity.VALID_BOOKING)
                        {
                            /* Create the reservation and send the code to the customer */
                            DoCreateReservationAndSendCodeToCustomer(d);
                        }
                    }
                    else if (d.Status == "M")
                    {
                        /* modify reservation */
                        if (d.Validity == BIG.Static.Enum.SysDatReservationValidity.CHECK_IN)
                        {
                            /* do check-in */
                            DoCheckIn(d);
                        }
                        else if (d.Validity == BIG.Static.Enum.SysDatReservationValidity.INFORMATION_ONLY)
                        {
                            /* check out the reservation */
                            CheckOut(0, "SysDatInterface", d.Roomtypes[0].RoomNum, d.Number, true);
                        }
                        else
                        {
                            // Only the outcome of the lookup is used here: an existing reservation
                            // with this code is changed, otherwise a VALID_BOOKING creates one and
                            // other validities do nothing.
                            List<SelraLio> reservations = null;
                            if (bigQuery.GetReservationByReservationCode(d.Number, out reservations))
                            {
                                /* change reservation */
                                ChangeRoom(0, "SysDatInterface", "", d.Roomtypes[0].RoomNum, d.Arrival, d.Departure, d.Number, 1, BIG.Static.Enum.PMS.SYSDAT, d.Name.Trim(), "", d.Email);
                            }
                            else if (d.Validity == BIG.Static.Enum.SysDatReservationValidity.VALID_BOOKING)
                            {
                                /* Create the reservation and send the code to the customer */
                                DoCreateReservationAndSendCodeToCustomer(d);
                            }
                        }
                    }
                    else if (d.Status == "C")
                    {
                        /* check out */
                        CheckOut(0, "SysDatInterface", d.Roomtypes[0].RoomNum, d.Number, true);
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "handleSysDatRequest", ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates the reservation, then adds a card and may notify the customer only when no card
        /// exists yet for this reservation code, so a retransmitted booking gets neither a second
        /// card nor a second notification.
        /// </summary>
        private void DoCreateReservationAndSendCodeToCustomer(SysDatReservationData reservation)
        {
            try
            {
                CreateReservation(0, "SysDatInterface", reservation.Roomtypes[0].RoomNum, "", reservation.Name.Trim(), "", reservation.City, reservation.Number, reservation.Arrival, reservation.Departure, reservation.Number, reservation.Email, reservation.Phone, "");
                BIGCardDB card = null;
                // The card is added only when the lookup fails and leaves card null; a found card
                // skips the rest of this method.
                if (!bigQuery.GetFirstCardByReservationCode(reservation.Number, ref card) && card == null)
                {
                    AddCardToReservation(0, "SysDatInterface", reservation.Number, 1, 1, "", reservation.Roomtypes[0].RoomNum, "");
                    // Compared after the arrival time was replaced by the default, so a booking
                    // for today at 14:00 received at 15:00 sends no notification.
                    if (sendNotifyToCustomer && reservation.Arrival > DateTime.Now)
                    {
                        /* Load the customer account by customer code */
                        BIGCustomerStaffDB customerStaff = null;
                        // The reservation number serves as the customer code here, matching the
                        // value CreateReservation received above.
                        if (bigQuery.GetCustomerStaffByCustomerCode(reservation.Number, out customerStaff))
                        {
                            /* Load the cards of the customer account */
                            List<BIGCardDB> cards = null;
                            // Only the first card is sent; an empty card list sends nothing and
                            // logs nothing.
                            if (bigQuery.GetCardsByIDCustomerStaff(customerStaff.ID, out cards) && cards.Count > 0)
                            {
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, String.Format("SysDat INTERFACE: Sended code for reservation {0} for customer staff {1} (IDCustomerStaff={2})", reservation.Number, customerStaff.Surname, customerStaff.ID));
                                bigQuery.SendNotificationToCustomer(ref bigSrv3, customerStaff, cards[0], -1);
                            }
                        }
                        else
                        {
                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, "SysDat INTERFACE: Found no customers with data " + reservation.Number + " so the notify will not be sent");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "DoCreateReservationAndSendCodeToCustomer", ex.Message);
            }
        }

        /// <summary>
        /// Its own try keeps a failed check-in logged under DoCheckIn instead of under
        /// HandleSysDatRequest.
        /// </summary>
        private void DoCheckIn(SysDatReservationData reservation)
        {
            try
            {
                /* do a check-in */
                CheckIn(0, "SysDatInterface", reservation.Roomtypes[0].RoomNum, "", "", reservation.Name.Trim(), reservation.City, reservation.Number, reservation.Arrival, reservation.Departure, reservation.Number, 1, reservation.Email, BIG.Static.Enum.PMS.SYSDAT, "", 0, 0, reservation.Email);
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "DoCheckIn", ex.Message);
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Runs synchronously on its own thread: each HTTP call and body read blocks through
        /// .Result until it completes.
        /// </summary>
        void ElaborateRequestsAsync()
        {
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.NORMAL, "SysDat-> ElaborateRequestsAsync: started....");
                while (elaborateRequestsThread.IsAlive)
                {
                    try
                    {
                        // Credentials travel as query parameters; the request is rebuilt on each
                        // pass so a cleared reset flag drops fl_sc=2 from the next poll.
                        string APItoCall = "/Acucgi/" + program + "?funzione=request_prn&utente=" + user + "&password=" + password + "&azienda=" + company + "&subfunz=0";

                        if (needToReset)
                        {
                            APItoCall = APItoCall + "&fl_sc=2";
                        }

                        // Masking relies on the password being followed by "&azienda", so the
                        // replaced segment matches only the password parameter.
                        string APItoLog = APItoCall.Replace("&password=" + password + "&", "&password=***&");

                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.NORMAL, "SysDat-> ElaborateRequestsAsync: synching with url " + url + APItoLog);
                        // url is joined to the path with no separator, so it is expected as scheme
                        // and host without a trailing slash.
                        System.Net.Http.HttpResponseMessage result = httpClient.GetAsync(url + APItoCall).Result;
                        if (result.IsSuccessStatusCode)
                        {
                            string responseData = result.Content.ReadAsStringAsync().Result;
                            SysDatReservation response = JsonConvert.DeserializeObject<SysDatReservation>(responseData);
                            // Anything other than "OK" is logged with its message, and the reset
                            // flag stays set, so the next poll sends fl_sc=2 again.
                            if (response.Result == "OK")
                            {
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.DAEMON, "SysDat-> ElaborateRequestsAsync: synching with url " + APItoLog + " result OK - Received new reservations udpate: " + response.Data.Length.ToString());
                                HandleSysDatRequest(response.Data);

                                // Cleared after HandleSysDatRequest returns even when some records
                                // failed, because those failures are caught per record.
                                BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SysDatFirstCall", "VALUE", "False");
                                needToReset = false;
                            }
                            else
                            {
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.DAEMON, "SysDat-> ElaborateRequestsAsync: synching with url " + APItoLog + " result: " + response.Result + " [" + response.Result_message + "]");
                            }
                        }
                        else
                        {
                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.DAEMON, "SysDat-> ElaborateRequestsAsync: synching with url " + APItoLog + " result: " + result.StatusCode.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed poll (network error, bad JSON, a missing Data array) is logged
                        // and the loop continues.
                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.DAEMON, this.GetType().Name, "ElaborateRequests", ex.Message);
                    }
                    finally
                    {
                        // Sleeping in finally applies the interval after both success and failure,
                        // so repeated errors cannot make the loop spin.
                        Thread.Sleep(timeBetweenTwoPoll * 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches what escapes the loop, such as the ThreadAbortException raised by Stop,
                // which the runtime re-raises after the inner catch.
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "ElaborateRequests out of while", ex.Message);
            }
        }
        public override bool Stop()
        {
            bool ret = true;
            try
            {
                bigLogger.Log(99, "SysDatInterface: stop elaborate requests thread.");
                // The null check covers Stop called before Start, or after Start failed before
                // creating the thread.
                if (elaborateRequestsThread != null)
                {
                    // Abort raises ThreadAbortException inside the polling thread, which may be
                    // blocked in its sleep or in an HTTP call at that moment.
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.ERROR, this.GetType().Name, "Stop", ex.Message);
                ret = false;
            }
            return ret;
        }
        #endregion

        #region Dispose Members
        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Stop runs first so the polling thread is aborted before the base cleanup runs.
            Stop();
            base.Dispose();
        }
        #endregion
    }
}

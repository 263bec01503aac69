/*
 * Mirrors reservations from a remote reservation API into the local database over HTTP. Start
 * reads the URL, property id, last sync stamp, poll interval and Basic credentials from the
 * SETTINGS table, builds one shared HttpClient and launches a background thread running
 * ElaborateRequestsAsync. On each poll that loop either pages through all reservations, when no
 * sync stamp is stored, or asks only for changes since the stamp, and passes each response to
 * HandleCiaoManagerRequest. The handler turns each reservation into a local create, check-in, room
 * change or check-out. After a successful pull the loop stores the time the attempt began as the
 * new stamp, then sleeps before the next poll.
 */
using BIG.Calrara.Managers.AccessManager.Models.CiaoManager;
using BIG.Calrara.BIGPMSInterface;
using BIG.Static;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class CiaoManagerInterface : PMSInterface
    {

        /// <summary>
        /// Returns false only when reading settings or starting the thread throws; the message is
        /// logged, not rethrown. Every setting is loaded before the thread starts, because the poll
        /// loop reads these fields without checking them.
        /// </summary>
        public override bool Start()
        {
            bool ret = true;

            try
            {
                bigLogger.Log(99,
                    "CiaoManager Interface: starting");
                    // The last argument of each lookup is the fallback value handed to the
                    // settings reader.
                    _url = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                        new string[0] { }, "NAME", "PMS_CiaoManagerUrl", "VALUE", "https://api.demo.ciao.app/api/partner");

                    _propID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                    new string[0] { }, "NAME", "PMS_CiaoManagerPropID", "VALUE", "<CIAOMANAGER_PROP_ID>");
                // The stamp is parsed with the same format helper that writes it after each
                // successful poll. Its fallback is DateTime.MinValue in that format, which makes
                // the poll loop take the full-load branch.
                _lastDateTimeSync = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                new string[0] { }, "NAME", "PMS_CiaoManagerLastDateTimeSync", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue)));

                // Poll interval in seconds: the loop sleeps _timeBetweenTwoPoll * 1000 ms, so the
                // fallback 50 gives a 50000 ms pause.
                _timeBetweenTwoPoll = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                    new string[0] { }, "NAME", "PMS_CiaoManagerTimePoll", "VALUE", 50);
                _username = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                        new string[0] { }, "NAME", "PMS_CiaoManagerUsername", "VALUE", "pms.user@example.com");
                _password = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                    new string[0] { }, "NAME", "PMS_CiaoManagerPassword", "VALUE", "<CIAOMANAGER_PASSWORD>");

                // One client is shared by every request of the poll thread, so the headers set
                // here go out with all of them.
                httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
                // HTTP Basic scheme: user and password are joined with a colon, UTF-8 encoded,
                // then Base64 encoded; for example "a:b" becomes "YTpi".
                string _authString = _username + ":" + _password;
                string _AuthString64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_authString));
                httpClient.DefaultRequestHeaders.Authorization
        = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", _AuthString64);
                // The field is assigned before the thread starts because the loop's while
                // condition reads elaborateRequestsThread.
                elaborateRequestsThread = new Thread(ElaborateRequestsAsync);
                elaborateRequestsThread.Start();

            }
            catch (Exception e)
            {               
                bigLogger.Log(99, this.GetType().Name, "Start", e.Message);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns false only if stopping throws. The null check covers a Start that failed before
        /// the thread was created, for example when Dispose calls Stop.
        /// </summary>
        public override bool Stop()
        {
            bool ret = true;

            try
            {
                bigLogger.Log(99, "CiaoManagerInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {

                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception e)
            {
                ret = false;
                bigLogger.Log(99, this.GetType().Name, "Stop", e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Stops the poll thread before the base class disposes its own resources.
        /// </summary>
        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// Each reservation is handled inside its own try, so a bad record is logged and skipped
        /// without stopping the others. bigRes receives the local matches from each lookup.
        /// </summary>
        private void HandleCiaoManagerRequest(CiaoManagerResponse data)
        {
            List<BIG.Database.Classes.SelraLio> bigRes = null;
            foreach (var res in data.Reservations)
            {
                try
                {
                    // Records whose last name or room id is the empty string are skipped without a
                    // log entry.
                    if ((res.Guest_last_name != "") && (res.Room_id != ""))
                    {
                        bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> Received reservation with code " + res.Id.ToString() +
                                    " (" + res.Guest_last_name + " " + res.Guest_first_name + ") " + res.Room_name);
                        // An invalid reservation, or one whose presence is "checkout", is checked
                        // out locally only if a local reservation with that code exists. Unknown
                        // ones are ignored.
                        if ((!res.Valid) || (res.Presence == "checkout"))
                        {
                            if (bigQuery.GetReservationByReservationCode(res.Id.ToString(), out bigRes))
                            {
                                // The CheckOut result only chooses which message is logged.
                                if (CheckOut(0, "CiaoManagerInterface", res.Room_name, res.Id.ToString(), true))
                                {
                                    bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> Deleted reservation with code " + res.Id.ToString() +
                                    " (" + res.Guest_last_name + " " + res.Guest_first_name + ")");
                                }
                                else
                                {
                                    bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL,
                                        "CiaoManager-> Unable to delete reservation with code " + res.Id.ToString() + " (" + res.Guest_last_name + " " + res.Guest_first_name + ")");

                                }
                            }
                        }
                        else
                        {
                            // Dates are read by fixed positions as yyyy-MM-dd, and the time is
                            // pinned to 14:00. A shorter or differently shaped string throws here.
                            // The catch then skips only this reservation; the rest of the response
                            // is still handled.
                            DateTime start = new DateTime(Convert.ToInt32(res.From_date.Substring(0, 4)), Convert.ToInt32(res.From_date.Substring(5, 2)), Convert.ToInt32(res.From_date.Substring(8, 2)), 14, 0, 0);
                            DateTime end = new DateTime(Convert.ToInt32(res.To_date.Substring(0, 4)), Convert.ToInt32(res.To_date.Substring(5, 2)), Convert.ToInt32(res.To_date.Substring(8, 2)), 14, 0, 0);

                            // CheckIn takes dates as dd-MM-yyyy strings. For example, day 5 and
                            // month 3 give "05-03-" followed by the year. The year padding changes
                            // nothing for four-digit years.
                            string startDateString = start.Day.ToString().PadLeft(2, '0') + "-" + start.Month.ToString().PadLeft(2, '0') + "-" + start.Year.ToString().PadLeft(2, '0');
                            string endDateString = end.Day.ToString().PadLeft(2, '0') + "-" + end.Month.ToString().PadLeft(2, '0') + "-" + end.Year.ToString().PadLeft(2, '0');

                            // An existing reservation is updated. If its presence is "presence",
                            // ChangeRoom moves it from the room of the first local match to the
                            // incoming room and dates. Any other status runs CheckIn again with
                            // the new data.
                            if (bigQuery.GetReservationByReservationCode(res.Id.ToString(), out bigRes))
                            {
                                bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> Change reservation with code " + res.Id.ToString() +
                                                " (" + res.Guest_last_name + " " + res.Guest_first_name + ") to room " + res.Room_name + " for period [" + start.ToString() + " | " + end.ToString() + "]");

                                if (res.Presence == "presence")
                                {
                                    ChangeRoom(0, "CiaoManagerInterface", bigRes[0].NRoom, res.Room_name, start, end, res.Id.ToString(), 1, BIG.Static.Enum.PMS.HOTELRUNNER, res.Guest_last_name, res.Guest_first_name, res.Email);
                                }
                                else
                                {
                                    CheckIn(0, "CiaoManagerInterface", res.Room_name, res.Guest_last_name, res.Guest_first_name, startDateString, endDateString, res.Id.ToString(), 1, res.Email, BIG.Static.Enum.PMS.HOTELRUNNER, "", 0, 0);
                                }
                            }
                            else
                            {
                                // A reservation not yet known locally is created. Its id is passed
                                // in both code positions, and the phone number is cleaned by
                                // GetPhoneNumberClear first.
                                CreateReservation(0, "CiaoManagerInterface", res.Room_name, "", res.Guest_last_name,
                                    res.Guest_first_name, "", res.Id.ToString(),
                                start, end, res.Id.ToString(), res.Email, bigQuery.GetPhoneNumberClear(res.Phone), "");

                                // Only the "checkin" status also checks the guest in right after
                                // creation; other statuses leave the reservation just created.
                                if (res.Presence == "checkin")
                                {
                                    CheckIn(0, "CiaoManagerInterface", res.Room_name, res.Guest_last_name, res.Guest_first_name, startDateString, endDateString, res.Id.ToString(), 1, res.Email, BIG.Static.Enum.PMS.HOTELRUNNER, "", 0, 0);
                                }
                            }

                        }

                    }
                }
                catch (Exception e)
                {
                    bigLogger.Log(99, this.GetType().Name, "handleCiaoManagerRequest", e.Message);
                }
            }
        }

        /// <summary>
        /// Runs on the dedicated thread from Start and works synchronously despite its name: each
        /// HTTP call blocks on Wait and Result. Errors in one poll are caught per iteration, so the
        /// loop continues with the next poll.
        /// </summary>
        void ElaborateRequestsAsync()
        {
            try
            {
                
                bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> ElaborateRequestsAsync: started....");
                while (elaborateRequestsThread.IsAlive)
                {
                    try
                    {
                        // These values are reset on every poll, so updateDateTime reflects only
                        // this poll's requests.
                        bool firstSync = true;
                        int pageCount = 0;
                        // The stamp is taken before any request. Remote changes made while the
                        // requests run therefore lie after the saved stamp and are fetched again
                        // next time.
                        DateTime dateTimeSyncTry = DateTime.Now;
                        bool updateDateTime = false;
                        // DateTime.MinValue means no sync has been stored yet, so every
                        // reservation is loaded page by page.
                        if (_lastDateTimeSync == DateTime.MinValue)
                        {
                            while (firstSync)
                            {
                                string myAPI = _APIFirstReservation + _propID;
                                // Pages hold 100 records at offset pageCount*100; for example, the
                                // third page (pageCount 2) uses offset 200. to_date is today as
                                // yyyy-MM-dd with month and day zero-padded.
                                myAPI += $"?date_type=presence&from_date=2022-01-01&to_date={DateTime.Now.Year}-{DateTime.Now.Month.ToString().PadLeft(2, '0')}-{DateTime.Now.Day.ToString().PadLeft(2, '0')}&limit=100&offset={pageCount*100}";
                                var responseTask = httpClient.GetAsync(_url + myAPI);
                                responseTask.Wait();
                                var response = responseTask.Result;
                                bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> ElaborateRequestsAsync: synching with url " + _url + myAPI);

                                if (response.IsSuccessStatusCode)
                                {
                                    // A response whose Reservations array is missing makes the
                                    // handling below throw. The outer catch logs it, and the
                                    // stamp is not saved for this poll.
                                    var data = JsonConvert.DeserializeObject<CiaoManagerResponse>(response.Content.ReadAsStringAsync().Result);
                                    HandleCiaoManagerRequest(data);
                                    // Paging goes on while a page returns any reservations, so the
                                    // load ends with one request that comes back empty.
                                    firstSync = data.Reservations.Length > 0;
                                    pageCount++;
                                    updateDateTime = true;

                                }
                                else
                                {
                                    bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> ElaborateRequestsAsync: synching with url " + myAPI + " result: " + response.StatusCode.ToString());
                                    // A failed status ends the paging. Pages already handled keep
                                    // updateDateTime set, so the stamp is still saved and the next
                                    // poll asks only for changes.
                                    firstSync = false;
                                }

                            }
                        }
                        else
                        {
                            {
                                string myAPI = _APIReservation + _propID;
                                // updated_after takes Unix milliseconds. The cast reads a local or
                                // unspecified DateTime with the machine's time-zone offset.
                                myAPI += $"?updated_after={((DateTimeOffset)_lastDateTimeSync).ToUnixTimeMilliseconds()}";

                                var responseTask = httpClient.GetAsync(_url + myAPI);
                                responseTask.Wait();
                                var response = responseTask.Result;
                                bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> ElaborateRequestsAsync: synching with url " + _url + myAPI);

                                if (response.IsSuccessStatusCode)
                                {
                                    var data = JsonConvert.DeserializeObject<CiaoManagerResponse>(response.Content.ReadAsStringAsync().Result);
                                    HandleCiaoManagerRequest(data);
                                    updateDateTime = true;
                                }
                                else
                                {
                                    // On a failed status the stamp is not advanced, so the next
                                    // poll asks for the same window again.
                                    bigLogger.Log((int)BIG.Static.BIG.Trace.INFORMATIONAL, "CiaoManager-> ElaborateRequestsAsync: synching with url " + myAPI + " result: " + response.StatusCode.ToString());
                                }
                            }
                        }

                        // The stamp is written to SETTINGS as well as to the field, so a restart
                        // goes on with change-only polls from that point.
                        if (updateDateTime)
                        {
                            _lastDateTimeSync = dateTimeSyncTry;
                            DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0] { },
                               new string[0] { }, "NAME", "PMS_CiaoManagerLastDateTimeSync", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(_lastDateTimeSync));
                        }
                    
                    }
                    catch (Exception e)
                    {
                        bigLogger.Log(99, this.GetType().Name, "ElaborateRequests", e.Message);
                    }
                    finally
                    {
                        // The sleep sits in finally, so it also follows a failed poll and errors
                        // cannot cause back-to-back retries.
                        Thread.Sleep(_timeBetweenTwoPoll * 1000);
                    }

                }
            }
            catch (Exception e)
            {
                // Reached only if something outside the per-poll try throws; polling then ends for
                // this thread.
                bigLogger.Log(99, this.GetType().Name, "ElaborateRequests out of while", e.Message);
            }
        }

    }
}

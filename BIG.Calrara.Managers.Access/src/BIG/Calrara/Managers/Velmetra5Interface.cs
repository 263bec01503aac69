/*
 * Moves lines from one fixed-width exchange file into the database as raw requests, and decodes
 * them on a worker thread into check-in, check-out, reservation, reservation-delete and
 * room-change calls. Lifecycle and intake follow one pattern: Start runs the worker and either the
 * watcher's Created handler or a polling timer, and both call FileMaintenance. Stop tears that
 * down under the stopped flag, which it shares with the timer handler through a lock on the timer.
 * The worker takes the first eight characters of each request as its kind and reads every other
 * value from fixed column offsets. Check-out also reads a setting from the database for every
 * request.
 */
using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface;
using BIG.Static;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// Reads one fixed-width exchange file (FILENAME inside path) and queues each unhandled line as
    /// an Velmetra6 raw request. A worker thread then decodes the queued lines by column position.
    /// </summary>
    public class Velmetra5Interface : PMSInterface
    {
        /// <summary>
        /// Returns false only when an exception is caught. The worker starts first whatever the
        /// protocol, so queued requests are processed even when no file source is set up.
        /// </summary>
        public override bool Start()
        {
            bool ret = true;
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: start elaborate requests thread.");
                // Not a background thread; it keeps running until Stop aborts it.
                elaborateRequestsThread = new Thread(new ThreadStart(ElaborateRequests));
                elaborateRequestsThread.Start();

                if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: FileSystemWatcher attach CREATED event...");
                    // Without a watcher, File_System mode has no file source and only drains what
                    // is already queued.
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_Polling)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Reset before arming so that a previous Stop does not block the elapsed
                        // handler from re-arming.
                        stopped = false;
                        // First check after one second. The elapsed handler moves later checks to
                        // five seconds.
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: timer for check file ITC started.");
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "Start", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Shuts the file source down first and then aborts the worker. Returns false when any step
        /// throws, which also skips the steps after it.
        /// </summary>
        public override bool Stop()
        {
            bool ret = true;
            try
            {
                if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // A new delegate for the same method on the same instance compares equal,
                        // so this detaches the handler added in Start.
                        pathWatcher.Created -= new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_Polling)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Taking the lock the elapsed handler holds while re-arming means a pass
                        // in progress either sees the flag or finishes re-arming before the two
                        // lines below disable the timer.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "Stop", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Stop runs before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        private void timerReloadFileITC_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled for the whole pass so two passes cannot run at the same time.
            timerReloadFileITC.Enabled = false;
            FileMaintenance(false);
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadFileITC)
            {
                if (!stopped)
                {
                    // From now on the file is checked every five seconds.
                    timerReloadFileITC.Interval = 5000;
                    timerReloadFileITC.Enabled = true;
                    timerReloadFileITC.Start();
                }
            }
        }

        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Only the exchange file triggers a pass; other files created in the folder are
            // ignored.
            if (e.Name == FILENAME)
            {
                // A brief wait before the first read attempt. FileMaintenance retries if the
                // writer still holds the file.
                Thread.Sleep(5);
                try
                {
                    FileMaintenance(false);
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>
        /// Queues every line not yet prefixed with OMNIA_HANDLED, then rewrites the file with those
        /// lines marked so later passes skip them. A missing file does nothing. The read is retried
        /// every 10 ms until it succeeds, the file is gone or access to it is refused.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool readOk = false;
            // The exchange file always has the fixed name FILENAME inside the folder path.
            string pathName = System.IO.Path.Combine(path, FILENAME);
            if (File.Exists(pathName))
            {
                while (!readOk && File.Exists(pathName))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Raised events stay off until after the loop, including after a
                            // break.
                            pathWatcher.EnableRaisingEvents = false;
                        }
                        string[] fileRows = File.ReadAllLines(pathName, Encoding.Default);
                        readOk = true;
                        bool Updated = false;
                        try
                        {
                        for (int i = 0; i <= fileRows.GetUpperBound(0); i++)
                        {
                            if (!fileRows[i].StartsWith(OMNIA_HANDLED))
                            {
                                // Each new line is saved as a separate row carrying the Velmetra6
                                // kind and the unchanged text.
                                BIGPMSRawRequestDB pmsRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                pmsRequestDB.PMSKind = BIG.Static.Enum.PMS.Velmetra6;
                                pmsRequestDB.Request = fileRows[i];
                                pmsRequestDB.SaveChanges("");
                                Updated = true;
                                // The marker, a timestamp to hundredths of a second, a colon and
                                // the original line. The StartsWith test then skips the line on
                                // every later pass.
                                fileRows[i] = OMNIA_HANDLED + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + fileRows[i];
                            }
                        }
                        }
                        finally
                        {
                            if (Updated)
                            {
                                // Written back only when something was queued, also when a save
                                // throws, so a pass over an all-handled file leaves it untouched.
                                File.WriteAllLines(pathName, fileRows, Encoding.Default);
                            }
                        }
                        if ((protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System) || (RenameFile))
                        {
                            // Only in File_System mode, because every caller here passes false.
                            // The handled file stays in the same folder, renamed to a timestamp
                            // followed by "__ITC.txt".
                            File.Move(pathName, System.IO.Path.Combine(path, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ITC.txt"));
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        // Access refused stops retrying. Other failures, typically a sharing
                        // violation while the writer still has the file open, are retried after 10
                        // ms.
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        // Once the read has succeeded, an error in a later step is logged and not
                        // retried.
                        if (!readOk)
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                if (pathWatcher != null)
                {
                    pathWatcher.EnableRaisingEvents = true;
                }
            }
        }

        /// <summary>
        /// Each turn takes the first pending Velmetra6 request and decodes it by fixed columns. It
        /// waits one second after a request and ten seconds when the queue was empty. A line too
        /// short for its kind's columns makes Substring throw, and that error is logged without
        /// stopping the loop.
        /// </summary>
        private void ElaborateRequests()
        {
            // Read from inside the thread, so it stays true; the loop ends only through Abort in
            // Stop.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB request = null;
                try
                {
                    request = bigQuery.GetFirstPMSRawRequestToHandle(BIG.Static.Enum.PMS.Velmetra6);
                    if (request != null)
                    {
                        string service = "";
                        string roomNumber = "";
                        string customerFirstName = "";
                        string customerLastName = "";
                        string checkInDate = "";
                        string checkOutDate = "";
                        string rateCode = "";
                        // The first eight characters, trimmed, select the case, so every line
                        // needs at least eight characters.
                        string requestPMSReservationID = request.Request.Substring(0, 8).Trim();
                        switch (requestPMSReservationID)
                        {
                            case REQUEST_CHECKIN:
                                // Check-in columns: 8–11 service, 12–15 room, 16–65 first name,
                                // 66–114 last name, 115–124 check-in date, 125–134 check-out date.
                                // Decoding needs at least 135 characters.
                                service = request.Request.Substring(8, 4).Trim();
                                roomNumber = request.Request.Substring(12, 4).Trim();
                                customerFirstName = request.Request.Substring(16, 50).Trim();
                                customerLastName = request.Request.Substring(66, 49).Trim();
                                checkInDate = request.Request.Substring(115, 10).Trim().Replace('/', '-');
                                checkOutDate = request.Request.Substring(125, 10).Trim().Replace('/', '-');
                                try
                                {
                                    // The rate in columns 135–142 is optional. At exactly 135
                                    // characters it is skipped. Between 136 and 142 characters,
                                    // for example 140, Substring throws and the catch leaves the
                                    // rate empty.
                                    if (request.Request.Length > 135)
                                    {
                                        rateCode = request.Request.Substring(135, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    rateCode = "";
                                }
                                CheckIn(request.ID, service, roomNumber, customerFirstName, customerLastName, checkInDate, checkOutDate, 
                                        true, rateCode, true, idDefaultTimeSlot, true, "", default(BIG.Static.Enum.PMS), "", 0, 0, false, false);
                                break;
                            case REQUEST_CHECKOUT:
                                // Check-out columns: 8–11 service, 12–15 room, then an optional
                                // eight-character rate from column 16. The line needs at least 16
                                // characters.
                                service = request.Request.Substring(8, 4).Trim();
                                roomNumber = request.Request.Substring(12, 4).Trim();
                                try
                                {
                                    if (request.Request.Length > 16)
                                    {
                                        rateCode = request.Request.Substring(16, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    rateCode = "";
                                }
                                // The SETTINGS row whose NAME is PMS_VelmetraDeleteCardInCheckOut
                                // supplies VALUE as a boolean. It is read for every check-out,
                                // just before CheckOut is called.
                                bool deleteCardOnCheckOut = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString,
                                                                                                    "SETTINGS", new string[] { }, new string[] { },
                                                                                                    "NAME", "PMS_VelmetraDeleteCardInCheckOut",
                                                                                                    "VALUE", true, traceActive: true);
                                CheckOut(request.ID, service, roomNumber, rateCode, deleteCard: deleteCardOnCheckOut);
                                break;
                            case REQUEST_RESERVATION:
                                // Reservation columns put the rate first: 8–15 rate, 16–19
                                // service, 20–23 room, 24–73 first name, 74–122 last name, 123–132
                                // and 133–142 dates. There is no length guard, so the line needs
                                // at least 143 characters.
                                rateCode = request.Request.Substring(8, 8).Trim();
                                service = request.Request.Substring(16, 4).Trim();
                                roomNumber = request.Request.Substring(20, 4).Trim();
                                customerFirstName = request.Request.Substring(24, 50).Trim();
                                customerLastName = request.Request.Substring(74, 49).Trim();
                                checkInDate = request.Request.Substring(123, 10).Trim().Replace('/', '-');
                                checkOutDate = request.Request.Substring(133, 10).Trim().Replace('/', '-');
                                CreateReservation(request.ID, service, roomNumber, customerFirstName, customerLastName, checkInDate, checkOutDate, rateCode);
                                break;
                            case REQUEST_DELETERESERVATION:
                                // Uses the same first three columns as a reservation; the line
                                // needs at least 24 characters.
                                rateCode = request.Request.Substring(8, 8).Trim();
                                service = request.Request.Substring(16, 4).Trim();
                                roomNumber = request.Request.Substring(20, 4).Trim();
                                DeleteReservation(request.ID, service, rateCode, roomNumber);
                                break;
                            case REQUEST_CHANGEROOM:
                                service = request.Request.Substring(8, 4).Trim();
                                // The new room is read from 16–19, after the old room at 12–15.
                                // Both dates follow at 20–29 and 30–39, and an optional rate is
                                // read from column 40 with the same guard and fallback as
                                // check-in.
                                string roomNumberNew = request.Request.Substring(16, 4).Trim();
                                string roomNumberOld = request.Request.Substring(12, 4).Trim();
                                checkInDate = request.Request.Substring(20, 10).Trim().Replace('/', '-');
                                checkOutDate = request.Request.Substring(30, 10).Trim().Replace('/', '-');
                                try
                                {
                                    if (request.Request.Length > 40)
                                    {
                                        rateCode = request.Request.Substring(40, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    rateCode = "";
                                }
                                ChangeRoom(request.ID, service, roomNumberNew, roomNumberOld, checkInDate, checkOutDate, rateCode, true, idDefaultTimeSlot, default(BIG.Static.Enum.PMS));
                                break;
                            default:
                                // The whole trimmed line is logged, so kinds not listed above can
                                // be identified.
                                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "VelmetraInterface elaborate requests; unknown request kind '" + request.Request.Trim() + "'");
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "ElaborateRequests", ex.Message);
                }
                finally
                {
                    // A handled request, successful or not, gives the short wait. An empty queue,
                    // or an exception before a request was fetched, gives the long one.
                    if (request != null)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        Thread.Sleep(10000);
                    }
                }
            }
        }
    }
}

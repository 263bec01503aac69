/*
 * Copies each new line of a semicolon-separated exchange file at path into the database as a
 * CinqueStelle raw request, and turns stored requests into check-in, room-change or check-out
 * calls on a separate worker thread. Start launches that worker and then, depending on protocol,
 * either hooks the watcher's Created event or arms the polling timer. Both routes end in
 * FileMaintenance, which prefixes each queued line with OMNIA_HANDLED in the file so it is not
 * queued twice. Stop undoes that hookup and aborts the worker. The stopped flag, guarded by a lock
 * on the timer object, is shared between Stop and the timer handler.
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
    public partial class CinqueStelleInterface : PMSInterface
    {
        /// <summary>
        /// Returns false only when an exception is caught and logged. The worker starts before
        /// either file source, so requests already in the database are handled even when the
        /// protocol is neither File_System nor File_Polling.
        /// </summary>
        public override bool Start()
        {
            bool ret = true;
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: start elaborate requests thread.");
                // The thread is not marked as background, so it runs until Stop aborts it.
                elaborateRequestsThread = new Thread(new ThreadStart(ElaborateRequests));
                elaborateRequestsThread.Start();

                if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: FileSystemWatcher attach CREATED event...");
                    // With no watcher configured, File_System mode receives no file events and
                    // only the worker runs.
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_Polling)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Cleared before the timer is armed, so a Stop issued earlier does not
                        // keep the elapsed handler from re-arming.
                        stopped = false;
                        // The first check comes after one second; the elapsed handler switches
                        // later checks to five seconds.
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: timer for check file ITC started.");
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
        /// The file source is shut down before the worker is aborted. Returns false when a step
        /// throws, and any step after it is skipped.
        /// </summary>
        public override bool Stop()
        {
            bool ret = true;
            try
            {
                if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // A fresh delegate for the same instance method compares equal to the one
                        // added in Start, so this removes that handler.
                        pathWatcher.Created -= new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == BIG.Static.Enum.PMSExchangeProtocol.File_Polling)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // The flag is set under the same lock the elapsed handler takes before
                        // re-arming. A pass in progress therefore either sees the flag and stays
                        // off, or re-arms first and is then turned off by the next two lines.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface: stop elaborate requests thread.");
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

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// The timer is turned off for the whole pass, so passes never overlap even when
        /// FileMaintenance runs longer than the interval.
        /// </summary>
        private void timerReloadFileITC_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerReloadFileITC.Enabled = false;
            FileMaintenance(false);
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadFileITC)
            {
                if (!stopped)
                {
                    // After the first pass, the file is checked every five seconds.
                    timerReloadFileITC.Interval = 5000;
                    timerReloadFileITC.Enabled = true;
                    timerReloadFileITC.Start();
                }
            }
        }

        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Events for any other file in the watched folder are ignored.
            if (e.Name == fileName)
            {
                // A short pause before reading. If the file is still locked, the retry loop in
                // FileMaintenance covers it.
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
        /// Reads every line and saves each one that does not start with OMNIA_HANDLED as a raw
        /// request. It then writes the file back with those lines marked. Every caller here passes
        /// false for RenameFile, so the file is moved only in File_System mode. A missing file does
        /// nothing.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool readOk = false;
            if (File.Exists(path))
            {
                // A failed read is retried every 10 ms until it succeeds, the file disappears or
                // access is refused. Once the read succeeds, the loop ends even if a later step
                // throws. For example, if the second of three new lines fails to save, line one is
                // marked and written back, while lines two and three stay unmarked for the next
                // pass.
                while (!readOk && File.Exists(path))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Watcher events stay off while the file is read, rewritten and moved.
                            // They are switched back on after the loop, including after a break.
                            pathWatcher.EnableRaisingEvents = false;
                        }
                        string[] fileRows = File.ReadAllLines(path, Encoding.Default);
                        readOk = true;
                        bool Updated = false;
                        try
                        {
                        for (int i = 0; i <= fileRows.GetUpperBound(0); i++)
                        {
                            if (!fileRows[i].StartsWith(OMNIA_HANDLED))
                            {
                                // Each new line becomes its own row, stored verbatim and tagged
                                // with the CinqueStelle kind.
                                BIGPMSRawRequestDB pmsRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                pmsRequestDB.PMSKind = BIG.Static.Enum.PMS.CinqueStelle;
                                pmsRequestDB.Request = fileRows[i];
                                pmsRequestDB.SaveChanges("");
                                Updated = true;
                                // The marker is followed by a timestamp down to hundredths of a
                                // second, a colon and the original text, so the StartsWith test
                                // skips the line next time.
                                fileRows[i] = OMNIA_HANDLED + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + fileRows[i];
                            }
                        }
                        }
                        finally
                        {
                            // Runs even when a save throws partway, so lines already queued are
                            // marked. A file with nothing new is not rewritten.
                            if (Updated)
                            {
                                File.WriteAllLines(path, fileRows, Encoding.Default);
                            }
                        }
                        if ((protocol == BIG.Static.Enum.PMSExchangeProtocol.File_System) || (RenameFile))
                        {
                            // The handled file is moved into folderName under a timestamp prefix
                            // joined by two underscores to the original name.
                            File.Move(path, System.IO.Path.Combine(folderName, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__" + fileName));
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        // Refused access ends the retry loop. Other errors, such as a file still
                        // locked by the writer, are retried.
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (!readOk)
                        {
                            // The pause applies only when the read itself did not succeed.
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
        /// Each turn fetches the first pending CinqueStelle request and dispatches it by the type
        /// in field 0. It waits one second after handling a request and ten seconds when none was
        /// found, so a backlog is worked off at about one request per second. Any exception is
        /// logged and the loop goes on.
        /// </summary>
        private void ElaborateRequests()
        {
            // Checked from inside the thread itself, so the loop ends only when Stop aborts the
            // thread.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB request = null;
                try
                {
                    request = bigQuery.GetFirstPMSRawRequestToHandle(BIG.Static.Enum.PMS.CinqueStelle);
                    if (request != null)
                    {
                        // Fields used: 0 type, 1 document number, 2 last name, 3 room, 4 and 5
                        // dates, 8 and 9 times, 10 rate, 11 guests, 13 change flag, 15 allowance,
                        // 17 email. A line with fewer than 18 fields throws here and is only
                        // logged.
                        string[] fields = request.Request.Split(new char[] { ';' });
                        string requestType = fields[0];
                        string roomNumber = fields[3];
                        string docNumber = fields[1];
                        string customerLastName = fields[2];
                        // Used when the matching time field is blank.
                        string arrivalTime = defaultArrivalTime;
                        string departureTime = defaultDepartureTime;
                        if (fields[8].Trim() != "")
                        {
                            arrivalTime = fields[8].Trim().Replace(".", ":");
                        }
                        if (fields[9].Trim() != "")
                        {
                            departureTime = fields[9].Trim().Replace(".", ":");
                        }
                        // The slashes in the date become dashes, and the time follows after a
                        // space, so a time field of "14.30" becomes "14:30".
                        DateTime arrivalDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(fields[4].Trim().Replace('/', '-') + " " + arrivalTime);
                        DateTime departureDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(fields[5].Trim().Replace('/', '-') + " " + departureTime);
                        string rateCode = fields[10];
                        int numberOfGuests = 0;
                        // A non-numeric value leaves the count at 0.
                        Int32.TryParse(fields[11], out numberOfGuests);
                        // Only the exact text "1" means a room change; anything else, even with
                        // spaces, is a check-in.
                        bool changeRoom = (fields[13] == "1");
                        string allowanceCode = fields[15];
                        string customerEmail = fields[17];
                        // Stays empty for every call this method makes.
                        string service = "";
                        if (requestType == REQUEST_IN)
                        {
                            if (changeRoom)
                            {
                                // The room from field 3 goes in the argument slot that the
                                // Velmetra call fills with the old room, and the new-room slot is
                                // left empty.
                                ChangeRoom(request.ID, service, "", roomNumber, arrivalDate, departureDate, allowanceCode, idDefaultTimeSlot, BIG.Static.Enum.PMS.CinqueStelle, docNumber, customerLastName, customerEmail);
                            }
                            else
                            {
                                CheckIn(request.ID, service, roomNumber, "", customerLastName, docNumber, "", rateCode, arrivalDate, departureDate,
                                        allowanceCode, idDefaultTimeSlot, customerEmail, BIG.Static.Enum.PMS.CinqueStelle, "", 0, 0);
                            }
                        }
                        else if (requestType == REQUEST_OUT)
                        {
                            CheckOut(request.ID, service, roomNumber, allowanceCode, true);
                        }
                        else
                        {
                            // The whole trimmed line is logged so the unknown type can be seen.
                            bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, "CinqueStelleInterface elaborate requests; unknown request kind '" + request.Request.Trim() + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.AidebugWSInternalFunctions, GetType().Name, "ElaborateRequests", ex.Message);
                }
                finally
                {
                    // The short wait follows a handled request, whether it succeeded or failed;
                    // the long one follows an empty queue or an exception thrown before a request
                    // was fetched.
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

/*
 * Lines of the ITC exchange file become stored Velmetra requests that a background loop then
 * carries out. Start launches ElaborateRequests, then either attaches OnFile_Created to the
 * watcher or arms timerReloadFileITC. Either route ends in FileMaintenance, which saves each line
 * lacking the OMNIA_HANDLED prefix, writes the prefix back into the file and, in push mode, moves
 * the file to a timestamped name. The loop fetches one stored request at a time, cuts its
 * fixed-width fields according to the kind, and calls the matching base-class action. Stop disarms
 * pick-up before aborting the loop.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// Reads the request lines the front-desk program writes to FILENAME under path and stores each
    /// one as a raw request for PMS.Velmetra. A worker thread then executes them one at a time.
    /// Pick-up is by watcher event or by timer, depending on protocol.
    /// </summary>
    public class VelmetraInterface : BIGPMSInterface.PMSInterface
    {
        #region Special Functions (Start, Stop, TimerCallback, FileWatcherCallback...)

        /// <summary>
        /// Start li gestore comanda come thread di esecuzione
        /// </summary>
        public override bool Start()
        {
            // A throw in any step below is logged and turns the result to false. Steps that
            // already ran, such as starting the worker, are not undone.
            var result = true;
            try
            {
                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: start elaborate requests thread.");
                // The worker runs in every protocol; only the file pick-up below depends on
                // protocol.
                elaborateRequestsThread = new Thread(new ThreadStart(ElaborateRequests));
                elaborateRequestsThread.Start();

                // In push mode creating the watched file calls OnFile_Created. If pathWatcher is
                // null, nothing is attached and Start still returns true. Protocols other than
                // these two get only the worker.
                if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: FileSystemWatcher attach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += OnFile_Created;
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.POLLING_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // The flag is reset before arming so that a timer halted by an earlier
                        // Stop can reschedule itself. The first check runs 1 s after Start, and
                        // later ones follow the interval set in the elapsed handler.
                        stopped = false;
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: timer for check file ITC started.");
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "Start", exc.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stop event timer e waiting end thread
        /// </summary>
        public override bool Stop()
        {
            var result = true;
            try
            {
                // Pick-up is switched off before the worker is aborted, in the reverse order of
                // Start.
                if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // Detaches the handler Start attached. If it was never attached, removing
                        // it changes nothing.
                        pathWatcher.Created -= OnFile_Created;
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.POLLING_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Setting the flag inside the lock the elapsed handler uses means a
                        // running pass either sees it before re-arming, or has already re-armed
                        // before the timer is disabled on the next lines.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "VelmetraInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {
                    // Aborting is what ends the worker, because ElaborateRequests loops for as
                    // long as its own thread is alive.
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "Stop", exc.Message);
                result = false;
            }
            return result;
        }

        public override void Dispose()
        {
            // Stop swallows and logs its own exceptions, so base.Dispose runs even when stopping
            // fails.
            this.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Timer per rilettura file ITC
        /// </summary>
        private void timerReloadFileITC_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabled at once so that no second pass starts on another pool thread while this one
            // still reads or rewrites the file.
            timerReloadFileITC.Enabled = false;

            // Gestione file di scambio
            FileMaintenance();

            // The next pass begins five seconds after this one finishes.
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadFileITC)
            {
                if (!stopped)
                {
                    timerReloadFileITC.Interval = 5000;
                    timerReloadFileITC.Enabled = true;
                    timerReloadFileITC.Start();
                }
            }
        }

        /// <summary>
        /// File monitored created event
        /// </summary>
        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Only a file with exactly the watched name triggers a pass; other files created in
            // path are ignored.
            if (e.Name == FILENAME)
            {
                // A brief wait before the first read attempt. If the file is still held by its
                // writer, the retry loop in FileMaintenance takes over.
                Thread.Sleep(5);
                try
                {
                    // Caught so that an exception from the pass is logged rather than leaving the
                    // watcher's event handler.
                    FileMaintenance();
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "OnFile_Created, FileMantenance unhandled exception", exc.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing when the file is absent. Otherwise it stores each new line, marks it and,
        /// in push mode or when RenameFile is true, moves the file under a timestamped name.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            var fileElaborated = false;
            string filename = Path.Combine(path, FILENAME);

            if (File.Exists(filename))
            {
                // Tries again every 10 ms until the read succeeds or the file is gone.
                // UnauthorizedAccessException ends the loop at once. Any failure after the read
                // also ends it, because fileElaborated is already true.
                while (!fileElaborated && File.Exists(filename))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Events stay off while this pass writes to and moves the file, so
                            // those changes cannot trigger another pass. They are enabled again
                            // after the loop, also when it breaks.
                            pathWatcher.EnableRaisingEvents = false;
                        }

                        // Reading and writing both use Encoding.Default, so lines are written back
                        // in the same encoding they were read with.
                        var fileText = File.ReadAllLines(filename, Encoding.Default);

                        fileElaborated = true;
                        var rewriteFile = false;

                        try
                        {
                        for (var i = 0; i <= fileText.GetUpperBound(0); i++)
                        {
                            // A line that already starts with OMNIA_HANDLED was stored earlier and
                            // is skipped. In polling mode the file stays in place, so this prefix
                            // is what stops each later pass from storing it again.
                            if (!fileText[i].StartsWith(OMNIA_HANDLED))
                            {
                                // The file is rewritten after the loop ends, also when a save
                                // throws, so lines already saved stay marked.
                                new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                                {
                                    PMSKind = PMS.Velmetra,
                                    Request = fileText[i]
                                }
                                .SaveChanges();

                                rewriteFile = true;

                                // The new text is the handled prefix, a timestamp to hundredths of
                                // a second and ': ', followed by the untouched original line.
                                fileText[i] = $"{OMNIA_HANDLED}{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff")}: {fileText[i]}";
                            }
                        }
                        }
                        finally
                        {
                            if (rewriteFile)
                            {
                                // The whole file is replaced with the array, old marks included.
                                // When nothing new was found, the file is not written.
                                File.WriteAllLines(filename, fileText, Encoding.Default);
                            }
                        }

                        // The file is moved to the current time plus '__ITC.txt', so the next file
                        // written under FILENAME is created anew and raises Created again.
                        if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE | RenameFile)
                        {
                            File.Move(filename, Path.Combine(path, $"{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff")}__ITC.txt"));
                        }
                    }
                    catch (Exception exc)
                    {
                        bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "FileMaintenance - Unable to read file: ", exc.Message);
                        if (exc is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (!fileElaborated)
                        {
                            // The wait happens only when the read did not succeed. There is no cap
                            // on attempts, so a file that stays locked keeps the calling thread in
                            // this loop.
                            Thread.Sleep(10);
                        }
                    }
                }
                // Turned back on after every pass that found the file, however the loop ended.
                if (pathWatcher != null)
                {
                    pathWatcher.EnableRaisingEvents = true;
                }
            }
        }
        #endregion

        #region Process requests
        /// <summary>
        /// Runs on the worker thread. Each Velmetra request is split at fixed character positions
        /// after an eight-character kind, and each field is trimmed.
        /// </summary>
        private void ElaborateRequests()
        {
            // From inside its own thread IsAlive never reads false, so only the abort in Stop ends
            // this loop.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB bigPMSRawRequest = null;
                try
                {
                    bigPMSRawRequest = bigQuery.GetFirstPMSRawRequestToHandle(PMS.Velmetra);
                    if (bigPMSRawRequest != null)
                    {
                        string roomCode = "", floorCode = "", descriptionIdentifier = "", description = "", checkIn = "", checkOut = "", idReservation = "", newFloorCode = "", newRoomCode = "";
                        // A request under eight characters throws here. The exception is logged,
                        // and the worker still sleeps 1 s, because a request was fetched.
                        string kind = bigPMSRawRequest.Request.Substring(0, 8).Trim();
                        // There is no card-request case here; any kind other than the five below
                        // reaches default.
                        switch (kind)
                        {
                            case REQUEST_CHECKIN:
                                // Check-in layout: room 8–11, floor 12–15, identifier 16–65,
                                // description 66–114, dates 115–124 and 125–134, and an optional
                                // reservation id at 135–142. Each '/' in a date is replaced by
                                // '-'.
                                roomCode = bigPMSRawRequest.Request.Substring(8, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(12, 4).Trim();
                                descriptionIdentifier = bigPMSRawRequest.Request.Substring(16, 50).Trim();
                                description = bigPMSRawRequest.Request.Substring(66, 49).Trim();
                                checkIn = bigPMSRawRequest.Request.Substring(115, 10).Trim().Replace('/', '-');
                                checkOut = bigPMSRawRequest.Request.Substring(125, 10).Trim().Replace('/', '-');
                                try
                                {
                                    // A line of 135 characters or fewer leaves the id empty. A
                                    // line of 136 to 142 characters throws on the 8-character read
                                    // and the catch empties it. For example, a 138-character line
                                    // falls short of the 143 needed, so idReservation stays "".
                                    if (bigPMSRawRequest.Request.Length > 135)
                                    {
                                        idReservation = bigPMSRawRequest.Request.Substring(135, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    idReservation = "";
                                }
                                CheckIn(bigPMSRawRequest.ID, roomCode, floorCode, descriptionIdentifier, description, checkIn, checkOut, true, idReservation, true, idDefaultTimeSlot);
                                break;

                            case REQUEST_CHECKOUT:
                                // Check-out: room 8–11, floor 12–15, and an optional id at 16–23,
                                // handled the same way as in check-in.
                                roomCode = bigPMSRawRequest.Request.Substring(8, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(12, 4).Trim();
                                try
                                {
                                    if (bigPMSRawRequest.Request.Length > 16)
                                    {
                                        idReservation = bigPMSRawRequest.Request.Substring(16, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    idReservation = "";
                                }
                                // Whether cards are removed at check-out comes from the
                                // PMS_VelmetraDeleteCardInCheckOut row of SETTINGS. It is read for
                                // every check-out, so a change takes effect without a restart.
                                var deleteCardInCheckOut = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_VelmetraDeleteCardInCheckOut", "VALUE", true, true);
                                CheckOut(bigPMSRawRequest.ID, roomCode, floorCode, idReservation, deleteCardInCheckOut);
                                break;

                            case REQUEST_RESERVATION:
                                // The id comes first here, at 8–15, which shifts the check-in
                                // layout by eight: room 16–19, floor 20–23, identifier 24–73,
                                // description 74–122, dates 123–132 and 133–142. With no optional
                                // field, a line under 143 characters throws and is logged.
                                idReservation = bigPMSRawRequest.Request.Substring(8, 8).Trim();
                                roomCode = bigPMSRawRequest.Request.Substring(16, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(20, 4).Trim();
                                descriptionIdentifier = bigPMSRawRequest.Request.Substring(24, 50).Trim();
                                description = bigPMSRawRequest.Request.Substring(74, 49).Trim();
                                checkIn = bigPMSRawRequest.Request.Substring(123, 10).Trim().Replace('/', '-');
                                checkOut = bigPMSRawRequest.Request.Substring(133, 10).Trim().Replace('/', '-');
                                CreateReservation(bigPMSRawRequest.ID, roomCode, floorCode, descriptionIdentifier, description, checkIn, checkOut, idReservation);
                                break;

                            case REQUEST_DELETERESERVATION:
                                // Delete: id 8–15, room 16–19, floor 20–23. Note the argument
                                // order room, id, floor in the call below.
                                idReservation = bigPMSRawRequest.Request.Substring(8, 8).Trim();
                                roomCode = bigPMSRawRequest.Request.Substring(16, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(20, 4).Trim();
                                DeleteReservation(bigPMSRawRequest.ID, roomCode, idReservation, floorCode, false);
                                break;

                            case REQUEST_CHANGEROOM:
                                // Change-room: current room 8–11, new floor 12–15, new room 16–19,
                                // dates 20–29 and 30–39, and an optional id at 40–47. The current
                                // floor is not part of this layout.
                                roomCode = bigPMSRawRequest.Request.Substring(8, 4).Trim();
                                newFloorCode = bigPMSRawRequest.Request.Substring(12, 4).Trim();
                                newRoomCode = bigPMSRawRequest.Request.Substring(16, 4).Trim();
                                checkIn = bigPMSRawRequest.Request.Substring(20, 10).Trim().Replace('/', '-');
                                checkOut = bigPMSRawRequest.Request.Substring(30, 10).Trim().Replace('/', '-');
                                try
                                {
                                    if (bigPMSRawRequest.Request.Length > 40)
                                    {
                                        idReservation = bigPMSRawRequest.Request.Substring(40, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    idReservation = "";
                                }
                                ChangeRoom(bigPMSRawRequest.ID, roomCode, newFloorCode, newRoomCode, checkIn, checkOut, idReservation, true, idDefaultTimeSlot);
                                break;

                            default:
                                // The full trimmed request is logged, and no action is called for
                                // an unknown kind.
                                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, $"VelmetraInterface elaborate requests; unknown request kind '{bigPMSRawRequest.Request.Trim()}'");
                                break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any failure in decoding or in the called action is logged, and the loop
                    // moves on to the next fetch.
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "ElaborateRequests", exc.Message);
                }
                finally
                {
                    // After a fetched request the worker pauses 1 s, which limits execution to
                    // roughly one request per second. When the queue is empty it pauses 10 s.
                    if (bigPMSRawRequest != null)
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
        #endregion
    }
}

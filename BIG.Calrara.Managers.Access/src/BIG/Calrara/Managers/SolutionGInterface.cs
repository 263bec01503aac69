/*
 * Takes request lines from a shared exchange file, stores them in the database as raw requests for
 * PMS.SolutionG, and carries them out on a worker thread. Start launches ElaborateRequests and
 * then, depending on protocol, either hooks the watcher's Created event or arms the polling timer.
 * Both routes end in FileMaintenance, which saves each line not yet marked with OMNIA_HANDLED and
 * then marks it, so no line is stored twice. The worker fetches one stored request at a time, cuts
 * fixed-width fields according to the eight-character kind at its start, and calls the matching
 * base-class action. Stop switches off file pick-up first and then aborts the worker.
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
    /// Relies on fields and action methods of BIGPMSInterface.PMSInterface (bigLogger, bigQuery,
    /// protocol, path, pathWatcher, the timer and the stopped flag). No file is picked up and no
    /// request is run until Start is called.
    /// </summary>
    public class SolutionGInterface : BIGPMSInterface.PMSInterface
    {
        #region Special Functions (Start, Stop, TimerCallback, FileWatcherCallback...)

        /// <summary>
        /// Start li gestore comanda come thread di esecuzione
        /// </summary>
        public override bool Start()
        {
            // Stays true unless a step below throws. In that case the exception is logged and
            // false is returned, but anything started before the throw, such as the worker thread,
            // keeps running.
            var result = true;
            try
            {
                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: start elaborate requests thread.");
                // The worker is started whatever the protocol. Only the way the exchange file is
                // picked up depends on protocol below.
                elaborateRequestsThread = new Thread(new ThreadStart(ElaborateRequests));
                elaborateRequestsThread.Start();

                // In push mode each new file with the watched name triggers OnFile_Created. With
                // no watcher nothing is attached, yet the method still reports success. A protocol
                // other than the two handled here starts only the worker.
                if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: FileSystemWatcher attach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += OnFile_Created;
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.POLLING_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: start timer for check exchange file...");
                    if (timerReloadExchangeFile != null)
                    {
                        // The flag is cleared before arming so that a timer halted by an earlier
                        // Stop can reschedule itself again. The first pass comes 1 s after Start;
                        // later passes use the 5 s interval set in the elapsed handler.
                        stopped = false;
                        timerReloadExchangeFile.Interval = 1000;
                        timerReloadExchangeFile.Enabled = true;
                        timerReloadExchangeFile.Start();
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: timer for check exchange file started.");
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
                // File pick-up is switched off before the worker is ended, in the reverse order of
                // Start.
                if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // Removes the handler Start added. If Start never attached it, removing it
                        // leaves the event unchanged.
                        pathWatcher.Created -= OnFile_Created;
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.POLLING_WATCHFILE)
                {
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: stop timer for check exchange file...");
                    if (timerReloadExchangeFile != null)
                    {
                        // The flag is set under the same lock the elapsed handler holds while
                        // rescheduling. A running pass therefore either sees the flag before
                        // re-arming, or finishes re-arming before the timer is disabled just
                        // below.
                        lock (timerReloadExchangeFile)
                            stopped = true;
                        timerReloadExchangeFile.Enabled = false;
                        timerReloadExchangeFile.Stop();
                    }
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: timer for check exchange file stopped.");
                }

                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, "SolutionGInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {
                    // This is what ends ElaborateRequests, because that loop keeps running as long
                    // as its own thread reports itself alive.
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
            // Stop catches its own exceptions, so a failed stop is only logged and base.Dispose
            // still runs.
            this.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Timer per rilettura file scambio
        /// </summary>
        private void timerReloadExchangeFile_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabling first keeps the timer from starting another pass on a pool thread while
            // FileMaintenance is still working on the same file.
            timerReloadExchangeFile.Enabled = false;

            // Gestione file di scambio
            FileMaintenance();

            // Later passes start five seconds after the previous one ends, not on a fixed beat.
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadExchangeFile)
            {
                if (!stopped)
                {
                    timerReloadExchangeFile.Interval = 5000;
                    timerReloadExchangeFile.Enabled = true;
                    timerReloadExchangeFile.Start();
                }
            }
        }

        /// <summary>
        /// File monitored created event
        /// </summary>
        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Only the exchange file's exact name counts; any other file created in path is
            // ignored.
            if (e.Name == FILENAME)
            {
                // A short pause before reading. If the writer still holds the file,
                // FileMaintenance keeps retrying until the read succeeds.
                Thread.Sleep(5);
                try
                {
                    // Caught and logged here so that a failing pass does not propagate out of the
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
        /// Stores every unmarked line, marks it in place and, in push mode or when RenameFile is
        /// true, moves the file aside. If the file does not exist, nothing happens and watcher
        /// events are not touched.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            var fileElaborated = false;
            string filename = Path.Combine(path, FILENAME);

            if (File.Exists(filename))
            {
                // Retries every 10 ms until the file has been read, is gone or refuses access. A
                // failure after the read ends the loop without another attempt.
                while (!fileElaborated && File.Exists(filename))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Events are off while this pass rewrites and moves the file, so its
                            // own writes cannot start a second pass. They are turned on again
                            // after the loop, including after a break.
                            pathWatcher.EnableRaisingEvents = false;
                        }

                        // The same Encoding.Default is used for reading and writing, so unmarked
                        // text goes back in the encoding it was read with.
                        var fileText = File.ReadAllLines(filename, Encoding.Default);

                        // Set before any line is stored, so once the file has been read the
                        // finally below skips the 10 ms pause.
                        fileElaborated = true;
                        var rewriteFile = false;

                        try
                        {
                        for (var i = 0; i <= fileText.GetUpperBound(0); i++)
                        {
                            // Lines that already carry OMNIA_HANDLED were stored on an earlier
                            // pass. In polling mode the file is never moved, so this check alone
                            // keeps a line from being stored again.
                            if (!fileText[i].StartsWith(OMNIA_HANDLED))
                            {
                                // Each line is stored before it is marked. The marks reach the
                                // disk after the loop ends, also when a save throws, so lines
                                // already saved stay marked.
                                new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                                {
                                    PMSKind = PMS.SolutionG,
                                    Request = fileText[i]
                                }
                                .SaveChanges();

                                rewriteFile = true;

                                // The mark is the handled prefix, a timestamp down to hundredths
                                // of a second, then ': ' and the original text, so the original
                                // request stays readable after the prefix.
                                fileText[i] = $"{OMNIA_HANDLED}{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff")}: {fileText[i]}";
                            }
                        }
                        }
                        finally
                        {
                            if (rewriteFile)
                            {
                                // WriteAllLines replaces the whole file with the array, including
                                // lines marked on earlier passes. If no new line was found, the
                                // file is left as it was.
                                File.WriteAllLines(filename, fileText, Encoding.Default);
                            }
                        }

                        // The file is moved to a name made of the current time plus
                        // '__ScambioPMS.txt'. The next file written under FILENAME is then a new
                        // file and raises Created again.
                        if (protocol == PMSExchangeProtocol.PUSH_WATCHFILE | RenameFile)
                        {
                            File.Move(filename, Path.Combine(path, $"{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff")}__ScambioPMS.txt"));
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
                            // The pause happens only when the read failed. There is no limit on
                            // attempts, so a file that stays locked keeps this thread in the loop.
                            Thread.Sleep(10);
                        }
                    }
                }
                // Turned back on after every pass that found the file, whether the loop ended by a
                // successful read, by a break or because the file disappeared.
                if (pathWatcher != null)
                {
                    pathWatcher.EnableRaisingEvents = true;
                }
            }
        }
        #endregion

        #region Process requests
        /// <summary>
        /// Runs on the worker thread. Each stored SolutionG request is read as fixed character
        /// positions after an eight-character kind, and every field is trimmed before use.
        /// </summary>
        private void ElaborateRequests()
        {
            // Read from inside this thread, IsAlive is always true, so the loop continues until
            // Stop aborts the thread.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB bigPMSRawRequest = null;
                try
                {
                    bigPMSRawRequest = bigQuery.GetFirstPMSRawRequestToHandle(PMS.SolutionG);
                    if (bigPMSRawRequest != null)
                    {
                        string roomCode = "", floorCode = "", descriptionIdentifier = "", description = "", checkIn = "", checkOut = "", idReservation = "", newFloorCode = "", newRoomCode = "";
                        // A request shorter than eight characters throws here. The catch below
                        // logs it, and the worker still waits 1 s, because a request was fetched.
                        string kind = bigPMSRawRequest.Request.Substring(0, 8).Trim();
                        switch (kind)
                        {
                            case REQUEST_CHECKIN:
                                // Check-in layout: room 8–11, floor 12–15, identifier 16–65,
                                // description 66–114, check-in date 115–124, check-out date
                                // 125–134, then an optional reservation id at 135–142. Every '/'
                                // in the dates becomes '-'.
                                roomCode = bigPMSRawRequest.Request.Substring(8, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(12, 4).Trim();
                                descriptionIdentifier = bigPMSRawRequest.Request.Substring(16, 50).Trim();
                                description = bigPMSRawRequest.Request.Substring(66, 49).Trim();
                                checkIn = bigPMSRawRequest.Request.Substring(115, 10).Trim().Replace('/', '-');
                                checkOut = bigPMSRawRequest.Request.Substring(125, 10).Trim().Replace('/', '-');
                                try
                                {
                                    // A line of at most 135 characters leaves the id empty. A line
                                    // of 136 to 142 characters makes the 8-character read throw,
                                    // which also leaves it empty. For example, a 140-character
                                    // line would need 143 characters, so idReservation stays "".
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

                            case REQUEST_NEWCARD:
                                // Card request: room 8–11 and reservation id 12–19. There is no
                                // length check, so a line under 20 characters throws and is logged
                                // instead of reaching AddCardToReservation.
                                roomCode = bigPMSRawRequest.Request.Substring(8, 4).Trim();
                                idReservation = bigPMSRawRequest.Request.Substring(12, 8).Trim();
                                AddCardToReservation(bigPMSRawRequest.ID, roomCode, idReservation, true, idDefaultTimeSlot);
                                break;

                            case REQUEST_CHECKOUT:
                                // Check-out: room 8–11, floor 12–15. The id at 16–23 is optional,
                                // as for check-in: empty when the line ends at 16 characters, and
                                // caught when it has 17 to 23.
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
                                // This always passes true, where the Velmetra handler passes its
                                // PMS_VelmetraDeleteCardInCheckOut setting.
                                CheckOut(bigPMSRawRequest.ID, roomCode, floorCode, idReservation, true);
                                break;

                            case REQUEST_RESERVATION:
                                // A reservation puts its eight-character id first, at 8–15, which
                                // shifts every later field eight places compared with check-in:
                                // room 16–19, floor 20–23, identifier 24–73, description 74–122,
                                // dates 123–132 and 133–142. Nothing is optional, so a line under
                                // 143 characters throws.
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
                                // Delete: id 8–15, room 16–19, floor 20–23. DeleteReservation
                                // takes room, id and floor in that order, which differs from the
                                // field layout.
                                idReservation = bigPMSRawRequest.Request.Substring(8, 8).Trim();
                                roomCode = bigPMSRawRequest.Request.Substring(16, 4).Trim();
                                floorCode = bigPMSRawRequest.Request.Substring(20, 4).Trim();
                                DeleteReservation(bigPMSRawRequest.ID, roomCode, idReservation, floorCode, false);
                                break;

                            case REQUEST_CHANGEROOM:
                                // Change-room: current room 8–11, new floor 12–15, new room 16–19,
                                // dates 20–29 and 30–39, and an optional id at 40–47. No current
                                // floor is read or passed.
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
                                // An unknown kind is logged with the whole trimmed request, and no
                                // action is called for it.
                                bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, $"SolutionGInterface elaborate requests; unknown request kind '{bigPMSRawRequest.Request.Trim()}'");
                                break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failure while decoding or carrying out a request is logged, and the loop
                    // continues with the next fetch.
                    bigLogger.Log((int)BIGLogLevelEnum.LEVEL_9_VERBOSE, GetType().Name, "ElaborateRequests", exc.Message);
                }
                finally
                {
                    // After a request the worker waits 1 s, so requests are carried out at most
                    // about once per second. When nothing is waiting, it waits 10 s before asking
                    // again.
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

/*
 * Copies each new line of the ScambioPMS.txt exchange file into the raw-request table under the
 * SolutionG kind. A worker thread reads those stored requests back, one per pass, and dispatches
 * each by its kind to the check-in, card, check-out, reservation and room-change methods. Start
 * launches the worker and then, depending on the protocol, either hooks the watcher's Created
 * event or starts a polling timer; Stop undoes that hook or timer and aborts the worker. The event
 * handler and the timer callback both lead into FileMaintenance, whose line prefix keeps a line
 * from being stored twice. Stop and the timer callback share the stopped flag under a lock on the
 * timer object.
 */
namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class SolutionGInterface : global::BIG.Calrara.BIGPMSInterface.PMSInterface
    {
        /// <summary>
        /// Returns false only when a step throws. The worker is started before the watcher or timer
        /// is set up, so a later failure leaves it running. A null watcher or timer is skipped and
        /// the log message is written anyway. With a protocol other than File or TableUpdate, only
        /// the worker runs.
        /// </summary>
        public override bool Start()
        {
            bool start = true;

            try
            {
                this.bigLogger.Log(99, "SolutionGInterface: start elaborate requests thread.");
                // The field is assigned before Start because ElaborateRequests tests this same
                // thread's IsAlive as its loop condition as soon as it runs.
                this.elaborateRequestsThread = new global::System.Threading.Thread(this.ElaborateRequests);
                this.elaborateRequestsThread.Start();

                if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File)
                {
                    this.bigLogger.Log(99, "SolutionGInterface: FileSystemWatcher attach CREATED event...");
                    if (this.pathWatcher != null)
                    {
                        // Any file created in the watched directory raises this event;
                        // OnFile_Created ignores every name except the exchange file.
                        this.pathWatcher.Created += this.OnFile_Created;
                    }
                    this.bigLogger.Log(99, "SolutionGInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.TableUpdate)
                {
                    this.bigLogger.Log(99, "SolutionGInterface: start timer for check exchange file...");
                    if (this.timerReloadExchangeFile != null)
                    {
                        // Cleared so that an earlier Stop does not keep the timer callback from
                        // re-arming.
                        this.stopped = false;
                        // The first pass runs about 1 s after Start; each later pass is re-armed
                        // at 5 s by the callback.
                        this.timerReloadExchangeFile.Interval = 1000.0;
                        this.timerReloadExchangeFile.Enabled = true;
                        this.timerReloadExchangeFile.Start();
                    }
                    this.bigLogger.Log(99, "SolutionGInterface: timer for check exchange file started.");
                }
            }
            catch(global::System.Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "Start", exc.Message);
                start = false;
            }

            return start;
        }

        /// <summary>
        /// Detaches the watcher handler or stops the timer for the configured protocol, then aborts
        /// the worker. If any step throws, the remaining steps are skipped and the result is false.
        /// </summary>
        public override bool Stop()
        {
            bool stop = true;

            try
            {
                if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File)
                {
                    this.bigLogger.Log(99, "SolutionGInterface: FileSystemWatcher detach CREATED event...");
                    if (this.pathWatcher != null)
                    {
                        this.pathWatcher.Created -= this.OnFile_Created;
                    }
                    this.bigLogger.Log(99, "SolutionGInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.TableUpdate)
                {
                    this.bigLogger.Log(99, "SolutionGInterface: stop timer for check exchange file...");
                    if (this.timerReloadExchangeFile != null)
                    {
                        // This takes the same lock as the callback's re-arm block. A pass that
                        // re-arms first finishes before stopped is set, so the Enabled = false
                        // below still turns the timer off; a pass that ends later sees stopped and
                        // leaves the timer off.
                        lock (this.timerReloadExchangeFile)
                            this.stopped = true;
                        this.timerReloadExchangeFile.Enabled = false;
                        this.timerReloadExchangeFile.Stop();
                    }
                    this.bigLogger.Log(99, "SolutionGInterface: timer for check exchange file stopped.");
                }

                this.bigLogger.Log(99, "SolutionGInterface: stop elaborate requests thread.");
                if (this.elaborateRequestsThread != null)
                {
                    // Abort raises ThreadAbortException inside ElaborateRequests; its catch logs
                    // the message, and the exception is raised again after the catch, which ends
                    // the loop.
                    this.elaborateRequestsThread.Abort();
                }
            }
            catch (global::System.Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "Stop", exc.Message);
                stop = false;
            }

            return stop;
        }

        /// <summary>
        /// Stop runs first, so the handler and timer are detached and the worker is aborted before
        /// base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            this.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Turning the timer off first keeps a long FileMaintenance, which may loop while the file
        /// is locked, from overlapping with another tick. If FileMaintenance throws, the re-arm
        /// block is never reached and the timer stays off until Start runs again.
        /// </summary>
        private void timerReloadExchangeFile_Elapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            this.timerReloadExchangeFile.Enabled = false;
            this.FileMaintenance();
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (this.timerReloadExchangeFile)
            {
                if (!this.stopped)
                {
                    // The 5 s is counted from the end of a pass, not from its start, because the
                    // timer is only re-armed here.
                    this.timerReloadExchangeFile.Interval = 5 * 1000;
                    this.timerReloadExchangeFile.Enabled = true;
                    this.timerReloadExchangeFile.Start();
                }
            }
        }

        /// <summary>
        /// Reacts only to a file named exactly ScambioPMS.txt, using an ordinal, case-sensitive
        /// comparison; timestamped archive copies are ignored. Exceptions are logged so that none
        /// leaves the watcher's event callback.
        /// </summary>
        private void OnFile_Created(object sender, global::System.IO.FileSystemEventArgs e)
        {
            if (e.Name == "ScambioPMS.txt")
            {
                // A short pause before the first read; a file still held by its writer is handled
                // by FileMaintenance's retry loop.
                global::System.Threading.Thread.Sleep(5);

                try
                {
                    this.FileMaintenance();
                }
                catch (global::System.Exception exc)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "OnFile_Created, FileMantenance unhandled exception", exc.Message);
                }
            }
        }

        /// <summary>
        /// Saves every line not yet marked as a raw request, then rewrites the file with those
        /// lines prefixed. A line is never stored twice.
        /// With the File protocol, or when RenameFile is set, the file is then moved to a
        /// timestamped archive name, e.g. "2024-03-05_14-07-09-31__ScambioPMS.txt".
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool success = false;
            string fileToCheck = global::System.IO.Path.Combine(this.path, "ScambioPMS.txt");
            if (global::System.IO.File.Exists(fileToCheck))
            {
                // Retries every 10 ms until every step succeeds, the file is gone or access is
                // refused. A file that stays locked keeps this thread here. Lines already read are
                // kept across retries, so a line saved before a failure is not saved again.
                string[] lines = null;
                bool updateFile = false;
                while (!success && global::System.IO.File.Exists(fileToCheck))
                {
                    try
                    {
                        if (this.pathWatcher != null)
                        {
                            // Events stay off while the file is read, rewritten and moved, so this
                            // method's own writes raise none. They are switched back on after the
                            // loop, including after the break on access denied.
                            this.pathWatcher.EnableRaisingEvents = false;
                        }

                        if (lines == null)
                        {
                            lines = global::System.IO.File.ReadAllLines(fileToCheck, global::System.Text.Encoding.Default);
                        }
                        for (int i = 0; i <= lines.GetUpperBound(0); i++)
                        {
                            // Only the start of the line is tested. An empty line does not start
                            // with the prefix, so it is stored as an empty request and rewritten
                            // as the prefix, the timestamp and ": ".
                            if (!lines[i].StartsWith("BIGOmniaHandled_"))
                            {
                                // Saves one raw-request row per unmarked line, in file order. If
                                // SaveChanges throws, the catch logs it and the next attempt
                                // reuses the same in-memory array, so the failing line is tried
                                // again.
                                new global::BIG.Database.Classes.BIGPMSRawRequestDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive) { PMSKind = global::BIG.Static.Enum.PMS.SolutionG, Request = lines[i] }.SaveChanges("");
                                updateFile = true;

                                // A line "CHKI    0101..." becomes "BIGOmniaHandled_" +
                                // yyyy-MM-dd_HH-mm-ss-ff + ": CHKI    0101...", where ff is
                                // hundredths of a second.
                                lines[i] = "BIGOmniaHandled_" + global::System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + lines[i];
                            }
                        }

                        if (updateFile)
                        {
                            global::System.IO.File.WriteAllLines(fileToCheck, lines, global::System.Text.Encoding.Default);
                        }

                        // With TableUpdate and RenameFile false, the file stays in place; later
                        // passes skip its marked lines and store only lines added since.
                        if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File || RenameFile)
                        {
                            global::System.IO.File.Move(fileToCheck, global::System.IO.Path.Combine(this.path, global::System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ScambioPMS.txt"));
                        }

                        success = true;
                    }
                    catch (global::System.Exception exc)
                    {
                        this.bigLogger.Log(99, this.GetType().Name, "FileMaintenance - Unable to read file: ", exc.Message);
                        // Access denied is treated as lasting and ends the loop after one more 10
                        // ms sleep in the finally. Any other exception, such as an IOException
                        // from a sharing lock, leads to another attempt.
                        if (exc is global::System.UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (!success)
                        {
                            global::System.Threading.Thread.Sleep(10);
                        }
                    }
                }
                if (this.pathWatcher != null)
                {
                    this.pathWatcher.EnableRaisingEvents = true;
                }
            }
        }

        /// <summary>
        /// The thread tests its own IsAlive, which holds for as long as it runs, and every
        /// exception from a pass is caught and logged, so only Abort from Stop ends the loop. Each
        /// pass takes the first SolutionG raw request to handle, cuts it at fixed column positions
        /// chosen by its kind, and hands the fields and the request ID to the matching handler.
        /// </summary>
        private void ElaborateRequests()
        {
            while (this.elaborateRequestsThread.IsAlive)
            {
                global::BIG.Database.Classes.BIGPMSRawRequestDB unhandled_request = null;
                try
                {
                    unhandled_request = this.bigQuery.GetFirstPMSRawRequestToHandle(global::BIG.Static.Enum.PMS.SolutionG);
                    if (unhandled_request != null)
                    {
                        string roomID = "";
                        string resNo = "";
                        string lastName = "";
                        string firstName = "";
                        string date1 = "";
                        string date2 = "";
                        string cardNumber = "";

                        // The kind sits in the first 8 characters, padded with spaces, so "NC
                        // " trims to "NC". A line shorter than 8 characters makes Substring throw,
                        // and the outer catch logs it.
                        switch (unhandled_request.Request.Substring(0, 8).Trim())
                        {
                            //Check In Request
                            case "CHKI":
                                // CHKI columns: room 8-11, reservation 12-15, last name 16-65,
                                // first name 66-114, arrival 115-124, departure 125-134, optional
                                // card 135-142. A line shorter than 135 characters throws, so no
                                // handler runs. In the dates, each '/' becomes '-'.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                resNo = unhandled_request.Request.Substring(12, 4).Trim();
                                lastName = unhandled_request.Request.Substring(16, 50).Trim();
                                firstName = unhandled_request.Request.Substring(66, 49).Trim();
                                date1 = unhandled_request.Request.Substring(115, 10).Trim().Replace('/', '-');
                                date2 = unhandled_request.Request.Substring(125, 10).Trim().Replace('/', '-');

                                try
                                {
                                    // The card is read only when the line is longer than 135
                                    // characters, and Substring needs 143 characters in full. A
                                    // 140-character line makes Substring(135, 8) throw, so the
                                    // card stays empty.
                                    if (unhandled_request.Request.Length > 135)
                                    {
                                        cardNumber = unhandled_request.Request.Substring(135, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    cardNumber = "";
                                }

                                this.CheckIn(unhandled_request.ID, roomID, resNo, lastName, firstName, date1, date2, cardNumber, this.idDefaultTimeSlot);

                                break;

                            //New Card Request
                            case "NC":
                                // NC columns: room 8-11, card 12-19; the line needs at least 20
                                // characters.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                cardNumber = unhandled_request.Request.Substring(12, 8).Trim();

                                this.AddCardToReservation(unhandled_request.ID, roomID, cardNumber, this.idDefaultTimeSlot);
                                
                                break;

                            //Check Out Request
                            case "CHKO":
                                // CHKO columns: room 8-11, reservation 12-15, optional card 16-23
                                // under the same length rule as CHKI. A line of 17 to 23
                                // characters leaves the card empty.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                resNo = unhandled_request.Request.Substring(12, 4).Trim();

                                try
                                {
                                    if (unhandled_request.Request.Length > 16)
                                    {
                                        cardNumber = unhandled_request.Request.Substring(16, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    cardNumber = "";
                                }

                                // The last argument is always true here, so every SolutionG
                                // check-out passes the delete-card flag set.
                                this.CheckOut(unhandled_request.ID, roomID, resNo, cardNumber, true);

                                break;

                            //Reservation Request
                            case "RES":
                                // RES puts the card first: card 8-15, room 16-19, reservation
                                // 20-23, last name 24-73, first name 74-122, arrival 123-132,
                                // departure 133-142. Nothing is optional, so the line needs 143
                                // characters, and no time slot is passed.
                                cardNumber = unhandled_request.Request.Substring(8, 8).Trim();
                                roomID = unhandled_request.Request.Substring(16, 4).Trim();
                                resNo = unhandled_request.Request.Substring(20, 4).Trim();
                                lastName = unhandled_request.Request.Substring(24, 50).Trim();
                                firstName = unhandled_request.Request.Substring(74, 49).Trim();
                                date1 = unhandled_request.Request.Substring(123, 10).Trim().Replace('/', '-');
                                date2 = unhandled_request.Request.Substring(133, 10).Trim().Replace('/', '-');

                                this.CreateReservation(unhandled_request.ID, roomID, resNo, lastName, firstName, date1, date2, cardNumber);

                                break;

                            //Delete Reservation Request
                            case "DELRES":
                                // DELRES columns: card 8-15, room 16-19, reservation 20-23.
                                // DeleteReservation takes the room before the card, the reverse of
                                // their order in the line.
                                cardNumber = unhandled_request.Request.Substring(8, 8).Trim();
                                roomID = unhandled_request.Request.Substring(16, 4).Trim();
                                resNo = unhandled_request.Request.Substring(20, 4).Trim();
                                
                                this.DeleteReservation(unhandled_request.ID, roomID, cardNumber, resNo);

                                break;

                            //Change Room Request
                            case "CR":
                                // CR columns: current room 8-11, new room 12-15, reservation
                                // 16-19, dates 20-29 and 30-39, optional card 40-47 read as for
                                // CHKI.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                string new_roomID = unhandled_request.Request.Substring(12, 4).Trim();
                                resNo = unhandled_request.Request.Substring(16, 4).Trim();
                                date1 = unhandled_request.Request.Substring(20, 10).Trim().Replace('/', '-');
                                date2 = unhandled_request.Request.Substring(30, 10).Trim().Replace('/', '-');
                                
                                try
                                {
                                    if (unhandled_request.Request.Length > 40)
                                    {
                                        cardNumber = unhandled_request.Request.Substring(40, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    cardNumber = "";
                                }

                                this.ChangeRoom(unhandled_request.ID, roomID, new_roomID, resNo, date1, date2, cardNumber, this.idDefaultTimeSlot);

                                break;

                            default:
                                // Nothing is dispatched for an unknown kind; only the whole
                                // trimmed line is logged.
                                this.bigLogger.Log(99, "SolutionGInterface elaborate requests; unknown request kind '" + unhandled_request.Request.Trim() + "'");
                                break;
                        }
                    }
                }
                catch (global::System.Exception exc)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "ElaborateRequests", exc.Message);
                }
                finally
                {
                    // Waits 1 s after a request was fetched, whether or not its handling
                    // succeeded, and 10 s when none was found or the fetch itself threw.
                    if (unhandled_request != null)
                    {
                        global::System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        global::System.Threading.Thread.Sleep(10000);
                    }
                }
            }
        }
    }
}

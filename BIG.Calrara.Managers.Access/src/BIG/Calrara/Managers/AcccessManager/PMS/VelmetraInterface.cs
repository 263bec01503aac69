/*
 * Stores each new line of the ITC.txt exchange file as a Velmetra raw request and drains those
 * stored requests on a worker thread into check-in, check-out, reservation and room-change calls.
 * Start runs the worker and then either hooks the watcher's Created event under the File protocol,
 * or starts a timer under TableUpdate that polls after 1 s and then every 5 s. Stop undoes
 * whichever was set up and aborts the worker. The event and the timer tick both lead into
 * FileMaintenance. Stop and the tick share the stopped flag under a lock on the timer object, and
 * the check-out card rule is read from the database for each request.
 */
namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    /// <summary>
    /// Bridges an Velmetra ITC.txt exchange file to the door-access system. It keeps the same
    /// save-then-process split and the same fixed-width layouts as the SolutionG interface, minus
    /// the NC kind.
    /// </summary>
    public partial class VelmetraInterface : global::BIG.Calrara.BIGPMSInterface.PMSInterface
    {
        /// <summary>
        /// Returns false only if a step throws, and by then the worker is already running. A
        /// missing watcher or timer object is skipped.
        /// </summary>
        public override bool Start()
        {
            bool start = true;

            try
            {
                this.bigLogger.Log(99, "VelmetraInterface: start elaborate requests thread.");
                // Assigned before Start because the worker's loop tests this thread's IsAlive from
                // its first pass.
                this.elaborateRequestsThread = new global::System.Threading.Thread(this.ElaborateRequests);
                this.elaborateRequestsThread.Start();

                if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File)
                {
                    this.bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher attach CREATED event...");
                    if (this.pathWatcher != null)
                    {
                        this.pathWatcher.Created += this.OnFile_Created;
                    }
                    this.bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.TableUpdate)
                {
                    this.bigLogger.Log(99, "VelmetraInterface: start timer for check file ITC...");
                    if (this.timerReloadFileITC != null)
                    {
                        // Reset so that the tick callback re-arms again after an earlier Stop.
                        this.stopped = false;
                        this.timerReloadFileITC.Interval = 1000.0;
                        this.timerReloadFileITC.Enabled = true;
                        this.timerReloadFileITC.Start();
                    }
                    this.bigLogger.Log(99, "VelmetraInterface: timer for check file ITC started.");
                }
            }
            catch (global::System.Exception exc)
            {
                this.bigLogger.Log(99, this.GetType().Name, "Start", exc.Message);
                start = false;
            }

            return start;
        }

        /// <summary>
        /// Stops the event source first and the worker last. An exception ends the sequence early
        /// and makes the result false.
        /// </summary>
        public override bool Stop()
        {
            bool stop = true;

            try
            {
                if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File)
                {
                    this.bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher detach CREATED event...");
                    if (this.pathWatcher != null)
                    {
                        this.pathWatcher.Created -= this.OnFile_Created;
                    }
                    this.bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.TableUpdate)
                {
                    this.bigLogger.Log(99, "VelmetraInterface: stop timer for check file ITC...");
                    if (this.timerReloadFileITC != null)
                    {
                        // This is the same lock as the re-arm block in the tick. Once stopped is
                        // set, a pass that ends later leaves the timer off, and a pass that
                        // re-armed first is turned off by the two lines below.
                        lock (this.timerReloadFileITC)
                            this.stopped = true;
                        this.timerReloadFileITC.Enabled = false;
                        this.timerReloadFileITC.Stop();
                    }
                    this.bigLogger.Log(99, "VelmetraInterface: timer for check file ITC stopped.");
                }

                this.bigLogger.Log(99, "VelmetraInterface: stop elaborate requests thread.");
                if (this.elaborateRequestsThread != null)
                {
                    // Ends the worker by raising ThreadAbortException inside ElaborateRequests;
                    // this is the only way its loop exits.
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

        public override void Dispose()
        {
            // Stop runs first, so nothing is still hooked or running when base.Dispose runs.
            this.Stop();
            base.Dispose();
        }

        private void timerReloadFileITC_Elapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            // The timer stays off for the whole pass so ticks cannot overlap; if FileMaintenance
            // throws, the re-arm below is skipped and the timer stays off.
            this.timerReloadFileITC.Enabled = false;
            this.FileMaintenance();
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (this.timerReloadFileITC)
            {
                if (!this.stopped)
                {
                    // Each later pass waits 5 s counted from the end of the previous pass.
                    this.timerReloadFileITC.Interval = 5 * 1000;
                    this.timerReloadFileITC.Enabled = true;
                    this.timerReloadFileITC.Start();
                }
            }
        }

        private void OnFile_Created(object sender, global::System.IO.FileSystemEventArgs e)
        {
            // An exact, case-sensitive match, so archive copies with a timestamp prefix and every
            // other file are ignored.
            if (e.Name == "ITC.txt")
            {
                // A brief pause before reading; a file still held by its writer makes the read
                // fail and be retried in FileMaintenance.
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
        /// Stores unmarked lines as Velmetra raw requests, marks them in the file, and archives the
        /// file with the File protocol or RenameFile. An archived name looks like
        /// "2024-03-05_14-07-09-31__ITC.txt".
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool success = false;
            // Only the directory comes from the path field; the exchange file name is fixed.
            string fileToCheck = global::System.IO.Path.Combine(this.path, "ITC.txt");
            if (global::System.IO.File.Exists(fileToCheck))
            {
                // Retries the read every 10 ms with no limit while the file is locked, and stops
                // when the file is gone or refuses access.
                while (!success && global::System.IO.File.Exists(fileToCheck))
                {
                    try
                    {
                        if (this.pathWatcher != null)
                        {
                            // Raising is paused during the read, the rewrite and the move. It is
                            // restored after the loop, whether the loop ended by success, by the
                            // file vanishing or by access denied.
                            this.pathWatcher.EnableRaisingEvents = false;
                        }

                        // Read afresh on each attempt, so a retry after a failed read sees the
                        // file's current contents.
                        string[] lines = global::System.IO.File.ReadAllLines(fileToCheck, global::System.Text.Encoding.Default);
                        // Only read failures are retried. A later failure is logged and ends
                        // the loop.
                        success = true;

                        bool updateFile = false;
                        // The rewrite sits in finally so it also runs when a SaveChanges throws
                        // partway, and lines stored before the failure are marked in the file. For
                        // example, with unmarked lines A, B and C and a failure saving B, the file
                        // ends with A marked and B and C unmarked. The exception then skips the
                        // move, is logged by the outer catch, and B and C are stored on a later
                        // pass.
                        try
                        {
                        for (int i = 0; i <= lines.GetUpperBound(0); i++)
                        {
                            // A line counts as handled only when the prefix is at its very start;
                            // empty lines are stored too.
                            if (!lines[i].StartsWith("BIGOmniaHandled_"))
                            {
                                new global::BIG.Database.Classes.BIGPMSRawRequestDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive) { PMSKind = global::BIG.Static.Enum.PMS.Velmetra, Request = lines[i] }.SaveChanges("");
                                updateFile = true;

                                // The mark is "BIGOmniaHandled_" + the time as
                                // yyyy-MM-dd_HH-mm-ss-ff + ": " + the original line, so the
                                // original text stays readable after the colon.
                                lines[i] = "BIGOmniaHandled_" + global::System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + lines[i];
                            }
                        }
                        }
                        finally
                        {
                            if (updateFile)
                            {
                                global::System.IO.File.WriteAllLines(fileToCheck, lines, global::System.Text.Encoding.Default);
                            }
                        }

                        // Under TableUpdate without RenameFile, the marked file is left in place
                        // for the next tick, which stores only unmarked lines.
                        if (this.protocol == global::BIG.Static.Enum.PMSExchangeProtocol.File || RenameFile)
                        {
                            // The archive name is the time of the move, to the hundredth of a
                            // second, followed by "__ITC.txt".
                            global::System.IO.File.Move(fileToCheck, global::System.IO.Path.Combine(this.path, global::System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ITC.txt"));
                        }
                    }
                    catch (global::System.Exception exc)
                    {
                        this.bigLogger.Log(99, this.GetType().Name, "FileMaintenance - Unable to read file: ", exc.Message);
                        // Access denied while reading ends the loop after one 10 ms sleep and
                        // leaves the file as it was.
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
        /// Worker for Velmetra raw requests. It uses the same positional parsing as SolutionG. A
        /// short line makes Substring throw, and the error is only logged.
        /// </summary>
        private void ElaborateRequests()
        {
            // The thread tests its own IsAlive and every exception is caught, so only Abort from
            // Stop ends the loop; each pass handles at most one stored request.
            while (this.elaborateRequestsThread.IsAlive)
            {
                global::BIG.Database.Classes.BIGPMSRawRequestDB unhandled_request = null;
                try
                {
                    // The request ID goes to every handler call below, together with the fields
                    // cut from the line.
                    unhandled_request = this.bigQuery.GetFirstPMSRawRequestToHandle(global::BIG.Static.Enum.PMS.Velmetra);
                    if (unhandled_request != null)
                    {
                        string roomID = "";
                        string new_roomID;
                        string resNo = "";
                        string lastName = "";
                        string firstName = "";
                        string date1 = "";
                        string date2 = "";
                        string cardNumber = "";

                        // The kind is the first 8 characters trimmed, so a line under 8 characters
                        // throws and is logged. There is no NC case here, so an NC line falls
                        // through to default.
                        switch (unhandled_request.Request.Substring(0, 8).Trim())
                        {
                            //Check In Request
                            case "CHKI":
                                // CHKI columns: room 8-11, reservation 12-15, last name 16-65,
                                // first name 66-114, arrival 115-124, departure 125-134, optional
                                // card from 135; each '/' in the dates becomes '-'.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                resNo = unhandled_request.Request.Substring(12, 4).Trim();
                                lastName = unhandled_request.Request.Substring(16, 50).Trim();
                                firstName = unhandled_request.Request.Substring(66, 49).Trim();
                                date1 = unhandled_request.Request.Substring(115, 10).Trim().Replace('/', '-');
                                date2 = unhandled_request.Request.Substring(125, 10).Trim().Replace('/', '-');

                                try
                                {
                                    // The card is read only when the line is longer than 135
                                    // characters. From 136 to 142 characters Substring throws and
                                    // the card stays empty, while 143 or more characters give the
                                    // full 8.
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

                            //Check Out Request
                            case "CHKO":
                                // CHKO columns: room 8-11, reservation 12-15, optional card 16-23
                                // under the same length rule.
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

                                // Unlike SolutionG, whether the card is deleted at check-out comes
                                // from the PMS_VelmetraDeleteCardInCheckOut setting, read again on
                                // every check-out.
                                bool delete_card_flag = global::BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_VelmetraDeleteCardInCheckOut", "VALUE", true, true);
                                this.CheckOut(unhandled_request.ID, roomID, resNo, cardNumber, delete_card_flag);

                                break;

                            //Reservation Request
                            case "RES":
                                // RES columns: card 8-15, room 16-19, reservation 20-23, names
                                // 24-73 and 74-122, dates 123-132 and 133-142. A line under 143
                                // characters throws, so no reservation is made.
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
                                // DELRES columns: card 8-15, room 16-19, reservation 20-23. They
                                // are passed to DeleteReservation in the order room, card,
                                // reservation.
                                cardNumber = unhandled_request.Request.Substring(8, 8).Trim();
                                roomID = unhandled_request.Request.Substring(16, 4).Trim();
                                resNo = unhandled_request.Request.Substring(20, 4).Trim();
                                
                                this.DeleteReservation(unhandled_request.ID, roomID, cardNumber, resNo);

                                break;

                            //Change Room Request
                            case "CR":
                                // CR columns: old room 8-11, new room 12-15, reservation 16-19,
                                // dates 20-29 and 30-39, optional card 40-47 read with the same
                                // length rule; new_roomID is assigned only in this case.
                                roomID = unhandled_request.Request.Substring(8, 4).Trim();
                                new_roomID = unhandled_request.Request.Substring(12, 4).Trim();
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
                                // Unknown kinds, NC included, are logged with the trimmed line and
                                // go to no handler.
                                this.bigLogger.Log(99, "VelmetraInterface elaborate requests; unknown request kind '" + unhandled_request.Request.Trim() + "'");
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
                    // Pauses 1 s after a fetched request and 10 s when the table returned none or
                    // the fetch threw.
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

/*
 * Feeds room status from the SoftHotel PMS into the building system in two stages. First, lines in
 * a watched import file are copied into the PMS raw request table and marked in the file as
 * handled. This happens when the watcher reports the file created (File protocol) or on a timer
 * pass (MailFile protocol). Second, a separate thread takes unhandled rows one at a time, parses
 * each as room;check-in/out;sold/unsold, writes the two numbers to the room's Light6 and Light7
 * outputs and marks the row handled. Start wires up the trigger and starts the thread, Stop undoes
 * both, and Dispose calls Stop before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using BIG;
using BIG.Static.Enum;
using BIG.Calrara.BIGPMSInterface;
using BIG.Database.Classes;

namespace BIG.Calrara.Managers
{
    public partial class SoftHotelInterface : BIG.Calrara.BIGPMSInterface.PMSInterface
    {
        /// <summary>
        /// Returns false after logging when any step throws; steps that ran before the exception,
        /// such as starting the request thread, are not undone.
        /// </summary>
        public override bool Start()
        {
            bool returnValue = true;

            try
            {
                bigLogger.Log(99, "SoftHotelInterface: start elaborate requests thread.");
                elaborateRequestsThread = new Thread(ElaborateRequests);
                elaborateRequestsThread.Start();

                // Protocols other than File and MailFile only get the request thread, with nothing
                // that reads the import file.
                if (protocol == PMSExchangeProtocol.File)
                {
                    bigLogger.Log(99, "SoftHotelInterface: FileSystemWatcher attach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log(99, "SoftHotelInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.MailFile)
                {
                    bigLogger.Log(99, "SoftHotelInterface: start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Clearing stopped lets the elapsed handler re-arm itself; the first pass
                        // comes after one second, later ones every five seconds.
                        stopped = false;
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log(99, "SoftHotelInterface: timer for check file ITC started.");
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Start", ex.Message);
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Unhooks the trigger before aborting the request thread. Like Start, returns false after
        /// logging if a step throws, leaving the later steps undone.
        /// </summary>
        public override bool Stop()
        {
            bool returnValue = true;

            try
            {
                if (protocol == PMSExchangeProtocol.File)
                {
                    bigLogger.Log(99, "SoftHotelInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // Removing a new delegate for the same method on the same instance
                        // detaches the one added in Start, because delegates with equal target and
                        // method compare equal.
                        pathWatcher.Created -= new FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log(99, "SoftHotelInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.MailFile)
                {
                    bigLogger.Log(99, "SoftHotelInterface: stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Setting stopped under the same lock the elapsed handler takes means a
                        // pass in progress sees it before it decides whether to re-arm.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log(99, "SoftHotelInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log(99, "SoftHotelInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {
                    // The request loop has no exit of its own, so this abort is what ends it.
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Stop", ex.Message);
                returnValue = false;
            }

            return returnValue;
        }

        public override void Dispose()
        {
            // Stop runs before the base cleanup, so the watcher handler, timer and thread are shut
            // down first.
            Stop();

            base.Dispose();
        }

        private void timerReloadFileITC_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabling the timer first keeps passes from overlapping while FileMaintenance runs;
            // the pass re-arms it at the end with a five-second interval.
            timerReloadFileITC.Enabled = false;

            FileMaintenance();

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
        /// Other files created in the watched folder are ignored, and exceptions are logged here
        /// rather than left to escape the watcher callback.
        /// </summary>
        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            if (e.Name == FILENAME)
            {
                // A short pause before reading; the read loop in FileMaintenance still retries
                // while the file cannot be read.
                Thread.Sleep(5);
                try
                {
                    FileMaintenance();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, this.GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies each unmarked line of the import file into the raw request table and rewrites the
        /// file with those lines marked, so a later pass on the same file skips them. With the File
        /// protocol, or when RenameFile is true, the file is then moved aside under a timestamped
        /// __ITC.txt name, which leaves the path free for the next file. Nothing happens when the
        /// file is absent.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool readCompleted = false;
            string filePath = Path.Combine(path, FILENAME);

            // read import file
            if (File.Exists(filePath))
            {
                // A failed read leaves readCompleted false, so the read is retried every 10 ms
                // until it succeeds, the file is gone or access to it is refused. A failure after
                // the read is logged and ends the loop.
                while ((readCompleted == false) && File.Exists(filePath))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Watcher events stay off while the file is read, rewritten and
                            // archived, and are switched back on when the loop ends.
                            pathWatcher.EnableRaisingEvents = false;
                        }

                        string[] lines = File.ReadAllLines(filePath, System.Text.Encoding.Default);
                        readCompleted = true;

                        bool written = false;
                        try
                        {
                        for (int i = 0; i <= lines.GetUpperBound(0); i++)
                        {
                            // handle all raw lines
                            if (!lines[i].StartsWith(OMNIA_HANDLED))
                            {
                                // store in OMNIA DB
                                new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { PMSKind = PMS.SoftHotel, Request = lines[i] }.SaveChanges();

                                written = true;

                                // mark as handled
                                lines[i] = OMNIA_HANDLED + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + lines[i];
                            }
                        }
                        }
                        finally
                        {
                            // remark all handled lines, also when a save throws
                            if (written == true)
                            {
                                // Rewrites only when at least one line was saved, so a file with
                                // nothing new is not rewritten.
                                File.WriteAllLines(filePath, lines, System.Text.Encoding.Default);
                            }
                        }

                        // monitor file could be new generation from PMS
                        if ((protocol == PMSExchangeProtocol.File) | (RenameFile == true))
                        {
                            // In MailFile mode without RenameFile the file stays in place with its
                            // marked lines, and those marks are what stop the lines being saved
                            // twice.
                            File.Move(
                                filePath,
                                Path.Combine(path, String.Concat(DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff"), "__ITC.txt"))
                                );
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(99, this.GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        // Access refused ends the retries at once; other failures before the read
                        // completes are retried.
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (readCompleted == false)
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                // Turned back on however the loop ended, whether by success, error or break, but
                // only when the file existed at the start.
                if (pathWatcher != null)
                {
                    pathWatcher.EnableRaisingEvents = true;
                }
            }
        }

        /// <summary>
        /// Runs on its own thread for the life of the interface, taking one unhandled SoftHotel row
        /// per turn. The two address lists are reused between turns and filled by the lookup
        /// through ref.
        /// </summary>
        private void ElaborateRequests()
        {
            List<BIGAddressDB> checkInOutAddresses = null;
            List<BIGAddressDB> soldNotSoldAddresses = null;

            // Checked from the thread itself, this stays true while the loop runs; the loop ends
            // when Stop aborts the thread.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB bigRawRequest = null;

                try
                {
                    bigRawRequest = bigQuery.GetFirstPMSRawRequestToHandle(PMS.SoftHotel);
                    if (bigRawRequest != null)
                    {
                        string camera = "";
                        CheckInOut checkInOut = CheckInOut.CheckIn;
                        SoldNotSold soldNotSold = SoldNotSold.Sold;

                        // Example: 101;1;0 gives room 101, check-in/out value 1 and sold value 0.
                        // Fields after the third are ignored, and fewer than three fields are
                        // logged as an unknown request.
                        string[] values = bigRawRequest.Request.Split(new char[] { ';' });
                        if (values.Length >= 3)
                        {
                            try
                            {
                                camera = values[0];
                                // Non-numeric fields throw here, which is logged below, and the
                                // row is marked handled. The enum casts do not check the
                                // range.
                                checkInOut = (CheckInOut)Convert.ToInt32(values[1]);
                                soldNotSold = (SoldNotSold)Convert.ToInt32(values[2]);

                                long handle;
                                if (bigQuery.GetAddressesByEnvironmentNRoomAndFunctionProperty(camera, "Light6", ref checkInOutAddresses))
                                {
                                    // Only the first address found for the room is written, and
                                    // the enum is turned back into the same number it was read
                                    // from.
                                    bigSrv3.Write(checkInOutAddresses[0].InstanceGUID, checkInOutAddresses[0].Address, ((int)checkInOut).ToString(), 0, out handle);
                                }
                                else
                                {
                                    bigLogger.Log(10, "SoftHotelInterface elaborate requests; Unable to find  'Light6' address for room '" + camera + "'");
                                }
                                // The Light7 lookup and write run even when no Light6 address was
                                // found for the room.
                                if (bigQuery.GetAddressesByEnvironmentNRoomAndFunctionProperty(camera, "Light7", ref soldNotSoldAddresses))
                                {
                                    bigSrv3.Write(soldNotSoldAddresses[0].InstanceGUID, soldNotSoldAddresses[0].Address, ((int)soldNotSold).ToString(), 0, out handle);
                                }
                                else
                                {
                                    bigLogger.Log(10, "SoftHotelInterface elaborate requests; Unable to find  'Light7' address for room '" + camera + "'");
                                }
                            }
                            catch (Exception)
                            {
                                bigLogger.Log(99, "SoftHotelInterface elaborate requests; unknown request kind '" + bigRawRequest.Request.Trim() + "': request must be [Numerocamera];[checkin/checkout];[venduta/non venduta]");
                            }
                        }
                        else
                        {
                            bigLogger.Log(99, "SoftHotelInterface elaborate requests; unknown request kind '" + bigRawRequest.Request.Trim() + "': request must be [Numerocamera];[checkin/checkout];[venduta/non venduta]");
                        }

                        // The row is marked handled even when it fails to parse or to write, or
                        // one or both room outputs were not found.
                        bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='' WHERE ID=" + bigRawRequest.ID.ToString() + ";");
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, this.GetType().Name, "ElaborateRequests", ex.Message);
                }
                finally
                {
                    // After a fetched row the next fetch comes in one second, even if handling it
                    // threw; with no row, or when the fetch itself failed, the thread waits five
                    // seconds.
                    if (bigRawRequest != null)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        Thread.Sleep(5000);
                    }
                }
            }
        }
    }
}

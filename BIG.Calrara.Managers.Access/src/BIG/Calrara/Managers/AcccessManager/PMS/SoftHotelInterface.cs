/*
 * Turns lines of an ITC.txt file in a configured folder into light commands for hotel rooms.
 * Depending on the protocol, the file is picked up either by a FileSystemWatcher created event or
 * by a timer that checks it every five seconds. In both cases FileMaintenance saves each new line
 * as a raw request in the database and marks the line in the file. A separate worker thread takes
 * the first unhandled raw request, splits it into room, check-in state and sold state, writes
 * those codes to the room's Light6 and Light7 addresses through bigSrv3, and marks the request
 * handled. The database table sits between reading the file and writing to the devices.
 */
using System;
using System.Text;
using System.Threading;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class SoftHotelInterface : BIGPMSInterface.PMSInterface
    {
        /// <summary>
        /// The worker starts first, so requests saved by the first file pass are picked up. A
        /// protocol other than FileSystem or Polling starts only the worker.
        /// </summary>
        public override bool Start()
        {
            bool retVal = true;

            try
            {
                bigLogger.Log(99, nameof(SoftHotelInterface) + ": start elaborate requests thread.");

                elaborateRequestsThread = new Thread(ElaborateRequests);
                elaborateRequestsThread.Start();

                if (protocol == PMSExchangeProtocol.FileSystem)
                {
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": FileSystemWatcher attach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += OnFile_Created;
                    }
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.Polling)
                {
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // stopped is cleared before the timer is armed so the elapsed handler will
                        // re-arm it. The first check runs after one second, and later ones every
                        // five.
                        stopped = false;
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": timer for check file ITC started.");
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "Start", exc.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Detaches the file trigger before aborting the worker, so no new raw requests are saved
        /// while the worker is shutting down.
        /// </summary>
        public override bool Stop()
        {
            bool retVal = true;

            try
            {
                if (protocol == PMSExchangeProtocol.FileSystem)
                {
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created -= OnFile_Created;
                    }
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.Polling)
                {
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Setting stopped under the same lock the elapsed handler takes before
                        // re-arming means a pass still running when Stop is called will not start
                        // the timer again.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log(99, nameof(SoftHotelInterface) + ": timer for check file ITC stopped.");
                }

                bigLogger.Log(99, nameof(SoftHotelInterface) + ": stop elaborate requests thread.");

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

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// The timer is disabled while the file is processed, so two passes never overlap, however
        /// long FileMaintenance takes.
        /// </summary>
        private void timerReloadFileITC_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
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
        /// Files with any other name in the folder are ignored. The short sleep gives the writer a
        /// head start, and a file that is still locked is retried inside FileMaintenance.
        /// </summary>
        private void OnFile_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            if (e.Name == "ITC.txt")
            {
                Thread.Sleep(5);
                try
                {
                    // The exception is caught here so a failure never leaves the watcher's event
                    // handler.
                    FileMaintenance();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>
        /// Each line without the handled prefix is saved as a raw request and then marked, so
        /// rereading the file never queues it twice. The read is retried every 10 ms with no limit,
        /// so a file that stays locked blocks the caller. A file that is gone or refuses access ends
        /// the retries.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool resUnlock = false;
            string pathFile = System.IO.Path.Combine(path, "ITC.txt");

            if (System.IO.File.Exists(pathFile))
            {
                while ((resUnlock == false) && System.IO.File.Exists(pathFile))
                {
                    try
                    {
                        // Events are paused while the method rewrites and renames the file, so its
                        // own changes do not raise another event. They are switched back on after
                        // the loop, whatever the outcome.
                        if (pathWatcher != null)
                        {
                            pathWatcher.EnableRaisingEvents = false;
                        }

                        // Encoding.Default is used for both the read and the write-back, so the
                        // lines are written in the same encoding they were read in.
                        string[] contentFile = System.IO.File.ReadAllLines(pathFile, Encoding.Default);

                        // This is set as soon as the read succeeds. A later failure, in a database
                        // save or in the rename, is logged but does not cause another read.
                        resUnlock = true;
                        var bMod = false;
                        try
                        {
                        for (int i = 0; i <= contentFile.GetUpperBound(0); i++)
                        {
                            if (contentFile[i].StartsWith("BIGOmniaHandled_") == false)
                            {
                                new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                                {
                                    PMSKind = Static.Enum.PMS.SoftHotel,
                                    Request = contentFile[i]
                                }.SaveChanges("");

                                bMod = true;

                                contentFile[i] = "BIGOmniaHandled_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + contentFile[i];
                            }
                        }
                        }
                        finally
                        {
                            // The file is written back even when a later save throws, so the lines
                            // already saved stay marked and are not queued a second time.
                            if (bMod)
                            {
                                System.IO.File.WriteAllLines(pathFile, contentFile, Encoding.Default);
                            }
                        }

                        // In FileSystem mode the file is renamed with a timestamp prefix, so the
                        // next ITC.txt arrives as a fresh file. In Polling mode it stays in place
                        // and only unmarked lines count as new. No call here passes RenameFile.
                        if ((protocol == PMSExchangeProtocol.FileSystem) || RenameFile)
                        {
                            // rinomino il file per eliminare eventi di modifica/cancellazione
                            System.IO.File.Move(pathFile, System.IO.Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ITC.txt"));
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(99, GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        // An access denial ends the retries. Other errors, such as the file being
                        // in use, loop again after the short sleep.
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        // The loop sleeps only while the read has not yet succeeded.
                        if (resUnlock == false)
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
        /// Handles at most one raw request per iteration, then sleeps one second after a request or
        /// five seconds when none was found.
        /// </summary>
        private void ElaborateRequests()
        {
            System.Collections.Generic.List<BIGAddressDB> adds = null, addsv = null;

            // Loop infinito
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB rr = null;

                try
                {
                    rr = bigQuery.GetFirstPMSRawRequestToHandle(Static.Enum.PMS.SoftHotel);
                    if (rr != null)
                    {
                        string roomNumber = "";
                        SoftHotelCheckInOut checkInOut = SoftHotelCheckInOut.CheckIn;
                        SoftHotelSoldNotSold soldNotSold = SoftHotelSoldNotSold.Sold;

                        // For example, 101;1;0 gives room 101, check-in code 1 and sold code 0.
                        // Fields after the third are ignored, and fewer than three are logged.
                        string[] request = rr.Request.Split(';');
                        if (request.Length >= 3)
                        {
                            try
                            {
                                roomNumber = request[0];
                                // Non-numeric text throws and is caught below. Any integer is cast
                                // to the enum without checking that the value is defined.
                                checkInOut = (SoftHotelCheckInOut)Convert.ToInt32(request[1]);
                                soldNotSold = (SoftHotelSoldNotSold)Convert.ToInt32(request[2]);

                                long idAdd;

                                // Light6: Check-In/Check-Out
                                if (bigQuery.GetAddressesByEnvironmentNRoomAndFunctionProperty(roomNumber, "Light6", out adds))
                                {
                                    // Only the first address found for the room is written, with
                                    // the numeric code sent as text.
                                    bigSrv3.Write(adds[0].InstanceGUID, adds[0].Address, ((int)checkInOut).ToString(), 0, out idAdd);
                                }
                                else
                                {
                                    bigLogger.Log(10, nameof(SoftHotelInterface) + " elaborate requests; Unable to find  'Light6' address for room '" + roomNumber + "'");
                                }

                                // Light7: Change Color White/Red
                                if (bigQuery.GetAddressesByEnvironmentNRoomAndFunctionProperty(roomNumber, "Light7", out addsv))
                                {
                                    bigSrv3.Write(addsv[0].InstanceGUID, addsv[0].Address, ((int)soldNotSold).ToString(), 0, out idAdd);
                                }
                                else
                                {
                                    bigLogger.Log(10, nameof(SoftHotelInterface) + " elaborate requests; Unable to find  'Light7' address for room '" + roomNumber + "'");
                                }
                            }
                            catch (Exception)
                            {
                                // This catch also receives failures from the two Write calls,
                                // which are logged with the same format message as a parse error.
                                bigLogger.Log(99, nameof(SoftHotelInterface) + " elaborate requests; unknown request kind '" + rr.Request.Trim() + "': request must be [Numerocamera];[checkin/checkout];[venduta/non venduta]");
                            }
                        }
                        else
                        {
                            bigLogger.Log(99, nameof(SoftHotelInterface) + " elaborate requests; unknown request kind '" + rr.Request.Trim() + "': request must be [Numerocamera];[checkin/checkout];[venduta/non venduta]");
                        }

                        // Every request is marked handled, also one that fails to parse or to
                        // write. A missing light address is logged but still counts as handled.
                        bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='' WHERE ID=" + rr.ID.ToString() + ";");
                    }
                }
                catch (Exception exc)
                {
                    // Failures in fetching or in the update are logged, and the loop carries on
                    // after its sleep.
                    bigLogger.Log(99, GetType().Name, "ElaborateRequests", exc.Message);
                }
                finally
                {
                    if (rr != null)
                    {
                        // Se c'è stato qualche comando, aspetto meno per far fare la rampa di accensione ai LED
                        Thread.Sleep(1 * 1000);
                    }
                    else
                    {
                        // Se non c'è stato niente aspetto un po' di più
                        Thread.Sleep(5 * 1000);
                    }
                }
            }
        }
    }
}

/*
 * Connects the access-control database to a property system that delivers fixed-width text
 * requests, and optionally turns printer usage reports into records. In the file path, request
 * lines are read from an ITC.txt file. This happens on a file-created event under the FileSystem
 * protocol, or on a timer under the Tcp protocol. FileMaintenance stores each line as a raw
 * request row and marks it in the file. A worker thread in ElaborateRequests then takes those rows
 * one at a time and runs check-in, room-change and checkout-with-deletion actions. When
 * XeroxIntegration is on, a second thread downloads report attachments by mail, and each report
 * file that appears is summed per user email and saved as communication records. Start wires up
 * threads, watchers and timer, Stop and Dispose undo them, and a stopped flag guarded by a lock
 * keeps the timer from restarting after Stop.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    /// <summary>
    ///     JALVIREN Database interface to ISO service.
    /// </summary>
    public partial class ISOInterface : PMSInterface
    {
        /// <summary>
        ///     Set email parameters.
        /// </summary>
        public void LoadEMailParameters()
        {
            // Each of the five settings is read from the SETTINGS table by matching NAME and
            // taking VALUE, with an empty string (or 0 for the port) as the default argument.
            // Start checks emailServerXerox before starting the mail thread, so loading these
            // before Start decides whether that thread runs.
            emailServerXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME",
                XEROX_EMAIL_SERVER, "VALUE", "", true);

            // Read through the integer variant of the parameter call, with 0 as the default value
            // argument.
            emailServerPortXerox = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME",
                            XEROX_EMAIL_SERVER_PORT,
                            "VALUE", 0, true);

            emailSMTPUserXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME",
                            XEROX_EMAIL_SERVER_USER, "VALUE",
                            "", true);

            // The password is kept in a field that DownloadXeroxMail passes to the mail helper
            // together with the server, user and sender.
            emailSMTPPasswordXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME",
                            XEROX_EMAIL_SERVER_PASSWORD,
                            "VALUE", "", true);

            emailSenderMailXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME",
                            XEROX_EMAIL_SERVER_SENDERMAIL,
                            "VALUE", "", true);

            // The password is shown as "***" when set and as nothing otherwise, so the log reveals
            // whether one exists but not its value.
            bigLogger.Log(99, "Loaded mail parameters: emailServerXerox:" + emailServerXerox + ", emailServerPortXerox:" + emailServerPortXerox + ", emailSMTPUserXerox:" + emailSMTPUserXerox + ", emailSMTPPasswordXerox:" + (string.IsNullOrEmpty(emailSMTPPasswordXerox) ? "" : "***") + ",emailSenderMailXerox:" + emailSenderMailXerox);

        }


        /// <summary>
        ///     Method for start interface.
        /// </summary>
        /// <returns>True if the method execution succeed, false otherwise.</returns>
        public override bool Start()
        {
            // Start returns true unless a step throws. The exception is then logged and false
            // returned, and steps already done before the throw are not undone here.
            var returnedValue = true;

            try
            {
                bigLogger.Log(99, "ISOInterface: start elaborate requests thread.");

                // The request worker starts first and for every protocol. It polls the database,
                // so it does not depend on the file or timer wiring below.
                elaborateRequestsThread = new Thread(ElaborateRequests);
                elaborateRequestsThread.Start();
                // Under the FileSystem protocol every new file in the watched folder raises
                // OnFile_Created, which filters for ITC.txt itself.
                if (protocol == Static.Enum.PMSExchangeProtocol.FileSystem)
                {
                    bigLogger.Log(99, "ISOInterface: FileSystemWatcher attach CREATED event...");

                    // A null watcher is skipped without a log entry, and this protocol then has no
                    // file trigger.
                    if (pathWatcher != null)
                        pathWatcher.Created += OnFile_Created;

                    bigLogger.Log(99, "ISOInterface: FileSystemWatcher CREATED event attached.");
                }

                else if (protocol == Static.Enum.PMSExchangeProtocol.Tcp)
                {
                    bigLogger.Log(99, "ISOInterface: start timer for check file ITC...");

                    if (timerReloadFileITC != null)
                    {
                        // stopped is cleared before the timer is armed, so the restart check in
                        // timerReloadFileITC_Elapsed sees a running interface.
                        stopped = false;
                        // The first tick comes after one second. timerReloadFileITC_Elapsed then
                        // re-arms it at five seconds for every later tick.
                        timerReloadFileITC.Interval = 1000; //set one second for refresh
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }

                    bigLogger.Log(99, "ISOInterface: timer for check file ITC started.");
                }

                // The report handler is hooked whenever XeroxIntegration is on, even with no mail
                // server set. Report files created in that watcher's folder are therefore
                // processed however they get there.
                if (XeroxIntegration)
                {
                    pathXeroxFileWatcher.Created += PathXeroxFileWatcher_Created;
                    // With an empty server setting the download thread is not created here. Stop
                    // only aborts it when the field is set.
                    if (emailServerXerox != "")
                    {
                        elaborateMailXerox = new Thread(DownloadXeroxMail);
                        elaborateMailXerox.Start();
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "Start", exc.Message);
                returnedValue = false;
            }

            return returnedValue;
        }

        /// <summary>
        /// Occurs when the xerox report file changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PathXeroxFileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // Parses a semicolon-separated report whose header row gives the column positions.
            // Each later row that has a user email, a SCAN, PRINT or COPY job and a time newer
            // than xeroxLastDateConsidered is added to a per-email total. Four communication
            // records are then saved per email, the new high-water time is stored in SETTINGS and
            // the file is moved. Both catch blocks only log, so a bad report never raises an
            // exception on the watcher's thread.
            try
            {
                bigLogger.Log(1, $"PathXeroxFileWatcher_Created, created file {e.FullPath}");
                try
                {
                    // The watcher fires as soon as the file is created, often while its writer
                    // still holds it. Reading is therefore retried every 10 ms for as long as it
                    // throws IOException and the file exists. If the file disappears the filter
                    // fails, and the exception reaches the inner catch.
                    string[] allFile = null;
                    while (allFile == null)
                    {
                        try
                        {
                            allFile = System.IO.File.ReadAllLines(e.FullPath);
                        }
                        catch (IOException) when (File.Exists(e.FullPath))
                        {
                            Thread.Sleep(10);
                        }
                    }
                    // Columns are matched without regard to case, because both the header and each
                    // search text are upper-cased before IndexOf. An absent column gives -1, and a
                    // row that indexes it throws. That ends the whole report in the inner catch
                    // without saving records or moving the file.
                    var listHeader = allFile[0].ToUpper().Split(';').ToList();
                    idXeroxJobType = listHeader.IndexOf("job-type".ToUpper());
                    idXeroxMail = listHeader.IndexOf("User Email".ToUpper());
                    idXeroxPrintColorPages = listHeader.IndexOf("Color Pages Printed".ToUpper());
                    idXeroxPrintBlackWhitePages = listHeader.IndexOf("Black And White Pages Printed".ToUpper());
                    idXeroxScan = listHeader.IndexOf("total-scan-pages-delivered".ToUpper());
                    idXeroxCopy = listHeader.IndexOf("total-scan-pages-delivered".ToUpper());
                    // LastIndexOf takes the rightmost header of that name, so if the report
                    // repeats the column, the last copy supplies the completion time.
                    idXeroxCompletedTime = listHeader.LastIndexOf("printer-completion-time".ToUpper());
                    dictXeroxInfo.Clear();
                    // Row 0 is the header, so data starts at index 1. A file with only a header
                    // saves no records but still writes the date setting and is moved. An empty
                    // file throws at allFile[0], is logged and stays in place.
                    for (int i = 1; i < allFile.Length; i++)
                    {
                        string row = allFile[i];
                        // Quoted fields may contain semicolons, so each quoted run has its
                        // semicolons removed in place to keep the Split aligned with the header.
                        // Example: a;"x;y";b becomes a;"xy";b and splits into three fields. The
                        // quotes stay in the values.
                        MatchCollection matches = Regex.Matches(row, @"\""[^\""]*\""");
                        if (matches.Count > 0)
                            for (int j = 0; j < matches.Count; j++)
                            {
                                row = row.Replace(matches[j].Value, matches[j].Value.Replace(";", ""));
                            }

                        var spliRow = row.Split(';');
                        var mail = spliRow[idXeroxMail];
                        var jobtype = spliRow[idXeroxJobType].ToUpper();

                        // Rows with an empty email, and rows with any job type other than SCAN,
                        // PRINT or COPY, are skipped without a log entry.
                        if (mail != "")
                        {
                            if (jobtype == "SCAN" || jobtype == "PRINT" || jobtype == "COPY")
                            {
                                // If the time cell is too short or not numeric, the parse throws
                                // and the row keeps the current time. It then normally passes the
                                // check below and is counted as new.
                                DateTime completedTime = DateTime.Now;
                                try
                                {

                                    // The first twelve characters are read as year (4), month,
                                    // day, hour and minute (2 each), and seconds are set to 0.
                                    // This is the same minute precision that
                                    // PMS_XeroxLastReportDate is written with.
                                    completedTime = new DateTime(Convert.ToInt32(spliRow[idXeroxCompletedTime].Substring(0, 4)),
                                       Convert.ToInt32(spliRow[idXeroxCompletedTime].Substring(4, 2)),
                                       Convert.ToInt32(spliRow[idXeroxCompletedTime].Substring(6, 2)),
                                       Convert.ToInt32(spliRow[idXeroxCompletedTime].Substring(8, 2)),
                                       Convert.ToInt32(spliRow[idXeroxCompletedTime].Substring(10, 2)), 0);

                                }
                                catch (Exception)
                                {
                                }
                                // Only rows strictly later than xeroxLastDateConsidered are
                                // counted. A row with exactly that time is logged as already
                                // considered.
                                if (xeroxLastDateConsidered < completedTime)
                                {
                                    if (dictXeroxInfo.ContainsKey(mail))
                                    {
                                        // COPY adds both the colour and the black-and-white cells
                                        // into CopyPages, PRINT keeps them apart, and SCAN reads
                                        // the scan cell. A blank cell counts as 0, but any other
                                        // non-numeric text makes Convert.ToInt32 throw. Example:
                                        // colour "3" and black-and-white "" on a COPY row add 3 +
                                        // 0 to CopyPages.
                                        if (jobtype == "COPY")
                                        {
                                            dictXeroxInfo[mail].CopyPages += Convert.ToInt32(spliRow[idXeroxPrintColorPages] == "" ? "0" : spliRow[idXeroxPrintColorPages]);
                                            dictXeroxInfo[mail].CopyPages += Convert.ToInt32(spliRow[idXeroxPrintBlackWhitePages] == "" ? "0" : spliRow[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (jobtype == "PRINT")
                                        {
                                            dictXeroxInfo[mail].PrintColorPages += Convert.ToInt32(spliRow[idXeroxPrintColorPages] == "" ? "0" : spliRow[idXeroxPrintColorPages]);
                                            dictXeroxInfo[mail].PrintBlackWhitePages += Convert.ToInt32(spliRow[idXeroxPrintBlackWhitePages] == "" ? "0" : spliRow[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (jobtype == "SCAN")
                                        {
                                            dictXeroxInfo[mail].ScanPages += Convert.ToInt32(spliRow[idXeroxScan] == "" ? "0" : spliRow[idXeroxScan]);
                                        }
                                        // The span for an email widens with each counted row, so
                                        // FirstOperationDate and LastOperationDate end as the
                                        // earliest and latest counted times for that address.
                                        if (completedTime > dictXeroxInfo[mail].LastOperationDate)
                                        {
                                            dictXeroxInfo[mail].LastOperationDate = completedTime;
                                        }
                                        if (completedTime < dictXeroxInfo[mail].FirstOperationDate)
                                        {
                                            dictXeroxInfo[mail].FirstOperationDate = completedTime;
                                        }

                                    }
                                    else
                                    {
                                        // The first counted row for an email starts an entry whose
                                        // span is just that row's time. Page counts follow the
                                        // same rules as for existing entries.
                                        XeroxInfo info = new XeroxInfo();
                                        if (jobtype == "COPY")
                                        {
                                            info.CopyPages += Convert.ToInt32(spliRow[idXeroxPrintColorPages] == "" ? "0" : spliRow[idXeroxPrintColorPages]);
                                            info.CopyPages += Convert.ToInt32(spliRow[idXeroxPrintBlackWhitePages] == "" ? "0" : spliRow[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (jobtype == "PRINT")
                                        {
                                            info.PrintColorPages += Convert.ToInt32(spliRow[idXeroxPrintColorPages] == "" ? "0" : spliRow[idXeroxPrintColorPages]);
                                            info.PrintBlackWhitePages += Convert.ToInt32(spliRow[idXeroxPrintBlackWhitePages] == "" ? "0" : spliRow[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (jobtype == "SCAN")
                                        {
                                            info.ScanPages += Convert.ToInt32(spliRow[idXeroxScan] == "" ? "0" : spliRow[idXeroxScan]);
                                        }
                                        info.LastOperationDate = completedTime;
                                        info.FirstOperationDate = completedTime;
                                        dictXeroxInfo.Add(mail, info);
                                    }

                                }
                                else
                                {
                                    bigLogger.Log(99, "PathXeroxFileWatcher_Created: row " + i + " already considered (" + allFile[i] + ")");
                                }
                            }
                        }
                    }
                    // dictXeroxInfo is cleared before the rows are read, so every report writes
                    // records built from its own totals only.
                    foreach (var email in dictXeroxInfo.Keys)
                    {
                        // Four records are saved for every email in the dictionary even when a
                        // count is 0. All four carry the same first-to-last span and a Success
                        // result, and Text1 holds the count as text.
                        new BIGCommunicationsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                        {
                            Kind = Static.Enum.Communications_Kind.XeroxColorPrint,
                            InOut = Static.Enum.Communications_InOut.Print,
                            MailSender = email,
                            Text1 = dictXeroxInfo[email].PrintColorPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[email].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[email].LastOperationDate,
                            Result = Static.Enum.Communications_Result.Success
                        }.SaveChanges("XeroxInterface");
                        new BIGCommunicationsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                        {
                            Kind = Static.Enum.Communications_Kind.XeroxBlackAndWhitePrint,
                            InOut = Static.Enum.Communications_InOut.Print,
                            MailSender = email,
                            Text1 = dictXeroxInfo[email].PrintBlackWhitePages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[email].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[email].LastOperationDate,
                            Result = Static.Enum.Communications_Result.Success
                        }.SaveChanges("XeroxInterface");
                        //insert scan document
                        new BIGCommunicationsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                        {
                            // The scan record uses InOut Send, while both print records use Print.
                            Kind = Static.Enum.Communications_Kind.XeroxScanDocument,
                            InOut = Static.Enum.Communications_InOut.Send,
                            MailSender = email,
                            Text1 = dictXeroxInfo[email].ScanPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[email].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[email].LastOperationDate,
                            Result = Static.Enum.Communications_Result.Success
                        }.SaveChanges("XeroxInterface");

                        //insert e-mails send by report
                        new BIGCommunicationsDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                        {
                            Kind = Static.Enum.Communications_Kind.XeroxeMailSend,
                            InOut = Static.Enum.Communications_InOut.Print,
                            MailSender = email,
                            Text1 = dictXeroxInfo[email].ScanPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[email].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[email].LastOperationDate,
                            Result = Static.Enum.Communications_Result.Success
                        }.SaveChanges("XeroxInterface");
                        // The high-water time advances to the latest counted time across all
                        // emails, so the next report only counts rows after it.
                        if (dictXeroxInfo[email].LastOperationDate > xeroxLastDateConsidered)
                        {
                            xeroxLastDateConsidered = dictXeroxInfo[email].LastOperationDate;
                        }
                    }
                    // The time is stored as zero-padded year, month, day, hour and minute followed
                    // by "00". Example: hour 9 and minute 5 become "0905" in the middle of the
                    // value. This write happens even when no row was counted.
                    DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_XeroxLastReportDate",
                                                            "VALUE", xeroxLastDateConsidered.Year.ToString("D4") + xeroxLastDateConsidered.Month.ToString("D2") + xeroxLastDateConsidered.Day.ToString("D2") + xeroxLastDateConsidered.Hour.ToString("D2") + xeroxLastDateConsidered.Minute.ToString("D2") + "00");

                    // The report is moved to pathXeroxReportEvaluated under its base name,
                    // followed by the current year, month, day, hour, minute and second joined
                    // without padding, and a .csv extension. The move runs last, so a failure
                    // anywhere above leaves the file where it was.
                    File.Move(e.FullPath, pathXeroxReportEvaluated + @"\" + Path.GetFileNameWithoutExtension(e.Name) + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + ".csv");
                }
                catch (Exception exc)
                {
                    bigLogger.Log(99, GetType().Name, "PathXeroxFileWatcher_Created: error reading file " + e.FullPath, exc.Message);
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "PathXeroxFileWatcher_Created", exc.Message);
            }
        }

        /// <summary>
        ///     Method for stop interface.
        /// </summary>
        /// <returns>True if the method execution succeed, false otherwise.</returns>
        public override bool Stop()
        {
            // Stop mirrors Start. It detaches the file trigger or halts the timer according to
            // protocol, then ends both worker threads and unhooks the report watcher. Any
            // exception is logged, returns false and skips the steps after it.
            var returnedValue = true;

            try
            {
                if (protocol == Static.Enum.PMSExchangeProtocol.FileSystem)
                {
                    bigLogger.Log(99, "ISOInterface: FileSystemWatcher detach CREATED event...");

                    if (pathWatcher != null)
                        pathWatcher.Created -= OnFile_Created;

                    bigLogger.Log(99, "ISOInterface: FileSystemWatcher CREATED event detached.");
                }

                else if (protocol == Static.Enum.PMSExchangeProtocol.Tcp)
                {
                    bigLogger.Log(99, "ISOInterface: stop timer for check file ITC...");

                    if (timerReloadFileITC != null)
                    {
                        // stopped is set under the same lock that the Elapsed handler holds while
                        // it decides whether to re-arm. A tick already running therefore cannot
                        // restart the timer after this point.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }

                    bigLogger.Log(99, "ISOInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log(99, "ISOInterface: stop elaborate requests thread.");

                // Both workers loop on their own IsAlive and end only through Abort here. Abort
                // raises ThreadAbortException inside them, so a request or mail pass may be cut
                // off partway through.
                if (elaborateRequestsThread != null)
                    elaborateRequestsThread.Abort();

                if (elaborateMailXerox != null)
                    elaborateMailXerox.Abort();

                // The report handler is removed whether or not XeroxIntegration was on. Removing a
                // delegate that was never added leaves the event unchanged.
                if (pathXeroxFileWatcher != null)
                    pathXeroxFileWatcher.Created -= PathXeroxFileWatcher_Created;
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "Stop", exc.Message);
                returnedValue = false;
            }

            return returnedValue;
        }

        /// <summary>
        ///     Dispose
        /// </summary>
        public override void Dispose()
        {
            // Stop's result is ignored, so base.Dispose runs even when stopping failed partway.
            Stop();
            base.Dispose();
        }

        #region Private methods

        private void timerReloadFileITC_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is disabled for the length of FileMaintenance, so a slow pass cannot
            // overlap the next tick.
            timerReloadFileITC.Enabled = false;
            FileMaintenance();
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadFileITC)
            {
                if (!stopped)
                {
                    // After the one-second first tick set by Start, later ticks are five seconds
                    // apart.
                    timerReloadFileITC.Interval = 5000; // Riporto a 5 secondi
                    timerReloadFileITC.Enabled = true;
                    timerReloadFileITC.Start();
                }
            }
        }
        /// <summary>
        ///     Invoked when the path watcher notify about an event.
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">FileSystemEventArgs parameters.</param>
        private void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Only a file named exactly ITC.txt triggers a pass. The == comparison is ordinal and
            // case-sensitive, so every other file in the folder is ignored.
            if (e.Name == "ITC.txt")
            {
                // The short pause gives the writer a moment before the read, and FileMaintenance
                // still retries if the file is locked.
                Thread.Sleep(5);
                try
                {
                    // The catch keeps an exception from leaving the watcher's event handler and
                    // records it in the log instead.
                    FileMaintenance();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>
        /// Each line not yet marked is saved as a raw request, then marked with the
        /// JALVIRENOmniaHandled_ prefix, so rereading the same file never queues a line twice.
        /// </summary>
        private void FileMaintenance(bool RenameFile = false)
        {
            // lockAcquired becomes true once the file has been read. That ends the retry loop
            // whether or not the later saves succeed.
            var lockAcquired = false;
            // Both protocols use ITC.txt in path. Under Tcp it is rewritten in place and kept, and
            // under FileSystem it is renamed after each pass.
            var fileName = Path.Combine(path, "ITC.txt");
            if (File.Exists(fileName))
            {
                // The loop retries every 10 ms until the file can be read, is gone or refuses
                // access. A file that stays locked keeps the calling thread here.
                while (!lockAcquired && File.Exists(fileName))
                {
                    try
                    {
                        // Events are off while this pass rewrites or renames the file, so its own
                        // writes do not re-enter through OnFile_Created. They are switched back on
                        // after the loop, including after a break.
                        if (pathWatcher != null)
                            pathWatcher.EnableRaisingEvents = false;
                        // Encoding.Default is used both to read and to write, so lines left
                        // unmarked are written back in the same code page.
                        var lines = File.ReadAllLines(fileName, System.Text.Encoding.Default);
                        lockAcquired = true;
                        var rewriteFile = false;
                        try
                        {
                        // GetUpperBound(0) is the last index, so every line is visited. Blank
                        // lines are not skipped and are each saved as a request.
                        for (var i = 0; i <= lines.GetUpperBound(0); i++)
                        {
                            // Skip already managed records.
                            if (lines[i].StartsWith("JALVIRENOmniaHandled_"))
                                continue;

                            // Save new Request on database.
                            var req = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                            {
                                PMSKind = Static.Enum.PMS.ISO,
                                Request = lines[i]
                            };
                            // Each request is saved before its line is marked. If a later save
                            // throws, the lines saved so far are still marked below.
                            req.SaveChanges("");
                            // rewriteFile is set only after a save returned, so a pass with no new
                            // lines leaves the file untouched.
                            rewriteFile = true;

                            // Mark record as read.
                            lines[i] = "JALVIRENOmniaHandled_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " +
                                       lines[i];
                        }
                        }
                        finally
                        {
                            if (rewriteFile)
                                File.WriteAllLines(fileName, lines, System.Text.Encoding.Default);
                        }

                        // RenameFile defaults to false, and both callers in this class use the
                        // default, so in practice only the FileSystem protocol renames. The new
                        // name starts with the current time and ends in __ITC.txt, so later
                        // passes, which read only ITC.txt, do not pick it up again.
                        if ((protocol == Static.Enum.PMSExchangeProtocol.FileSystem) || (RenameFile == true))
                        {
                            // Rename file.
                            File.Move(fileName, Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ITC.txt"));
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure before the read, such as a locked file, is logged and retried
                        // after 10 ms, unless access is denied, which ends the loop. A failure
                        // after the read also ends the loop, because lockAcquired is already true.
                        bigLogger.Log(99, GetType().Name, "FileMaintenance - Unable to read file: ", exc.Message);
                        if (exc is UnauthorizedAccessException)
                            break;
                    }
                    finally
                    {
                        // The delay applies only before a successful read, so retries are spaced
                        // out but a completed pass exits at once.
                        if (!lockAcquired)
                            Thread.Sleep(10);
                    }
                }
                if (pathWatcher != null)
                    pathWatcher.EnableRaisingEvents = true;
            }
        }
        /// <summary>
        /// Check and download mail in folder 
        /// </summary>
        private void DownloadXeroxMail()
        {
            // Polls every 10 seconds and, at most once a minute, asks the mail helper to save
            // attachments from emailServerXerox into pathXeroxReport, filtered by
            // emailSenderMailXerox. msg receives the helper's error text, which is logged when it
            // returns false.
            string msg = null;
            // The loop tests its own thread's IsAlive, which stays true while the loop runs, so it
            // ends only when Stop aborts the thread.
            while (elaborateMailXerox.IsAlive)
            {
                try
                {
                    // lastTimeMailReaded limits downloads to one per minute. With 10-second
                    // sleeps, a download happens on about every sixth pass.
                    if ((DateTime.Now - lastTimeMailReaded).TotalMinutes >= 1)
                    {
                        if (!BIG.Static.Mail.DownloadAttachmentFromMailInFolder(emailServerXerox, emailSMTPUserXerox, emailSMTPPasswordXerox, pathXeroxReport, out msg, emailSenderMailXerox,
                        true))
                        {
                            bigLogger.Log(99, GetType().Name, "DownloadXeroxMail - Unable to download email from server " + emailServerXerox, msg);
                        }
                        // The time is updated after a false return too, so a failed download waits
                        // a full minute. Only an exception skips the update, and the download is
                        // then retried on the next 10-second pass.
                        lastTimeMailReaded = DateTime.Now;
                    }
                }
                catch (Exception exc)
                {
                    bigLogger.Log(99, GetType().Name, "DownloadXeroxMail: ", exc.Message);
                }
                Thread.Sleep(10000);
            }
        }

        private void ElaborateRequests()
        {
            // These lists and result holders live outside the loop and are reused across requests.
            // Each query call replaces them through its out parameter.
            List<BIGCardDB> cards = null;
            List<BIGCardDB> companyCards = null;
            List<BIGCardDB> customerCards = null;
            List<BIGCustomerStaffDB> customerList = null;
            List<BIGCustomerStaffDB> customerToDelete = null;
            List<BIGCustomerStaffDB> companyRows = null;
            List<SelraLio> reservationList = null;
            BIGCustomerStaffDB customerToRemove = null;
            BIGCustomerStaffDB companyCustomerToRemove = null;
            Static.Enum.AccessControlException removeCardException = default;
            Static.Enum.AccessControlException companyRemoveCardException = default;

            // As in the mail thread, the loop checks its own IsAlive, so only the Abort in Stop
            // ends it.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB request = null;

                try
                {
                    // Requests of the ISO kind are taken one per pass. This method sets HANDLED
                    // itself only for a check-in without mail and for DELRES.
                    request = bigQuery.GetFirstPMSRawRequestToHandle(Static.Enum.PMS.ISO);
                    if (request != null)
                    {
                        var strBadgeNumber = "";
                        var strReservationCode = "";
                        var strDate = "";
                        var strLastName = "";
                        var strFirstName = "";
                        var strOldRoom = "";
                        var strNewRoom = "";
                        var strResidentID = "";
                        var mail = "";
                        var strSeats = "0";
                        int iReservationCode = 0;
                        int iCompanyID = 0;
                        int idCustomer = 0;
                        // The kind is the first eight characters trimmed, so short codes such as
                        // RES or CR are matched when padded with spaces to eight. A request
                        // shorter than eight characters throws here and is only logged.
                        switch (request.Request.Substring(0, 8).Trim())
                        {
                                #region Check in
                            //"12345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890"
                        case ("CHKI"):
                            //CHECKIN
                            // room
                            strOldRoom = request.Request.Substring(8, 4).Trim();
                            // badge matricola
                            strBadgeNumber = request.Request.Substring(12, 8).Trim();
                            // CHKI is fixed width: room at 8 (4 chars), badge at 12 (8), resident
                            // ID at 20 (50), reservation code at 70 (8), last name at 78 (49),
                            // first name at 127 (10), date at 137 (10), mail at 147 (50), seats at
                            // 197 (3) and new room at 200 (4). A line shorter than 204 characters
                            // throws on one of these Substring calls.
                            strResidentID = request.Request.Substring(20, 50).Trim();

                            strReservationCode = request.Request.Substring(70, 8).Trim();
                            strLastName = request.Request.Substring(78, 49).Trim();
                            // Slashes become dashes in both the first-name and the date fields.
                            strFirstName = request.Request.Substring(127, 10).Trim().Replace('/', '-');
                            strDate = request.Request.Substring(137, 10).Trim().Replace('/', '-');
                            // mail
                            mail = (request.Request.Substring(147, 50).Trim());
                            // posti IDRES-22
                            strSeats = request.Request.Substring(197, 3).Trim();
                            strNewRoom = request.Request.Substring(200, 4).Trim();

                            // A check-in without an email is not passed to base.CheckIn. It is
                            // closed below as handled with an error message.
                            if (mail != "")
                            {
                                // Badge and seats go through Convert.ToInt32 before the call, so a
                                // blank or non-numeric value throws, no check-in is made, and the
                                // outer catch only logs it.
                                base.CheckIn(request.ID, strOldRoom, strNewRoom, strResidentID, strLastName, strFirstName, strDate, strReservationCode, idDefaultTimeSlot,
                                    mail, Static.Enum.PMS.ISO, "", Convert.ToInt32(strBadgeNumber), Convert.ToInt32(strSeats));
                                // PMS_ISOSendNotifyOnCheckIn defaults to true, so the notification
                                // goes out unless the setting says otherwise.
                                if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_ISOSendNotifyOnCheckIn",
                                    "VALUE", true) == true)
                                {
                                    // Among the guests matching the resident ID and last name, the
                                    // first one whose work email equals the request's mail is
                                    // notified with its first card. No notification is sent if
                                    // that guest has no cards.
                                    if (bigQuery.GetCustomerStaffBySurnameNameAndType(strResidentID, strLastName, Static.Enum.CustomerStaffTypeID.Guest, out customerList))
                                    {
                                        var idCustomerInsterted = customerList.FindIndex(c => c.EmailWork == mail);
                                        if (idCustomerInsterted >= 0)
                                        {
                                            if (bigQuery.GetCardsByIDCustomerStaff(customerList[idCustomerInsterted].ID, out customerCards))
                                            {
                                                if (customerCards.Count > 0)
                                                    bigQuery.SendNotificationToCustomer(ref bigSrv3, customerList[idCustomerInsterted], customerCards[0]);
                                            }

                                        }
                                        else
                                            bigLogger.Log(99, $"ISO INTERFACE: Found no customers with data {strResidentID} {strLastName} {Static.Enum.CustomerStaffTypeID.Guest.ToString()} so the notify will not be sent");
                                    }


                                }
                                                                
                            }
                            else
                            {
                                var res = "CheckIn: mail not assigned";
                                // The request is closed directly in SQL with the reason text. The
                                // failure is also stored as a Checkin client action with
                                // EX_CheckInFailure for this workstation.
                                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE=" + "'" + BIG.Static.Conversion.StrToSQL(res) + "'" + " WHERE ID=" + request.ID + ";");
                                var clientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                                {
                                    ActionKind = Static.Enum.PMSAction.Checkin,
                                    IDWorkstation = workstation.ID,
                                    PMSWorkstation = workstation.PMSWorkstation,
                                    ResultCode = Static.Enum.PMSResult.EX_CheckInFailure,
                                    ResultDescription = res
                                };
                                clientAction.TimeStamp = DateTime.Now;
                                clientAction.SaveChanges("PMSInterface");

                            }
                            break;
                        #endregion

                        #region Checkout
                        // Checkout and reservation requests are only logged, and this method
                        // changes no data for them.
                        case ("CHKO"):
                            ////checkout
                            bigLogger.Log(99, "ISO INTERFACE: REQUEST CHECKOUT NOT HANDLED");
                            break;

                        #endregion


                        #region Reservation
                        //"123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890"
                        //"0000000001      -1000908200009000108022011220120129"
                        case ("RES"):
                            ////reservation
                            bigLogger.Log(99, "ISO INTERFACE: REQUEST RESERVATION NOT HANDLED");

                            break;
                        #endregion


                        #region Checkout and deleting reservation: contemporary
                        //"123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890"
                        //"DELRES  -10007          "
                        case ("DELRES"):
                            // DELRES reads the room at 8 (4 chars) and two 8-character numbers at
                            // 12 and 20, parsed into iCompanyID and iReservationCode. A blank or
                            // non-numeric field leaves 0. Example: characters 12-19 holding "
                            // 123" and 20-27 blank give iCompanyID 123 and iReservationCode 0,
                            // which takes the company branch.
                            strOldRoom = request.Request.Substring(8, 4).Trim();
                            strDate = request.Request.Substring(12, 8).Trim();
                            strNewRoom = request.Request.Substring(20, 8).Trim();
                            int.TryParse(strDate.Trim(), out iCompanyID);
                            int.TryParse(strNewRoom.Trim(), out iReservationCode);
                            List<string> checkOutResults = new List<string>();

                            // With both numbers set, each reservation matching the code text leads
                            // to one customer through its first card. All of that customer's cards
                            // are removed from access control and the customer is deleted. The
                            // company number plays no further part in this branch.
                            if(iCompanyID > 0 && iReservationCode > 0)
                            {
                                if (bigQuery.GetReservationByReservationCode(strNewRoom, out reservationList))
                                {
                                    for (int i = 0; i < reservationList.Count; i++)
                                    {
                                        if (!bigQuery.GetCardsByIDReservation(reservationList[i].ID, out cards)) continue;

                                        // Only the first card's owner is taken, and an owner ID of
                                        // 0 or less skips that reservation.
                                        idCustomer = cards[0].IDCustomer;
                                        if (idCustomer <= 0) continue;

                                        if (bigQuery.GetCardsByIDCustomerStaff(idCustomer, out cards))
                                        {
                                            foreach (var t in cards)
                                            {
                                                // The room text is passed for two parameters, and
                                                // results from every card of this request collect in
                                                // checkOutResults.
                                                bigQuery.AccessControl_RemoveCard(ref bigSrv3, strOldRoom, strOldRoom, t.ID, ref checkOutResults, out removeCardException);
                                            }
                                        }

                                        if (bigQuery.GetCustomerStaffByID(idCustomer, out customerToRemove, false))
                                            customerToRemove.Delete(strOldRoom);
                                    }
                                }
                            }
                            else if (iCompanyID > 0)
                            {
                                // With only a company number, every staff row with that IDCOMPANY
                                // has all its cards removed and is then deleted.
                                if (bigQuery.GetCustomerStaffByWhereClauseWithoutGroup(
                                    "IDCOMPANY = " + iCompanyID, out customerToDelete, false))
                                {
                                    for (int i = 0; i < customerToDelete.Count; i++)
                                    {
                                        if (bigQuery.GetCardsByIDCustomerStaff(customerToDelete[i].ID, out cards))
                                        {
                                            foreach (var t in cards)
                                            {
                                                bigQuery.AccessControl_RemoveCard(ref bigSrv3, strOldRoom, strOldRoom, t.ID, ref checkOutResults, out companyRemoveCardException);
                                            }
                                        }

                                        if (bigQuery.GetCustomerStaffByID(customerToDelete[i].ID, out companyCustomerToRemove, false))
                                            companyCustomerToRemove.Delete(strOldRoom);
                                    }
                                }
                            }
                            // DELRES is flagged handled with an empty message in every branch,
                            // including when both numbers are 0 and nothing was removed. A throw
                            // above skips this line and leaves only a log entry.
                            bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='' WHERE ID=" + request.ID + ";");
                            break;
                        #endregion
                        #region Change room
                        //"123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890"
                        //"     -10103200908200009"
                        case ("CR"):
                            //change room
                            strOldRoom = request.Request.Substring(8, 4).Trim();
                            // CR uses the same room and two number fields as DELRES, then resident
                            // ID at 28 (4), first name at 32 (10), last name at 42 (10) and seats
                            // at 52 (3). Lines shorter than 55 characters throw on Substring.
                            strDate = request.Request.Substring(12, 8).Trim();
                            strNewRoom = request.Request.Substring(20, 8).Trim();
                            strResidentID = request.Request.Substring(28, 4).Trim();
                            strFirstName = request.Request.Substring(32, 10).Trim().Replace('/', '-');
                            strLastName = request.Request.Substring(42, 10).Trim().Replace('/', '-');
                            strSeats = request.Request.Substring(52, 3).Trim();

                            int.TryParse(strDate.Trim(), out iCompanyID);
                            int.TryParse(strNewRoom.Trim(), out iReservationCode);
                            // With both numbers set, a single room change is made for the
                            // reservation code in strNewRoom, passing "0" and the parsed resident
                            // ID.
                            if (iCompanyID > 0 && iReservationCode > 0)
                            {
                                base.ChangeRoom(request.ID, strOldRoom, "0", strResidentID, strFirstName, strLastName, strNewRoom,
                                    idDefaultTimeSlot, Static.Enum.PMS.ISO);

                            }
                            else if (iCompanyID > 0)
                            {
                                // With only a company number, each card of every company staff
                                // member, except ApplicationUser cards, gets its own room change
                                // keyed by the card's IDReservation. "-1" replaces both the "0"
                                // and the resident ID, and the same request.ID is passed to every
                                // call.
                                if (bigQuery.GetCustomerStaffByWhereClauseWithoutGroup(
                                    "IDCOMPANY = " + iCompanyID, out companyRows, false)
                                )
                                {
                                    foreach (var customer in companyRows)
                                    {
                                        if (bigQuery.GetCardsByIDCustomerStaff(customer.ID, out companyCards))
                                        {
                                            foreach (var card in companyCards)
                                            {
                                                if (card.CardKind != Static.Enum.CardKind.ApplicationUser)
                                                    base.ChangeRoom(request.ID, strOldRoom, "-1", "-1", strFirstName, strLastName, card.IDReservation.ToString(),
                                                        idDefaultTimeSlot, Static.Enum.PMS.ISO);
                                            }
                                        }
                                    }
                                }
                                // Seats are written to every staff row of the company, only in
                                // this branch and only when the seats field parses. A blank field
                                // leaves the stored value unchanged.
                                if (int.TryParse(strSeats.Trim(), out int seatsNumber))
                                    bigQuery.ExecuteNonQueryRequest($"UPDATE [CUSTOMERS_STAFF] SET SEATSNUMBER = {seatsNumber} WHERE [IDCOMPANY] = {iCompanyID}");
                            }


                            break;
                        #endregion

                        // Unknown kinds are logged with the whole trimmed request text, and
                        // nothing else is done for them here.
                        default:
                            bigLogger.Log(99, "ISOInterface elaborate requests; unknown request kind '" +
                                                        request.Request.Trim() + "'");
                            break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any failure while handling a request is logged with its message, and the
                    // loop goes on to the next poll.
                    bigLogger.Log(99, GetType().Name, "ElaborateRequests", exc.Message);
                }
                finally
                {
                    // After a request, whether or not it succeeded, the next poll comes in one
                    // second. When none was waiting, the loop waits ten seconds.
                    if (request != null)
                        Thread.Sleep(1000);
                    else
                        Thread.Sleep(10000);
                }
            }
        }


        #endregion Private methods
    }
}

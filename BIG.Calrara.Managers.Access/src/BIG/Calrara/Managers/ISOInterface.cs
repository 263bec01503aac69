/*
 * Connects a PMS that writes fixed-width text requests into a shared file with the access-control
 * database, and optionally imports page counts from Xerox device reports. Start runs
 * ElaborateRequests on a background thread and, depending on protocol, either hooks a
 * FileSystemWatcher or arms a timer; both routes call FileMaintenance, which stores each unmarked
 * file line as a raw-request row that ElaborateRequests later reads and dispatches by request
 * kind. With Xerox integration on, a second watcher parses CSV reports into per-mail totals saved
 * as communication records, and a mail thread polls for report attachments when a mail server is
 * configured. Stop detaches handlers, stops the timer under a lock shared with the timer callback,
 * and aborts both threads; Dispose runs Stop before the base disposal.
 */
namespace BIG.Calrara.Managers
{
    using BIG.Database;
    using BIG.Database.Classes;
    using BIG.Calrara.BIGPMSInterface;
    using BIG.Calrara.Interfaces;
    using BIG.Static;
    using BIGLogger;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Overrides Start, Stop and Dispose of PMSInterface and hands parsed check-in and change-room
    /// requests to its CheckIn and ChangeRoom methods.
    /// </summary>
    public class ISOInterface : PMSInterface
    {
        /// <summary>
        /// Reads five rows of the SETTINGS table by NAME and takes their VALUE column, falling back
        /// to "" for the texts and 0 for the port when a row is absent; Start later uses
        /// emailServerXerox to decide whether the mail thread runs.
        /// </summary>
        public void LoadEMailParameters()
        {
            /* Mail parameters from database */
            emailServerXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", XEROX_EMAIL_SERVER, "VALUE", "", true);
            // Read as an integer, so the port defaults to 0 rather than "" when the setting is
            // missing.
            emailServerPortXerox = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", XEROX_EMAIL_SERVER_PORT, "VALUE", 0, true);
            emailSMTPUserXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", XEROX_EMAIL_SERVER_USER, "VALUE", "", true);
            emailSMTPPasswordXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", XEROX_EMAIL_SERVER_PASSWORD, "VALUE", "", true);
            emailSenderMailXerox = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", XEROX_EMAIL_SERVER_SENDERMAIL, "VALUE", "", true);

            /* Logging of loaded mail parameters */
            bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "Loaded mail parameters: emailServerXerox:" + emailServerXerox + ", emailServerPortXerox:" + emailServerPortXerox + ", emailSMTPUserXerox:" + emailSMTPUserXerox + ", emailSMTPPasswordXerox:" + (emailSMTPPasswordXerox == "" ? "" : "***") + ",emailSenderMailXerox:" + emailSenderMailXerox);
        }

        /// <summary>bool Start()
        /// Avvia l'interfacciamento con la PMS
        /// </summary>
        public override bool Start()
        {
            // Stays true unless any step below throws; a failure part-way leaves earlier steps,
            // such as the running request thread, in place.
            bool result = true;

            try
            {
                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: start elaborate requests thread.");

                // thread che rileva eventuali messaggi in memoria
                elaborateRequestsThread = new Thread(ElaborateRequests);
                // The field is assigned before Start because ElaborateRequests loops on
                // elaborateRequestsThread.IsAlive and would otherwise read it before it is set.
                elaborateRequestsThread.Start();

                if (protocol == PMSExchangeProtocol.File)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: FileSystemWatcher attach CREATED event...");
                    // Each call adds one subscription; Stop removes it with a new delegate of the
                    // same method, which matches because delegates compare by target and method.
                    if (pathWatcher != null) { pathWatcher.Created += new FileSystemEventHandler(OnFile_Created); }
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.FileWithTimer)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: start timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Cleared so that timerReloadFileITC_Elapsed keeps re-arming the timer
                        // after each pass.
                        stopped = false;
                        // The first check comes after 1 second; every later interval is set to 5
                        // seconds by the timer callback itself.
                        timerReloadFileITC.Interval = 1 * 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: timer for check file ITC started.");
                }

                if (XeroxIntegration)
                {
                    // There is no null check here, unlike in Stop; a null watcher throws, the
                    // catch logs it, and Start returns false.
                    pathXeroxFileWatcher.Created += PathXeroxFileWatcher_Created;

                    // The mail thread runs only when a server name was loaded, so
                    // LoadEMailParameters has to have run for downloads to happen.
                    if (emailServerXerox != "")
                    {
                        // Assigned before Start for the same reason as the request thread:
                        // DownloadXeroxMail loops on elaborateMailXerox.IsAlive.
                        elaborateMailXerox = new Thread(DownloadXeroxMail);
                        elaborateMailXerox.Start();
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the class and method name and turns into a false
                // result instead of propagating to the caller.
                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "Start", e.Message);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Handles a new report in the Xerox folder. A file still locked by its writer is read
        /// again every 10 ms until the read succeeds or the file is gone.
        /// </summary>
        private void PathXeroxFileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                bigLogger.Log((int)LogPriority.LOGPRIORITY_MIDDLE, string.Format("PathXeroxFileWatcher_Created, created file {0}", e.FullPath));
                /*
*
Evaluting xerox report*/
                try
                {
                    //Reading file: parse file in a List of List of string
                    dictXeroxInfo.Clear();
                    // Null means the file has not been read yet; the loop exits only on a
                    // successful read or by an exception.
                    string[] allFileLines = null;
                    while (allFileLines == null)
                    {
                        try
                        {
                            allFileLines = System.IO.File.ReadAllLines(e.FullPath);
                        }
                        catch (IOException) when (File.Exists(e.FullPath))
                        {
                            // The exception filter retries only while the file still exists; once
                            // it is gone the IOException escapes to the inner catch, which logs it
                            // and ends this report.
                            Thread.Sleep(10);
                        }
                    }
                    // The first row holds the headers; columns are found by name after
                    // upper-casing, so their order in the report does not matter, but a missing
                    // header gives -1 and the first cell access with it throws, aborting the whole
                    // report.
                    List<string> xeroxHeaders = allFileLines[0].ToUpper().Split(';').ToList();
                    idXeroxJobType = xeroxHeaders.IndexOf(XEROX_HEADER_JOBTYPE.ToUpper()); //CODICE ATTIVITÀ
                    idXeroxMail = xeroxHeaders.IndexOf(XEROX_HEADER_MAIL.ToUpper()); //CODICE CONTABILITÀ
                    idXeroxPrintColorPages = xeroxHeaders.IndexOf(XEROX_HEADER_PRINT_COLOR_PAGES.ToUpper()); //BICROMIA - COLORI STAMPATI SU SUPPORTO
                    idXeroxPrintBlackWhitePages = xeroxHeaders.IndexOf(XEROX_HEADER_PRINT_BLACKWHITE_PAGES.ToUpper()); //BICROMIA - BIANCO E NERO STAMPATI SU SUPPORTO
                    idXeroxScan = xeroxHeaders.IndexOf("total-scan-pages-delivered".ToUpper()); //BICROMIA - FRONTE/RETRO SCANSIONATI TRASFERITI
                    idXeroxCopy = xeroxHeaders.IndexOf("total-scan-pages-delivered".ToUpper()); //BICROMIA - FRONTE/RETRO SCANSIONATI TRASFERITI
                    // LastIndexOf means that when the completed-time header appears more than
                    // once, the rightmost column is used.
                    idXeroxCompletedTime = xeroxHeaders.LastIndexOf(XEROX_HEADER_COMPLETED_TIME.ToUpper()); //ULTIMA PAGINA TRATTATA RIF. CRONOLOGIA JOB

                    // Starts at 1 to skip the header row.
                    for (int row = 1; row < allFileLines.Length; row++)
                    {
                        string s = allFileLines[row];
                        // Quoted fields have their semicolons removed so that Split yields one
                        // cell per column; for example a;"b;c";d becomes a;"bc";d and splits into
                        // three cells, with the quotes kept.
                        var res = Regex.Matches(s, "\"[^\"]*\"");
                        if (res.Count > 0)
                        {
                            for (int i = 0; i < res.Count; i++)
                            {
                                s = s.Replace(res[i].Value, res[i].Value.Replace(";", ""));
                            }
                        }
                        string[] allCel = s.Split(';');

                        string mail = allCel[idXeroxMail];
                        string xeroxJobType = allCel[idXeroxJobType].ToUpper();
                        // Rows without a mail value are ignored entirely, since totals are grouped
                        // by mail.
                        if (mail != "")
                        {
                            // The job type cell is upper-cased before this comparison, so only
                            // these three kinds are counted and every other kind is skipped
                            // silently.
                            if (xeroxJobType == XEROX_JOBTYPE_SCAN || xeroxJobType == XEROX_JOBTYPE_PRINT || xeroxJobType == XEROX_JOBTYPE_COPY)
                            {
                                // Stays as the current time when the completed-time cell cannot be
                                // parsed, so such a row normally passes the date check below.
                                DateTime operationDate = DateTime.Now;

                                try
                                {
                                    // Reads the first twelve characters as year (0-3), month
                                    // (4-5), day (6-7), hour (8-9) and minute (10-11), with
                                    // seconds set to 0; a short, non-numeric or out-of-range value
                                    // throws and is swallowed.
                                    operationDate = new DateTime(Convert.ToInt32(allCel[idXeroxCompletedTime].Substring(0, 4)), Convert.ToInt32(allCel[idXeroxCompletedTime].Substring(4, 2)), Convert.ToInt32(allCel[idXeroxCompletedTime].Substring(6, 2)), Convert.ToInt32(allCel[idXeroxCompletedTime].Substring(8, 2)), Convert.ToInt32(allCel[idXeroxCompletedTime].Substring(10, 2)), 0);
                                }
                                catch (Exception ) { }

                                // Uses strict less-than against the saved mark, which has minute
                                // precision; since row dates also have seconds zeroed, a row in
                                // the same minute as the last saved one is treated as already
                                // considered.
                                if (xeroxLastDateConsidered < operationDate)   // it doesn't exist in database
                                {
                                    // Totals are kept per mail so one set of communication records
                                    // is written per sender.
                                    if (dictXeroxInfo.ContainsKey(mail))
                                    {
                                        if (xeroxJobType == XEROX_JOBTYPE_COPY)
                                        {
                                            // Copy jobs add both the color and black-and-white
                                            // page columns into CopyPages; an empty cell counts as
                                            // 0, and a non-numeric cell throws FormatException and
                                            // aborts the report.
                                            dictXeroxInfo[mail].CopyPages += Convert.ToInt32(allCel[idXeroxPrintColorPages] == "" ? "0" : allCel[idXeroxPrintColorPages]);
                                            dictXeroxInfo[mail].CopyPages += Convert.ToInt32(allCel[idXeroxPrintBlackWhitePages] == "" ? "0" : allCel[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (xeroxJobType == XEROX_JOBTYPE_PRINT)
                                        {
                                            dictXeroxInfo[mail].PrintColorPages += Convert.ToInt32(allCel[idXeroxPrintColorPages] == "" ? "0" : allCel[idXeroxPrintColorPages]);
                                            dictXeroxInfo[mail].PrintBlackWhitePages += Convert.ToInt32(allCel[idXeroxPrintBlackWhitePages] == "" ? "0" : allCel[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (xeroxJobType == XEROX_JOBTYPE_SCAN)
                                        {
                                            dictXeroxInfo[mail].ScanPages += Convert.ToInt32(allCel[idXeroxScan] == "" ? "0" : allCel[idXeroxScan]);
                                        }

                                        // The first and last dates are widened so they span every
                                        // counted row for this mail.
                                        if (operationDate > dictXeroxInfo[mail].LastOperationDate)
                                        {
                                            dictXeroxInfo[mail].LastOperationDate = operationDate;
                                        }
                                        if (operationDate < dictXeroxInfo[mail].FirstOperationDate)
                                        {
                                            dictXeroxInfo[mail].FirstOperationDate = operationDate;
                                        }
                                    }
                                    else
                                    {
                                        // A new entry starts with both dates equal to this row's
                                        // date, so a mail with a single row has a zero-length
                                        // span.
                                        XeroxInfo actual = new XeroxInfo();
                                        if (xeroxJobType == XEROX_JOBTYPE_COPY)
                                        {
                                            actual.CopyPages += Convert.ToInt32(allCel[idXeroxPrintColorPages] == "" ? "0" : allCel[idXeroxPrintColorPages]);
                                            actual.CopyPages += Convert.ToInt32(allCel[idXeroxPrintBlackWhitePages] == "" ? "0" : allCel[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (xeroxJobType == XEROX_JOBTYPE_PRINT)
                                        {
                                            actual.PrintColorPages += Convert.ToInt32(allCel[idXeroxPrintColorPages] == "" ? "0" : allCel[idXeroxPrintColorPages]);
                                            actual.PrintBlackWhitePages += Convert.ToInt32(allCel[idXeroxPrintBlackWhitePages] == "" ? "0" : allCel[idXeroxPrintBlackWhitePages]);
                                        }
                                        else if (xeroxJobType == XEROX_JOBTYPE_SCAN)
                                        {
                                            actual.ScanPages += Convert.ToInt32(allCel[idXeroxScan] == "" ? "0" : allCel[idXeroxScan]);
                                        }
                                        actual.LastOperationDate = operationDate;
                                        actual.FirstOperationDate = operationDate;
                                        dictXeroxInfo.Add(mail, actual);
                                    }
                                }
                                else
                                {
                                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "PathXeroxFileWatcher_Created: row " + row + " already considered (" + allFileLines[row] + ")");
                                }
                            }
                        }
                    }
                    // Manipolare il dizionario dictXeroxInfo e inserire i dati delle rilevazioni del copier
                    foreach(var key in dictXeroxInfo.Keys)
                    {
                        // Four records are saved for each mail, all marked To_Be_Handled and
                        // spanning the first to last counted dates; a record is written even when
                        // its page count is 0.
                        BIGCommunicationsDB commCopyPages = new BIGCommunicationsDB(ref bigLogger, this.bigQuery.ConnectionString, true)
                        {
                            Kind = Communications_Kind.Copy,
                            InOut = Communications_InOut.IN,
                            MailSender = key,
                            Text1 = dictXeroxInfo[key].CopyPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[key].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[key].LastOperationDate,
                            Result = Communications_Result.To_Be_Handled,
                        };
                        // Each SaveChanges runs immediately, so if a later save throws, records
                        // already written stay in the database while the mark and file move below
                        // are skipped.
                        commCopyPages.SaveChanges("XeroxInterface");

                        BIGCommunicationsDB commCopyPagesBlackWhite = new BIGCommunicationsDB(ref bigLogger, this.bigQuery.ConnectionString, true)
                        {
                            Kind = Communications_Kind.CopyBlackWhite,
                            InOut = Communications_InOut.IN,
                            MailSender = key,
                            Text1 = dictXeroxInfo[key].PrintBlackWhitePages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[key].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[key].LastOperationDate,
                            Result = Communications_Result.To_Be_Handled,
                        };
                        commCopyPagesBlackWhite.SaveChanges("XeroxInterface");

                        BIGCommunicationsDB commScanPages = new BIGCommunicationsDB(ref bigLogger, this.bigQuery.ConnectionString, true)
                        {
                            Kind = Communications_Kind.Scan,
                            InOut = Communications_InOut.OUT,
                            MailSender = key,
                            Text1 = dictXeroxInfo[key].ScanPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[key].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[key].LastOperationDate,
                            Result = Communications_Result.To_Be_Handled,
                        };
                        commScanPages.SaveChanges("XeroxInterface");

                        BIGCommunicationsDB commPrintPages = new BIGCommunicationsDB(ref bigLogger, this.bigQuery.ConnectionString, true)
                        {
                            Kind = Communications_Kind.Print,
                            InOut = Communications_InOut.IN,
                            MailSender = key,
                            Text1 = dictXeroxInfo[key].PrintColorPages.ToString(),
                            TimestampStartOperation = dictXeroxInfo[key].FirstOperationDate,
                            TimestampEndOperation = dictXeroxInfo[key].LastOperationDate,
                            Result = Communications_Result.To_Be_Handled,
                        };
                        commPrintPages.SaveChanges("XeroxInterface");

                        // Moves the in-memory mark to the latest date across all mails; it reaches
                        // the database only on the next statement.
                        if (dictXeroxInfo[key].LastOperationDate > xeroxLastDateConsidered)
                        {
                            xeroxLastDateConsidered = dictXeroxInfo[key].LastOperationDate;
                        }
                    }
                    // Stored as a fourteen-digit yyyyMMddHHmm00 string, with every part
                    // zero-padded and the seconds fixed at 00, matching the minute precision of
                    // the parsed rows.
                    DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_XeroxLastReportDate", "VALUE", xeroxLastDateConsidered.Year.ToString("D4") + xeroxLastDateConsidered.Month.ToString("D2") + xeroxLastDateConsidered.Day.ToString("D2") + xeroxLastDateConsidered.Hour.ToString("D2") + xeroxLastDateConsidered.Minute.ToString("D2") + "00");

                    // Appends date parts without padding or separators; for example month 3, day
                    // 7, hour 9, minute 5 and second 2 add the text 37952 after the year. If the
                    // move throws, the catch below logs it, but the records and mark are already
                    // saved.
                    File.Move(e.FullPath, pathXeroxReportEvaluated + "\\" + Path.GetFileNameWithoutExtension(e.Name) + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + ".csv");
                }
                catch (Exception exc)
                {
                    // Logs the file path; errors from reading, parsing, saving or moving all end
                    // here, and the remaining rows of the report are not processed.
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "PathXeroxFileWatcher_Created: error reading file " + e.FullPath, exc.Message);
                }
            }
            catch (Exception ex)
            {
                // Outer catch for anything thrown outside the inner try, such as the first log
                // call.
                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "PathXeroxFileWatcher_Created", ex.Message);
            }
        }

        /// <summary>bool Stop()
        /// ferma lo streaming con la PMS
        /// </summary>
        public override bool Stop()
        {
            bool result = true;

            try
            {
                // Mirrors Start: the same protocol decides whether the watcher handler is removed
                // or the timer stopped.
                if (protocol == PMSExchangeProtocol.File)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: FileSystemWatcher detach CREATED event...");
                    // Removes the handler added by Start, since a new delegate for the same
                    // instance method compares equal to it.
                    if (pathWatcher != null) { pathWatcher.Created -= new FileSystemEventHandler(OnFile_Created); }
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.FileWithTimer)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: stop timer for check file ITC...");
                    if (timerReloadFileITC != null)
                    {
                        // Shares the lock with timerReloadFileITC_Elapsed: a callback either sees
                        // stopped before re-arming, or re-arms first and is then disabled by the
                        // next two statements.
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: timer for check file ITC stopped.");
                }


                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISOInterface: stop elaborate requests thread.");
                // forzo la chiusura del thread di ricezione dei dati
                if (elaborateRequestsThread != null)
                {
                    // Abort raises ThreadAbortException inside ElaborateRequests, whose catch
                    // skips marking the current request when it sees that exception.
                    elaborateRequestsThread.Abort();
                }

                // Ends the mail loop, which has no other exit while its own thread is alive.
                if (elaborateMailXerox != null)
                {
                    elaborateMailXerox.Abort();
                }

                if (pathXeroxFileWatcher != null)
                {
                    // Only the handler is detached; the watcher object itself is left to whatever
                    // owns it.
                    pathXeroxFileWatcher.Created -= PathXeroxFileWatcher_Created;
                }
            }
            catch (Exception e)
            {
                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "Stop", e.Message);
                result = false;
            }
            return result;
        }

        /// <summary>Dispose()
        /// Metodo che rilascia le risorse allocate dalla classe
        /// </summary>
        public override void Dispose()
        {
            // Stop comes first so handlers are detached, the timer halted and threads aborted
            // before base.Dispose runs.
            Stop();
            base.Dispose();
        }


        /// <summary>
        /// Re-arms itself at the end of each pass instead of running on a fixed period.
        /// </summary>
        private void timerReloadFileITC_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabled first so a slow FileMaintenance pass cannot overlap with another Elapsed
            // event.
            timerReloadFileITC.Enabled = false;

            FileMaintenance();
            // Held with Stop, so a pass that ends after Stop does not start the timer again.
            lock (timerReloadFileITC)
            {
                if (!stopped)
                {
                    timerReloadFileITC.Interval = 5 * 1000; // attendo prossimi 5 secondi

                    timerReloadFileITC.Enabled = true;
                    timerReloadFileITC.Start();
                }
            }
        }

        /// <summary>void OnFile_Created(object sender, FileSystemEventArgs args)
        /// Evento associato alla creazione di un file
        /// </summary>
        void OnFile_Created(object sender, FileSystemEventArgs e)
        {
            // Only the configured exchange file name triggers processing; any other file created
            // in the folder is ignored.
            if (e.Name == FILENAME)
            {
                // A brief pause gives the writer time to finish; FileMaintenance still retries on
                // its own if the file is locked.
                Thread.Sleep(5);
                try
                {
                    FileMaintenance();
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>void FileMaintenance()
        /// Metodo di gestione del file e dirottamento messaggi
        /// </summary>
        void FileMaintenance(bool RenameFile = false)
        {
            // Reading retries every 10 ms until it succeeds, since the writer may still hold the
            // file, and stops when the file is gone or refuses access. Once the lines are read,
            // newFileRowsReceived stays true, so a later failure in writing or renaming is logged
            // and not retried in this call.
            bool newFileRowsReceived = false;
            // The exchange file always sits at path with the fixed FILENAME, for both the watcher
            // and the timer routes.
            string filename = Path.Combine(path, FILENAME);

            // When the file is absent nothing happens, and the watcher's EnableRaisingEvents is
            // left unchanged.
            if (File.Exists(filename))
            {
                while (!newFileRowsReceived && File.Exists(filename))
                {
                    try
                    {
                        // Watcher events stay off from the read until the pass that read the
                        // file ends.
                        if (pathWatcher != null) { pathWatcher.EnableRaisingEvents = false; }
                        // Read and written back with the same Encoding.Default, so the marked
                        // lines keep the encoding the PMS used.
                        string[] fileLines = File.ReadAllLines(filename, Encoding.Default);
                        newFileRowsReceived = true;
                        bool change = false;
                        try
                        {
                        // Lines that already start with OMNIA_HANDLED are skipped, so a file that
                        // is read again, as with the timer protocol, imports only its new lines.
                        for (int i = 0; i <= fileLines.GetUpperBound(0); i++)
                        {
                            if (!fileLines[i].StartsWith(OMNIA_HANDLED))
                            {
                                // Each new line becomes one raw-request row for ISOsuite, which
                                // ElaborateRequests later fetches through
                                // GetFirstPMSRawRequestToHandle.
                                new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { PMSKind = PMS.ISOsuite, Request = fileLines[i] }.SaveChanges("");
                                change = true;

                                // The line is prefixed with the marker and a timestamp, so the
                                // later write-back records which lines were imported and when.
                                fileLines[i] = OMNIA_HANDLED + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + fileLines[i];  // marked row as imported
                            }
                        }
                        }
                        finally
                        {
                            // Runs even if a save above throws, so lines imported before the
                            // failure are marked and will not be imported twice; the exception
                            // then reaches the catch, and because newFileRowsReceived is already
                            // true the loop ends.
                            if (change)
                            {
                                File.WriteAllLines(filename, fileLines, Encoding.Default);
                            }
                        }

                        // With the File protocol, or when RenameFile is true, the file is moved to
                        // a timestamped name so the PMS can create a fresh one; with the timer
                        // protocol it stays in place and only new lines are imported each pass.
                        if (protocol == PMSExchangeProtocol.File || (RenameFile == true)) { File.Move(filename, Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__" + "ITC.txt")); }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        // Access denial is not retried; other errors that happen before the read
                        // completes loop again after a short wait.
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        // Waits only when the read has not completed, so a successful pass does
                        // not pause.
                        if (!newFileRowsReceived)
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                // Events are turned back on after the loop whether the read succeeded, failed with
                // access denied, or stopped because the file vanished.
                if (pathWatcher != null)
                {
                    pathWatcher.EnableRaisingEvents = true;
                }
            }
        }


        /// <summary>void DownloadXeroxMail()
        /// Metodo di download dei filles dalla posta
        /// </summary>
        void DownloadXeroxMail()
        {
            string errorMessage;
            // The thread's own IsAlive is true while this loop runs, so the loop ends only through
            // Stop aborting the thread.
            while (elaborateMailXerox.IsAlive)
            {
                try
                {
                    // Checked every 10 seconds, but a download happens at most once a minute.
                    if ((DateTime.Now - lastTimeMailReaded).TotalMinutes >= 1)
                    {
                        // Attachments are saved into pathXeroxReport; a false return is logged
                        // with the error message from the call, and the loop carries on.
                        if (!Mail.DownloadAttachmentFromMailInFolder(emailServerXerox, emailSMTPUserXerox, emailSMTPPasswordXerox, pathXeroxReport, out errorMessage, emailSenderMailXerox, true))
                        {
                            bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "DownloadXeroxMail - Unable to download email from server " + emailServerXerox, errorMessage);
                        }
                        // Updated even after a failed download, so a server that keeps rejecting
                        // requests is retried each minute; only a thrown exception skips this and
                        // brings a retry 10 seconds later.
                        lastTimeMailReaded = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "DownloadXeroxMail: ", ex.Message);
                }
                Thread.Sleep(10 * 1000); // 10 secondi
            }
        }

        /// <summary>void ElaborateRequests()
        /// Metodo di elaborazione delle richeste provenienti dal PMS e caricate nel database.
        /// I raw data vengono elaborati e convertiti i comandi di CardManager
        /// </summary>
        void ElaborateRequests()
        {

            // As with the mail thread, this loop ends only when Stop aborts the thread.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB pmsRawRequest = null;
                try
                {
                    // Returns the first ISOsuite raw request not yet handled, or null when there
                    // is none.
                    pmsRawRequest = bigQuery.GetFirstPMSRawRequestToHandle(PMS.ISOsuite);
                    if (pmsRawRequest != null)
                    {
                        string room = "";
                        string surname = "";
                        string text1 = "";
                        string mail = "";
                        string name = "";
                        string arrivalDate = "";
                        string departureDate = "";
                        string survey = "";
                        string roomService = "";
                        string idSender = "0";
                        int idSenderInt = 0;
                        int idSender2 = 0;
                        int idCustomer = 0;
                        // The first eight characters, trimmed, select the request kind; a request
                        // shorter than eight characters throws, and the catch closes its row with
                        // the exception text.
                        string srequest = pmsRawRequest.Request.Substring(0, 8).Trim();

                        switch (srequest) // REQUEST TYPE
                        {
                            case PMSInterface.REQUEST_CHECKIN:
                                // Check-in layout: room 8-11, text1 12-19, surname 20-69, survey
                                // 70-77, name 78-126, arrival 127-136, departure 137-146, mail
                                // 147-196, idSender 197-199, room service 200-203, so the request
                                // needs at least 204 characters; dates have '/' turned into '-'.
                                room = pmsRawRequest.Request.Substring(8, 4).Trim();
                                text1 = pmsRawRequest.Request.Substring(12, 8).Trim();
                                surname = pmsRawRequest.Request.Substring(20, 50).Trim();
                                survey = pmsRawRequest.Request.Substring(70, 8).Trim();
                                name = pmsRawRequest.Request.Substring(78, 49).Trim();
                                arrivalDate = pmsRawRequest.Request.Substring(127, 10).Trim().Replace('/', '-');
                                departureDate = pmsRawRequest.Request.Substring(137, 10).Trim().Replace('/', '-');
                                mail = pmsRawRequest.Request.Substring(147, 50).Trim();
                                idSender = pmsRawRequest.Request.Substring(197, 3).Trim();
                                roomService = pmsRawRequest.Request.Substring(200, 4).Trim();
                                // A check-in without a mail is refused instead of passed to
                                // CheckIn.
                                if (mail != "")
                                {
                                    // Convert.ToInt32 throws FormatException on an empty or
                                    // non-numeric text1 or idSender. Such a check-in stops here
                                    // and is logged and closed by the catch below, unlike the
                                    // TryParse used for the other kinds.
                                    base.CheckIn(pmsRawRequest.ID, room, roomService, surname, name, arrivalDate, departureDate, true, survey, true, idDefaultTimeSlot, true, mail, PMS.ISOsuite, "", Convert.ToInt32(text1), Convert.ToInt32(idSender), false, false);
                                    // The notification setting defaults to true when the row is
                                    // missing.
                                    if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_ISOSendNotifyOnCheckIn", "VALUE", true, true))
                                    {
                                        List<BIGCustomerStaffDB> customers;
                                        // Guests of type OSPITE are looked up by surname and name,
                                        // then narrowed by the index lookup to the one whose work
                                        // email equals the request mail.
                                        if (bigQuery.GetCustomerStaffBySurnameNameAndType(surname, name, CustomerStaffTypeID.OSPITE, out customers))
                                        {
                                            int index = customers.FindIndex(c => c.EmailWork == mail);
                                            if (index >= 0)
                                            {
                                                List<BIGCardDB> customersCard;
                                                if (bigQuery.GetCardsByIDCustomerStaff(customers[index].ID, out customersCard))
                                                {
                                                    if (customersCard.Count > 0)
                                                    {
                                                        // Only the first card of the matched guest is sent
                                                        // in the notification.
                                                        bigQuery.SendNotificationToCustomer(ref this.bigSrv3, customers[index], customersCard[0]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Logged when guests with that name exist but none
                                                // has the request mail; a failed lookup logs
                                                // nothing.
                                                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISO INTERFACE: Found no customers with data " + surname + " " + name + " " + CustomerStaffTypeID.OSPITE + " so the notify will not be sent");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The row is closed with this message and a failed check-in
                                    // action is recorded for this workstation, so the refusal is
                                    // visible in both places.
                                    const string strEx = "CheckIn: mail not assigned";
                                    bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(strEx) + "' WHERE ID=" + pmsRawRequest.ID + ";");

                                    BIGPMSClientActionDB pmsClientActionDB = new BIGPMSClientActionDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive)
                                    {
                                        ActionKind = PMSAction.CheckIn,
                                        IDWorkstation = this.workstation.ID,
                                        PMSWorkstation = this.workstation.PMSWorkstation,
                                        ResultCode = PMSResult.Failed,
                                        ResultDescription = strEx
                                    };
                                    pmsClientActionDB.TimeStamp = DateTime.Now;
                                    pmsClientActionDB.SaveChanges("PMSInterface");
                                }
                                break;
                            // Checkouts are not parsed; the row is closed with a fixed message so
                            // it is not fetched again.
                            case PMSInterface.REQUEST_CHECKOUT:
                                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISO INTERFACE: REQUEST CHECKOUT NOT HANDLED");
                                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='REQUEST CHECKOUT NOT HANDLED' WHERE ID=" + pmsRawRequest.ID + ";");
                                break;
                            // Reservations are closed unparsed in the same way as checkouts.
                            case PMSInterface.REQUEST_RESERVATION:
                                bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, "ISO INTERFACE: REQUEST RESERVATION NOT HANDLED");
                                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='REQUEST RESERVATION NOT HANDLED' WHERE ID=" + pmsRawRequest.ID + ";");
                                break;
                            // Delete layout: the room field at 8-11 is used as the agency id,
                            // text1 at 12-19 holds the company id and survey at 20-27 the
                            // reservation code.
                            case PMSInterface.REQUEST_DELETERESERVATION:
                                room = pmsRawRequest.Request.Substring(8, 4).Trim();
                                text1 = pmsRawRequest.Request.Substring(12, 8).Trim();
                                survey = pmsRawRequest.Request.Substring(20, 8).Trim();

                                // A failed TryParse leaves 0, which makes the matching branch
                                // below not apply.
                                Int32.TryParse(text1.Trim(), out idSender2);
                                Int32.TryParse(survey.Trim(), out idSenderInt);
                                string idAgency = room;
                                // With both ids positive, only the guests tied to this reservation
                                // code are removed; with only the company id, every guest of the
                                // company; with neither, nothing is deleted and the row is still
                                // closed below.
                                if (idSender2 > 0 && idSenderInt > 0)
                                {
                                    List<SelraLio> reservationsFromReservationCode;
                                    if (bigQuery.GetReservationByReservationCode(survey, out reservationsFromReservationCode))
                                    {
                                        for (int item = 0; item < reservationsFromReservationCode.Count; item++)
                                        {
                                            List<BIGCardDB> cardsByReservationCode;
                                            if (bigQuery.GetCardsByIDReservation(reservationsFromReservationCode[item].ID, out cardsByReservationCode) && cardsByReservationCode.Count > 0)
                                            {
                                                // Only the customer of the first card found for each
                                                // reservation is removed.
                                                idCustomer = cardsByReservationCode[0].IDCustomer;
                                                if (idCustomer > 0)
                                                {
                                                    // first of all delete the card from the devices
                                                    List<BIGCardDB> cards;
                                                    if (bigQuery.GetCardsByIDCustomerStaff(idCustomer, out cards))
                                                    {
                                                        foreach (BIGCardDB card in cards)
                                                        {
                                                            List<string> errors;
                                                            AccessControlException acError;
                                                            // Every card of the customer is removed from access
                                                            // control before the customer row is deleted; the
                                                            // returned errors are not checked.
                                                            bigQuery.AccessControl_RemoveCard(ref this.bigSrv3, idAgency, idAgency, card.ID, out errors, out acError);
                                                        }
                                                    }
                                                    // after that delete the guest from customersStaff table
                                                    BIGCustomerStaffDB customerToDelete;
                                                    if (bigQuery.GetCustomerStaffByID(idCustomer, out customerToDelete, false))
                                                    {
                                                        customerToDelete.Delete(idAgency);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                                else if (idSender2 > 0)
                                {
                                    // delete cards and guests of the whole company
                                    List<BIGCustomerStaffDB> companyCustomers;
                                    // The company id is appended directly to the where clause,
                                    // selecting every staff row of that company.
                                    if (bigQuery.GetCustomerStaffByWhereClauseWithoutGroup("IDCOMPANY = " + idSender2, out companyCustomers, false))
                                    {
                                        for (int item = 0; item < companyCustomers.Count; item++)
                                        {
                                            List<BIGCardDB> cards;
                                            if (bigQuery.GetCardsByIDCustomerStaff(companyCustomers[item].ID, out cards))
                                            {
                                                foreach (BIGCardDB card in cards)
                                                {
                                                    List<string> errors;
                                                    AccessControlException acError;
                                                    bigQuery.AccessControl_RemoveCard(ref this.bigSrv3, idAgency, idAgency, card.ID, out errors, out acError);
                                                }
                                            }
                                            BIGCustomerStaffDB customerToDelete;
                                            if (bigQuery.GetCustomerStaffByID(companyCustomers[item].ID, out customerToDelete, false))
                                            {
                                                // Each company guest is deleted after all of their
                                                // cards have been removed from access control.
                                                customerToDelete.Delete(idAgency);
                                            }
                                        }
                                    }
                                }

                                // Closed with an empty message whichever branch ran, including
                                // when nothing matched.
                                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='' WHERE ID=" + pmsRawRequest.ID + ";");
                                break;
                            case PMSInterface.REQUEST_CHANGEROOM:
                                // Change-room layout: room 8-11, company id 12-19, reservation
                                // code 20-27, room service 28-31, arrival 32-41, departure 42-51,
                                // and 52-54 read as the seats number.
                                room = pmsRawRequest.Request.Substring(8, 4).Trim();
                                text1 = pmsRawRequest.Request.Substring(12, 8).Trim();
                                survey = pmsRawRequest.Request.Substring(20, 8).Trim();
                                roomService = pmsRawRequest.Request.Substring(28, 4).Trim();
                                arrivalDate = pmsRawRequest.Request.Substring(32, 10).Trim().Replace('/', '-');
                                departureDate = pmsRawRequest.Request.Substring(42, 10).Trim().Replace('/', '-');
                                idSender = pmsRawRequest.Request.Substring(52, 3).Trim();
                                Int32.TryParse(text1.Trim(), out idSenderInt);
                                Int32.TryParse(survey.Trim(), out idSender2);
                                // With both ids, only the given reservation moves; with only the
                                // company id, every company reservation moves and the seats number
                                // is updated.
                                if (idSenderInt > 0 && idSender2 > 0)
                                {
                                    base.ChangeRoom(pmsRawRequest.ID, room, "0", roomService, arrivalDate, departureDate, survey, true, idDefaultTimeSlot, PMS.ISOsuite);
                                }
                                else if (idSenderInt > 0)
                                {
                                    // change room for every reservation of the company
                                    List<BIGCustomerStaffDB> companyCustomers;
                                    if (bigQuery.GetCustomerStaffByWhereClauseWithoutGroup("IDCOMPANY = " + idSenderInt, out companyCustomers, false))
                                    {
                                        for (int item = 0; item < companyCustomers.Count; item++)
                                        {
                                            List<BIGCardDB> companyCards;
                                            if (bigQuery.GetCardsByIDCustomerStaff(companyCustomers[item].ID, out companyCards))
                                            {
                                                for (int cardIndex = 0; cardIndex < companyCards.Count; cardIndex++)
                                                {
                                                    // Master cards are skipped, so only reservations
                                                    // tied to ordinary guest cards are moved.
                                                    if (companyCards[cardIndex].CardKind != CardKind.Master)
                                                    {
                                                        // Passes -1 in two places instead of the
                                                        // room-service and "0" values used for a single
                                                        // reservation.
                                                        base.ChangeRoom(pmsRawRequest.ID, room, "-1", "-1", arrivalDate, departureDate, companyCards[cardIndex].IDReservation.ToString(), true, idDefaultTimeSlot, PMS.ISOsuite);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    int seatsNumber;
                                    // Runs only when the field at 52-54 is numeric; the seats
                                    // number is then written to every staff row of the company.
                                    if (Int32.TryParse(idSender.Trim(), out seatsNumber))
                                    {
                                        bigQuery.ExecuteNonQueryRequest("UPDATE [CUSTOMERS_STAFF] SET SEATSNUMBER = " + seatsNumber + " WHERE [IDCOMPANY] = " + idSenderInt);
                                    }
                                }
                                break;
                            default:
                                {
                                    // Unknown kinds are logged and closed so the same row is not
                                    // fetched again on the next poll.
                                    bigLogger.Log((int)LogPriority.LOGPRIORITY_MIDDLE, "ISOInterface elaborate requests; unknown request kind '" + pmsRawRequest.Request.Trim() + "'");
                                    bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='unknown request kind' WHERE ID=" + pmsRawRequest.ID + ";");
                                    break;
                                }

                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)LogPriority.LOGPRIORITY_LOW, this.GetType().Name, "ElaborateRequests", ex.Message);
                    // Any failure closes the row with the exception text, except a thread abort
                    // from Stop, which leaves the row unhandled.
                    if (pmsRawRequest != null && !(ex is ThreadAbortException))
                    {
                        bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(ex.Message) + "' WHERE ID=" + pmsRawRequest.ID + ";");
                    }
                }
                finally
                {
                    // Waits 1 second after handling a request and 10 seconds when the queue was
                    // empty, so a backlog drains faster than an idle queue is polled.
                    if (pmsRawRequest != null)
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

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    using System;
    using BIG.Database.Classes;
    using BIG.Calrara.BIGPMSInterface;
    using BIG.Static;
    using BIG.Static.Enum;

    using System.Text;
    using System.Threading;
    using System.Timers;

    /// <summary>
    /// Classe di gestione Eric Soft versione V.5
    /// Eric soft supporta 2 protocolli:
    /// 1 - Esportazione messaggi su file di testo (prescelta in questa classe): Omnia supporta i seguenti messaggi eMAIL
    ///     - CR
    ///     - CHKI
    ///     - CHKO
    ///     - RES
    ///     - DELRES
    /// 2 - Invio messaggi in TCP-IP (non implementata in questa classe): Omnia supporta i seguenti messaggi UDP
    ///     - <CLEANINGSTATUS>
    ///     - <CHECKIN>
    ///     - <CHECKOUT>
    ///     - <RESERVATION>
    ///     - <DELETERESERVATION>
    /// I messaggi supportati da Eric Soft sono:
    /// - CHKI -> effettua il check-in della camera allo stato camera indicato nel campo STATUS, e con il folio (conto chiuso assegnato alla prenotazione) indicato in ACCOUNT (è opzionale); 
    ///     se non c’è la prenotazione, ma solo il nome dell’ospite (GUEST), effettua ugualmente il check-in aggiungendo la prenotazione; 
    ///     si consideri comunque presente nel messaggio il campo ACCOUNT, quindi in caso di prenotazione non trovata al check-in, si crea col folio indicato
    /// - CHKO -> effettua il check-out della camera allo stato camera indicato nel campo STATUS, e con il folio (conto chiuso assegnato alla prenotazione) indicato in ACCOUNT (è opzionale)
    /// - CR -> cambio della camera assegnata alla prenotazione. Il folio della prenotazione non cambia
    /// - RES -> nuova prenotazione. Se in lavorazione appare subito como nuova prenotazione nell’agenda di Omnia, altrimenti ci sarà una modifica alla prima occasione di abbinamento alla reale prenotazione ricevuta tramite 5AE
    /// - DELRES -> cancella prenotazione
    /// </summary>
    public partial class Velmetra5Interface : PMSInterface
    {
        /// <summary>
        /// Avvia l'interfacciamento al PMS
        /// </summary>
        /// <returns>True se interfacciamento avviato correttamente.
        /// False altrimenti</returns>
        public override bool Start()
        {
            bool retValue = true;

            try
            {
                bigLogger.Log(99, "VelmetraInterface: start elaborate requests thread.");
                // The worker thread is started before any file trigger is attached, so requests
                // already stored are processed even if no new file arrives.
                elaborateRequestsThread = new Thread(ElaborateRequests);
                elaborateRequestsThread.Start();

                if (protocol == PMSExchangeProtocol.Files)
                {
                    bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher attach CREATED event...");
                    if (pathWatcher != null)
                    {
                        pathWatcher.Created += new System.IO.FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher CREATED event attached.");
                }
                else if (protocol == PMSExchangeProtocol.Shared)
                {
                    bigLogger.Log(99, "VelmetraInterface: start timer for check file ITC...");

                    if (timerReloadFileITC != null)
                    {
                        // First check after one second; the Elapsed handler then widens the
                        // interval to five seconds.
                        stopped = false;
                        timerReloadFileITC.Interval = 1000;
                        timerReloadFileITC.Enabled = true;
                        timerReloadFileITC.Start();
                    }
                    bigLogger.Log(99, "VelmetraInterface: timer for check file ITC started.");
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Start", ex.Message);
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Arresta l'interfacciamento al PMS
        /// </summary>
        /// <returns>True se interfacciamento arrestato correttamente.
        /// False altrimenti</returns>
        public override bool Stop()
        {
            bool retValue = true;

            try
            {
                if (protocol == PMSExchangeProtocol.Files)
                {
                    bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher detach CREATED event...");
                    if (pathWatcher != null)
                    {
                        // Removing a newly built delegate works because delegate equality compares
                        // target and method, so it matches the one added in Start.
                        pathWatcher.Created -= new System.IO.FileSystemEventHandler(OnFile_Created);
                    }
                    bigLogger.Log(99, "VelmetraInterface: FileSystemWatcher CREATED event detached.");
                }
                else if (protocol == PMSExchangeProtocol.Shared)
                {
                    bigLogger.Log(99, "VelmetraInterface: stop timer for check file ITC...");

                    if (timerReloadFileITC != null)
                    {
                        lock (timerReloadFileITC)
                            stopped = true;
                        timerReloadFileITC.Enabled = false;
                        timerReloadFileITC.Stop();
                    }
                    bigLogger.Log(99, "VelmetraInterface: timer for check file ITC stopped.");
                }

                bigLogger.Log(99, "VelmetraInterface: stop elaborate requests thread.");
                if (elaborateRequestsThread != null)
                {
                    // Thread.Abort raises ThreadAbortException in the worker; it is only requested
                    // here, not awaited.
                    elaborateRequestsThread.Abort();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Stop", ex.Message);
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Provvede al rilascio delle risorse
        /// </summary>
        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// Intercetta l'elasere di tempo
        /// </summary>
        /// <param name="sender">Mittente dell'evento</param>
        /// <param name="e">Parametri evento elapsed</param>
        private void timerReloadFileITC_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // The timer is disabled while the file is handled so a long FileMaintenance cannot
            // overlap with the next tick.
            timerReloadFileITC.Enabled = false;
            FileMaintenance(false);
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
        /// Intercetta la creazione di un file nella directory specificata dal campo 'FilePath'
        /// </summary>
        /// <param name="sender">Mittente dell'evento</param>
        /// <param name="e">Parametri evento</param>
        private void OnFile_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            if (e.Name == "ITC.txt")
            {
                // Short pause to let the writer get further before reading; the retry loop in
                // FileMaintenance covers a file still locked.
                System.Threading.Thread.Sleep(5);

                try
                {
                    FileMaintenance(false);
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, this.GetType().Name, "OnFile_Created, FileMantenance unhandled exception", ex.Message);
                }
            }
        }

        /// <summary>
        /// Funzione di gestione file richieste check-in da PMS
        /// </summary>
        /// <param name="RenameFile">True se forza il renaming del file da archiviare
        /// False altrimenti</param>
        private void FileMaintenance(bool RenameFile = false)
        {
            bool retValue = false;
            string ITCFile = System.IO.Path.Combine(path, "ITC.txt");

            if (System.IO.File.Exists(ITCFile))
            {
                // Retries every 10 ms until the read and rewrite succeed, the file is gone or
                // access is refused, so a file held open by the PMS blocks this call until it is
                // released.
                while (!retValue && System.IO.File.Exists(ITCFile))
                {
                    try
                    {
                        if (pathWatcher != null)
                        {
                            // Events are turned off so our own rewrite and rename of the file do
                            // not raise another Created event.
                            pathWatcher.EnableRaisingEvents = false;
                        }
                        string[] fileLines = System.IO.File.ReadAllLines(ITCFile, Encoding.Default);
                        retValue = true;
                        bool writeFile = false;
                        try
                        {
                        for (int i = 0; i <= fileLines.GetUpperBound(0); i++)
                        {
                            // Lines already marked are skipped, so a file rescanned in shared mode
                            // only stores each line once.
                            if (!fileLines[i].StartsWith("BIGOmniaHandled_"))
                            {
                                BIGPMSRawRequestDB requestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { PMSKind = PMS.VelmeTra5, Request = fileLines[i] };
                                // Each line is saved as a raw request before being marked; if the
                                // later write fails the loop retries and the line can be stored a
                                // second time.
                                requestDB.SaveChanges("");
                                writeFile = true;
                                // Example: line "CHKI..." becomes
                                // "BIGOmniaHandled_2024-01-31_08-05-09-12: CHKI...".
                                fileLines[i] = "BIGOmniaHandled_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + ": " + fileLines[i];
                            }
                        }
                        }
                        finally
                        {
                            if (writeFile)
                            {
                                System.IO.File.WriteAllLines(ITCFile, fileLines, Encoding.Default);
                            }
                        }
                        // In file mode the handled file is always moved aside under a timestamped
                        // name, so the next ITC.txt raises a fresh Created event; in shared mode
                        // it stays in place unless RenameFile is set.
                        if (protocol == PMSExchangeProtocol.Files || RenameFile)
                        {
                            System.IO.File.Move(ITCFile, System.IO.Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-ff") + "__ITC.txt"));
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(99, this.GetType().Name, "FileMaintenance - Unable to read file: ", ex.Message);
                        if (ex is UnauthorizedAccessException)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        if (pathWatcher != null)
                        {
                            pathWatcher.EnableRaisingEvents = true;
                        }
                        // Only failed attempts wait before retrying; a success ends the loop.
                        if (!retValue)
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Funzione di elaborazione messaggi da PMS
        /// </summary>
        private void ElaborateRequests()
        {
            // IsAlive is true while this code runs, so the loop ends only when the thread is
            // aborted.
            while (elaborateRequestsThread.IsAlive)
            {
                BIGPMSRawRequestDB rawRequestDB = null;

                try
                {
                    rawRequestDB = bigQuery.GetFirstPMSRawRequestToHandle(PMS.VelmeTra5);

                    if (rawRequestDB != null)
                    {
                        #region Estrazione campi da messaggio PMS

                        string roomNumber = "";
                        string roomStatus = "";
                        string guestLastName = "";
                        string guestFirstName = "";
                        string checkInDate = "";
                        string checkOutDate = "";
                        string cardNumber = "";
                        string newRoom = "";
                        string oldRoom = "";

                        // The first 8 characters hold the message kind, padded with spaces, so
                        // "CHKI    " trims to "CHKI".
                        switch (rawRequestDB.Request.Substring(0, 8).Trim())       // ----------------------- Check-In-------------------------
                        {
                            case "CHKI":
                                // CHKI layout: room 8-11, status 12-15, last name 16-65, first
                                // name 66-114, check-in 115-124, check-out 125-134, card from 135;
                                // a shorter line throws and is logged by the outer catch.
                                roomNumber = rawRequestDB.Request.Substring(8, 4).Trim();
                                roomStatus = rawRequestDB.Request.Substring(12, 4).Trim();
                                guestLastName = rawRequestDB.Request.Substring(16, 50).Trim();
                                guestFirstName = rawRequestDB.Request.Substring(66, 49).Trim();
                                // Dates change from "dd/mm/yyyy" style slashes to dashes; only the
                                // separator changes, field order stays.
                                checkInDate = rawRequestDB.Request.Substring(115, 10).Trim().Replace('/', '-');
                                checkOutDate = rawRequestDB.Request.Substring(125, 10).Trim().Replace('/', '-');
                                try  // Campo card number
                                {
                                    // The card field is optional; if the line has fewer than 8
                                    // characters after 135, Substring throws and the card stays
                                    // empty.
                                    if (rawRequestDB.Request.Length > 135)
                                    {
                                        cardNumber = rawRequestDB.Request.Substring(135, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    cardNumber = "";
                                }
                                CheckIn(rawRequestDB.ID, roomNumber, roomStatus, guestLastName, guestFirstName, checkInDate, checkOutDate, cardNumber, idDefaultTimeSlot, "", PMS.VelmeTra5, "", 0, 0);

                                break;

                            case "CHKO":    // ------------------- Check-Out-------------------------
                                {
                                    roomNumber = rawRequestDB.Request.Substring(8, 4).Trim();
                                    roomStatus = rawRequestDB.Request.Substring(12, 4).Trim();
                                    try  // Campo card number
                                    {
                                        if (rawRequestDB.Request.Length > 16)
                                        {
                                            cardNumber = rawRequestDB.Request.Substring(16, 8).Trim();
                                        }
                                    }
                                    catch
                                    {
                                        cardNumber = "";
                                    }
                                    // Whether check-out also deletes the card is read from
                                    // settings on each message, defaulting to true.
                                    bool DelCard = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_VelmetraDeleteCardInCheckOut", "VALUE", true, true);
                                    CheckOut(rawRequestDB.ID, roomNumber, roomStatus, cardNumber, DelCard);
                                }
                                break;

                            case "RES":     // --------------------- Prenotaz ---------------------
                                // RES and DELRES put the card number first at 8-15, before the
                                // room at 16-19, unlike CHKI and CHKO.
                                cardNumber = rawRequestDB.Request.Substring(8, 8).Trim();
                                roomNumber = rawRequestDB.Request.Substring(16, 4).Trim();
                                roomStatus = rawRequestDB.Request.Substring(20, 4).Trim();
                                guestLastName = rawRequestDB.Request.Substring(24, 50).Trim();
                                guestFirstName = rawRequestDB.Request.Substring(74, 49).Trim();
                                checkInDate = rawRequestDB.Request.Substring(123, 10).Trim().Replace('/', '-');
                                checkOutDate = rawRequestDB.Request.Substring(133, 10).Trim().Replace('/', '-');
                                CreateReservation(rawRequestDB.ID, roomNumber, roomStatus, guestLastName, guestFirstName, checkInDate, checkOutDate, cardNumber);
                                break;

                            case "DELRES":    // -------------- canc Prenotaz --------------
                                cardNumber = rawRequestDB.Request.Substring(8, 8).Trim();
                                roomNumber = rawRequestDB.Request.Substring(16, 4).Trim();
                                roomStatus = rawRequestDB.Request.Substring(20, 4).Trim();
                                DeleteReservation(rawRequestDB.ID, roomNumber, cardNumber, roomStatus, false);
                                break;

                            case "CR":      // ---------------------- Cambio Camera---------------
                                // CR layout: old room 8-11, new room 12-15, status 16-19, dates
                                // 20-29 and 30-39, optional card from 40.
                                oldRoom = rawRequestDB.Request.Substring(8, 4).Trim();
                                newRoom = rawRequestDB.Request.Substring(12, 4).Trim();
                                roomStatus = rawRequestDB.Request.Substring(16, 4).Trim();
                                checkInDate = rawRequestDB.Request.Substring(20, 10).Trim().Replace('/', '-');
                                checkOutDate = rawRequestDB.Request.Substring(30, 10).Trim().Replace('/', '-');
                                try  // Campo card number
                                {
                                    if (rawRequestDB.Request.Length > 40)
                                    {
                                        cardNumber = rawRequestDB.Request.Substring(40, 8).Trim();
                                    }
                                }
                                catch
                                {
                                    cardNumber = "";
                                }
                                ChangeRoom(rawRequestDB.ID, oldRoom, roomStatus, newRoom, checkInDate, checkOutDate, cardNumber, idDefaultTimeSlot, PMS.VelmeTra5);
                                break;

                            default:
                                // Unknown kinds are only logged; nothing here marks them handled.
                                bigLogger.Log(99, "VelmetraInterface elaborate requests; unknown request kind '" + rawRequestDB.Request.Trim() + "'");
                                break;
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, this.GetType().Name, "ElaborateRequests", ex.Message);
                }
                finally
                {
                    // After a request is found the next poll comes in one second; with an empty
                    // queue, or after an error before fetching, the wait is ten seconds.
                    if (rawRequestDB != null)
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

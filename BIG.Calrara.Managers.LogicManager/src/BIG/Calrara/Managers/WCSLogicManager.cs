/*
 * Runs the server's logic engine. It loads logic definitions from the database into two in-memory
 * lists: normal logics, and reset logics derived from simple alarms. It evaluates them on timers
 * and on address updates, and turns their results into client notifications, e-mail, SMS, calls,
 * SIP writes and reports. The constructor reads the settings and builds the timers, Start attaches
 * handlers and launches the request thread, and OnEventTreePopulated loads the logics and starts
 * the one-second evaluation timer, while a 30-minute timer reloads them through the same path.
 * Execute, stop, reset and view requests are queued as LogicRequest items under logicRequestLock
 * and consumed one at a time by that thread, which pauses while loadingLogics is set. Logics whose
 * expression contains INTERVAL share per-period timers held in keywordIntervalTimer, and the
 * notification handler keeps per-logic timestamps that mask repeated notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.Managers.LogicManager.Models;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models;
using BIGServer3;
using DocumentFormat.OpenXml.Packaging;
using Timer = System.Timers.Timer;


namespace BIG.Calrara.Managers
{//EOC
    public partial class WCSLogicManager
    {//BOC
        #region unique properties/fields

        /// <summary>
        /// Shared logger handed in by the constructor and passed by ref to every BIGLogic and
        /// evaluator. Several methods call Log on it, and LoadReportParameters reads its FilePath,
        /// without a null check, so the constructor must receive a non-null logger.
        /// </summary>
        private Shared.Classes.Logger _logger;
        /// <summary>
        /// Server connection used to write addresses, send Refresh messages to clients and
        /// enumerate the connected clients. It is passed by ref to every BIGLogic, to the condition
        /// evaluator and to the custom-logic manager.
        /// </summary>
        private BIGServer bigSrv3;

        // Timer for Logic reload from database
        private Timer timerReloadLogic;
        // Timer for BIGLogic evaluation if not changed
        private Timer timerEvaluateLogic;
        /// <summary>
        /// Minute (0 to 59) of the last pass that started ExecuteEvaluation on every logic.
        /// TimerEvaluateLogic_Elapsed compares it with the current minute, so a one-second timer
        /// still starts a full pass at most once per clock minute.
        /// </summary>
        private int lastMinuteEvaluateLogicRun;
        // directory custom logics and macro
        private string customLogic_Macro_DLLDirectory;
        // insieme per CustomLogic e Macro
        private volatile BIGCustomLogicEvaluationManager customLogicManager;
        // Lista dei BIGCalendars
        private volatile List<BIGCalendarDB> listBIGCalendars;
        // Timer for keywordInterval
        private volatile Hashtable keywordIntervalTimer;

        /// <summary>
        /// Built in the constructor and passed by ref to each BIGLogic and to the condition
        /// evaluator, so all of them format and parse numbers, times and dates with the same
        /// separators.
        /// </summary>
        private CultureInfo welbeRiaCultureInfo;//cultura utilizzata per formattazione date, ore e decimali nel salvataggio e nella valutazione delle BIGLogic

        #region LogicRequest

        //Eseguire comandi o scenari delle logiche tramite thread dedicato
        // attraverso elaborazione di classe di supporto "LogicRequest"
        private volatile List<LogicRequest> logicRequest; //lista con le richieste di esecuzione comandi e scenari
        /// <summary>
        /// HandleLogicRequestCommands loops while this thread is alive. Start and Stop abort it,
        /// and AddLogicRequestInList creates it when it is missing and starts it when it is not
        /// running.
        /// </summary>
        private Thread _executeRequestThread; //thread dedicato all'esecuzione della lista di richieste
        /// <summary>
        /// Held only while a request is added and while the head of the list is read and removed,
        /// so producers and the single consumer never touch the list at the same moment.
        /// </summary>
        private readonly object logicRequestLock = new object(); //accesso condiviso alla lista delle richieste
        #endregion LogicRequest

        /// <summary>
        /// True for the whole of LoadBIGLogics. The request thread does not dequeue while it is
        /// set, and LoadBIGLogicsCollectionFromDB waits for it to clear instead of starting a
        /// second load.
        /// </summary>
        private volatile bool loadingLogics;

        #region Alarm notification

        /// <summary>
        /// When true, alarm on and off notifications use the global channel settings below instead
        /// of the per-user notification rows read in BIGLogic_OnNotificationRequest.
        /// </summary>
        private volatile bool notifyAlwaysAlarmByPassingUserSettings;
        /// <summary>
        /// Masking window in minutes: a channel is not repeated for the same logic until this many
        /// minutes after its last notification. The same value is the login grace window in which
        /// masking is skipped for a newly connected client.
        /// </summary>
        private volatile int notifyMaskingTime;
        private volatile bool notifyWithPopup;
        private volatile bool notifyWithPopupAllowClosure;
        private volatile bool notifyWithSound;
        /// <summary>
        /// Sound ID written into the PlayAudio element of the global notification; -1 until a
        /// setting is loaded.
        /// </summary>
        private volatile int notifyWithSoundID;
        private volatile bool notifyWithSoundRepeat;
        /// <summary>
        /// Written as the Interval attribute of PlayAudio; defaults to 5.
        /// </summary>
        private volatile int notifyWithSoundRepeatInterval;
        private volatile bool notifyWithBalloon;
        private volatile bool notifyWithPageJump;
        /// <summary>
        /// Page and environment IDs written into the PageJump element; both default to -1.
        /// </summary>
        private volatile int notifyWithPageJumpID;
        private volatile int notifyWithPageJumpEnvironmentID;
        private volatile bool notifyWithEMail;
        /// <summary>
        /// On the global path a mail for Alarm_Off, the solved state, is sent only when this is
        /// true; alarm mails depend on notifyWithEMail and the mask alone.
        /// </summary>
        private volatile bool notifyResetWithEMail;
        /// <summary>
        /// Receiver string passed unchanged to SendMail on the global e-mail path.
        /// </summary>
        private volatile string notifyReceiversMail;


        #endregion
        #region Push notification
        private volatile bool notifyWithPush;
        /// <summary>
        /// Loaded by LoadPushParameters from SETTINGS, each with an empty-string default.
        /// </summary>
        private volatile string pushAppID;
        private volatile string pushOneSignalBasicAuthID;
        private volatile string pushMachineID;
        #endregion

        #region EMail

        /// <summary>
        /// SMTP settings loaded by LoadEMailParameters and passed to every mail this class sends,
        /// both for reports and for alarm notifications; the default given for the port is 0.
        /// </summary>
        private volatile string emailServer;
        private volatile int emailServerPort;
        private volatile string emailSMTPUser;
        private volatile string emailSMTPPassword;
        private volatile string emailSenderMail;
        private volatile string emailSenderName;
        /// <summary>
        /// Both flags are passed together to the mail helpers, which decide how they combine.
        /// </summary>
        private volatile bool emailEnableSSL;
        private volatile bool emailEnableTSL;

        #endregion

        #region Report
        /// <summary>
        /// When true, SaveReportOnFile copies each report file into reportSaveOnDiskFolder and
        /// returns the copy's path, which SendReport then uploads and attaches.
        /// </summary>
        private volatile bool reportSaveOnDisk;
        /// <summary>
        /// Loaded with the logger's FilePath as its default.
        /// </summary>
        private volatile string reportSaveOnDiskFolder;
        /// <summary>
        /// Loaded with a default of 60, the same value the constructor sets.
        /// </summary>
        private volatile int reportSaveOnDiskRemoveOlderFile;
        /// <summary>
        /// When true, SendReport uploads the report file using the host, port and credentials
        /// below; the port defaults to 21.
        /// </summary>
        private volatile bool reportUploadFTP;
        private volatile string reportUploadFTPHost;
        private volatile int reportUploadFTPPort;
        private volatile string reportUploadFTPUser;
        private volatile string reportUploadFTPPassword;
        #endregion

        #region Reserved addresses
        /// <summary>
        /// De-duplicated union of the address keys used by normal and reset logics, rebuilt by
        /// FillListAddressInLogic after each load and set to null by Stop.
        /// </summary>
        private List<string> _listAddressesInLogic;
        #endregion Reserved addresses
        #region public events
        /// <summary>
        /// Raised in the finally block of LoadBIGLogics, so subscribers hear about every load
        /// attempt, including one that failed.
        /// </summary>
        public event UpdateLogicEndedEventHandler UpdateLogicEnded;//Evento per completamento aggiornamento logiche da DB
        /// <summary>
        /// Raised by BIGLogic_ScenarioExecutionRequest with the scenario ID and client GUID that a
        /// logic reported.
        /// </summary>
        public event LogicManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;//Evento per richiesta lancio scenario
        #endregion public events
        /// <summary>
        /// Created empty by the constructor and exposed through AddressesInMacro.
        /// </summary>
        private List<string> _listAddressesInMacro;

        // ID devices per le logiche custom date Termostati
        private int idMelvetoThermostatDevice;
        private int idMelvetoDoubleThermostatDevice;
        private int idMelvetoThermostatTouch21814Device;
        private int idMelvetoThermostatTouch2972Device;
        private int idMelvetoThermostatTouchDevice;
        #endregion unique properties/fields

        #region Properties

        /// <summary>
        /// Returns the live list, not a copy, so callers see it cleared and refilled during
        /// reloads, and get null after Stop until the next load.
        /// </summary>
        public List<string> AddressesInLogic
        {
            get {
                return _listAddressesInLogic;
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy.
        /// </summary>
        public List<string> AddressesInMacro
        {
            get {
                return _listAddressesInMacro;
            }
        }

        /// <summary>
        /// Delegates to the custom-logic manager and returns false when no manager exists.
        /// </summary>
        public bool AddressInCustomLogics(string InstanceGUID, string Address)
        {
            bool addressinCustomLogics = false;
            if (customLogicManager != null)
            {
                addressinCustomLogics = customLogicManager.AddressInCustomLogics(InstanceGUID, Address);

            }

            return addressinCustomLogics;
        }



        #endregion Properties


        #region behaviours
        /// <summary>
        /// Avvio processamento
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            // The method returns false only when an exception is caught and logged; steps
            // completed before the failure remain in effect.
            var b = true;

            try
            {
                _logger?.LogAlways($"LorleVo - Service Starting...", null, null);

                // Calendars are reloaded first so logics built by the next load receive the fresh
                // list; existing logics get it through UpdateListBIGCalendars inside this call.
                LoadBIGCalendarsFromDB();

                // Stop sets the queue to null, so a restart recreates it here; without it
                // AddLogicRequestInList would fail on the null list.
                if (logicRequest == null)
                {
                    logicRequest = new List<LogicRequest>();
                }

                // Timer handlers detached by Stop are attached again. Removing first avoids a
                // second subscription on the first start.
                timerEvaluateLogic.Elapsed -= TimerEvaluateLogic_Elapsed;
                timerEvaluateLogic.Elapsed += TimerEvaluateLogic_Elapsed;
                timerReloadLogic.Elapsed -= timerReloadLogic_Elapsed;
                timerReloadLogic.Elapsed += timerReloadLogic_Elapsed;
                // Only the reload timer is enabled here. The evaluation timer starts in
                // OnEventTreePopulated and is re-enabled at the end of every LoadBIGLogics.
                timerReloadLogic.Enabled = true;
                // Interval timers get their handler back but stay stopped until CopyLogicData adds
                // a logic to one of them and enables it.
                foreach (Timer timer in keywordIntervalTimer.Keys)
                {
                    timer.Elapsed -= timerkeywordInterval_Elapsed;
                    timer.Elapsed += timerkeywordInterval_Elapsed;
                }

                // A running consumer thread is aborted before a new one is made, so only the
                // newest thread drains the queue.
                if (_executeRequestThread != null)
                {
                    _executeRequestThread.Abort();
                    _executeRequestThread = null;
                }

                // The new thread's loop tests this same field, which is why the field is assigned
                // before Start is called.
                _executeRequestThread = new Thread(HandleLogicRequestCommands);
                _executeRequestThread.Start();
                _logger?.LogAlways($"LorleVo - Service Started.", null, null);
            }
            catch (Exception e)
            {
                _logger?.LogException(e);

                b = false;
            }

            return b;
        }

        /// <summary>
        /// Arresto processamento
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            // Returns false only when an exception is caught; the teardown steps after the failing
            // one are then skipped.
            var b = true;

            try
            {
                _logger?.LogAlways($"LorleVo - Service Stopping...", null, null);
                _logger?.LogAlways($"LorleVo - Stopping all timers...", null, null);

                // The consumer thread is aborted first so no queued command runs against lists
                // that are disposed below.
                if (_executeRequestThread != null)
                {
                    _executeRequestThread.Abort();
                    _executeRequestThread = null;
                }

                // Handlers are detached as well as the timer stopped, matching the remove-then-add
                // pairs in Start.
                if (timerEvaluateLogic != null)
                {
                    timerEvaluateLogic.Elapsed -= TimerEvaluateLogic_Elapsed;
                    timerEvaluateLogic.Stop();
                }

                if (timerReloadLogic != null)
                {
                    timerReloadLogic.Elapsed -= timerReloadLogic_Elapsed;
                    timerReloadLogic.Stop();
                }

                // Interval timers are stopped but stay in the table together with their logic
                // lists.
                foreach (Timer timer in keywordIntervalTimer.Keys)
                {
                    timer.Elapsed -= timerkeywordInterval_Elapsed;
                    timer.Stop();
                }

                // Pending requests are dropped without being executed.
                if (logicRequest != null)
                {
                    logicRequest.Clear();
                    logicRequest = null;
                }

                // Each logic is disposed before the list is cleared and nulled. The next
                // LoadBIGLogics then creates an empty list, sees a count of zero and reloads every
                // active logic as a first cycle.
                if (listBIGLogics != null)
                {
                    for (int i = 0; i < listBIGLogics.Count; i++)
                    {
                        listBIGLogics[i].Dispose();
                    }
                    listBIGLogics.Clear();
                }
                listBIGLogics = null;

                // Reset logics are disposed and dropped the same way.
                if (listBIGLogicsReset != null)
                {
                    for (int i = 0; i < listBIGLogicsReset.Count; i++)
                    {
                        listBIGLogicsReset[i].Dispose();
                    }
                    listBIGLogicsReset.Clear();
                }
                listBIGLogicsReset = null;

                if (listBIGCalendars != null)
                {
                    listBIGCalendars.Clear();
                }
                listBIGCalendars = null;

                // AddressesInLogic returns null from here until FillListAddressInLogic runs again.
                if (_listAddressesInLogic != null)
                {
                    _listAddressesInLogic.Clear();
                }
                _listAddressesInLogic = null;

                _logger?.LogAlways($"LorleVo - Service Stopped.", null, null);
            }
            catch (Exception e)
            {
                _logger?.LogException(e);

                b = false;
            }

            return b;
        }

        public void Dispose()
        {
            // Stops processing, then disposes the custom-logic manager. The field keeps the
            // disposed instance until LoadCustomLogicDLL builds a new one.
            Stop();
            customLogicManager.Dispose();
            _logger?.LogAlways($"LorleVo - Service Disposed.", null, null);
        }

        /// <summary>
        /// Costruttore servizio LorleVo
        /// </summary>
        /// <param name="BIGLogger">Istanza logger</param>
        /// <param name="BIGServer3">Istanza BIGServer3</param>
        /// <param name="BIGQuery">Istanza BIGQueryManager</param>
        /// <param name="CustomLogic_Macro_DLLDirectory">Porzorzione directory DLL custom logic and Macro</param>
        public WCSLogicManager(ref Shared.Classes.Logger BIGLogger, ref BIGServer BIGServer3, ref BIGQuery BIGQuery, string CustomLogic_Macro_DLLDirectory)
        {
            _logger = BIGLogger;
            // 255 lies outside 0 to 59, so the first evaluation tick always differs from it and
            // starts a full pass.
            lastMinuteEvaluateLogicRun = 255;

            #region Alarm notification
            // These defaults equal the default arguments that the Load methods below pass to the
            // SETTINGS readers.
            notifyMaskingTime = 1;
            notifyWithPopupAllowClosure = true;
            notifyWithSoundID = -1;
            notifyWithSoundRepeatInterval = 5;
            notifyWithPageJumpID = -1;
            notifyWithPageJumpEnvironmentID = -1;
            notifyReceiversMail = "";
            #endregion
            #region Push notification
            pushAppID = "";
            pushOneSignalBasicAuthID = "";
            pushMachineID = "";
            #endregion

            #region Mail
            emailServer = "";
            emailSMTPUser = "";
            emailSMTPPassword = "";
            emailSenderMail = "";
            emailSenderName = "";
            #endregion

            #region Report
            reportSaveOnDiskFolder = "";
            reportSaveOnDiskRemoveOlderFile = 60;
            reportUploadFTPHost = "";
            reportUploadFTPPort = 21;
            reportUploadFTPUser = "";
            reportUploadFTPPassword = "";
            #endregion

            #region Reserved addresses
            _listAddressesInLogic = new List<string>();
            _listAddressesInMacro = new List<string>();
            #endregion Reserved addresses

            // The ref parameters are copied into fields, so later reassignment of the caller's
            // variables does not reach this instance.
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;
            customLogic_Macro_DLLDirectory = CustomLogic_Macro_DLLDirectory;

            // useUserOverride false ignores user-level overrides of this culture, and the
            // separators are then set explicitly, so logic expressions format numbers and dates
            // the same on every machine.
            this.welbeRiaCultureInfo = new CultureInfo(1033, false);
            this.welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = '.'.ToString();
            this.welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ':'.ToString();
            this.welbeRiaCultureInfo.DateTimeFormat.DateSeparator = '-'.ToString();
            //cultura utilizzata per formattazione date, ore e decimali nella valutazione delle BIGLogic

            LoadAlarmsNotificationParameters();
            // The parameter loads read bigQuery.ConnectionString, so they must follow the bigQuery
            // assignment above; LoadReportParameters also needs _logger for its default folder.
            LoadEMailParameters();
            LoadReportParameters();
            LoadPushParameters();

            #region LogicRequest
            //Eseguire comandi o scenari delle logiche tramite thread dedicato
            // attraverso elaborazione di classe di supporto "LogicRequest"
            logicRequest = new List<LogicRequest>(); //lista con le richieste di esecuzione comandi e scenari
            #endregion LogicRequest

            // Both lists exist before any load so LoadBIGLogics, the event handlers and the
            // request thread can work on them from the start.
            listBIGLogics = new List<BIGLogic>();//collection con le BigLogics
            listBIGLogicsReset = new List<BIGLogic>();//collection con le BigLogics di RESET

            // The custom-logic manager gets the same shared logger, query and server instances as
            // the logics.
            this.customLogicManager = new BIGCustomLogicEvaluationManager(ref _logger, ref bigQuery, ref bigSrv3, CustomLogic_Macro_DLLDirectory);

            // Creates a new timer for evaluate BIGLogic every 1000 millisec
            timerEvaluateLogic = new Timer();
            // One-second ticks; the handler itself limits full passes to once per clock minute.
            timerEvaluateLogic.Interval = 1000;
            // Start removes and re-adds this subscription, so it is not duplicated on the first
            // start.
            timerEvaluateLogic.Elapsed += this.TimerEvaluateLogic_Elapsed;

            // Creates a new timer for reload of logic evrey 30 minutes
            timerReloadLogic = new Timer();
            // 30 × 60 × 1000 = 1,800,000 ms.
            timerReloadLogic.Interval = 30 * 60 * 1000; //Every 30 minutes
            timerReloadLogic.Elapsed += timerReloadLogic_Elapsed;
            // Enabled at construction, so a reload fires 30 minutes later even if Start is never
            // called.
            timerReloadLogic.Enabled = true;

            // Inizializza DC per istanze timer intervallo di clock
            keywordIntervalTimer = new Hashtable();
        }

        /// <summary>
        /// Cirocuito di ricaricamento delle logiche su variazioni logiche BIG STUDIO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerReloadLogic_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is off during the reload so a slow load cannot overlap the next tick;
            // finally turns it back on even after an exception.
            timerReloadLogic.Enabled = false;
            try
            {
                LoadBIGLogicsCollectionFromDB();

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);
            }
            finally
            {
                timerReloadLogic.Enabled = true;
            }
        }

        /// <summary>
        /// Ciclo di elaborazione intervallo di clock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerkeywordInterval_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The sender is a key of keywordIntervalTimer, and its value is the list of logics
            // sharing this period.
            Timer timer = (Timer)sender;
            timer.Enabled = false;
            try
            {
                // Ends as the last logic's period in ms. CopyLogicData groups logics of equal
                // period on one timer, so any member gives the same value.
                int interval = -1;
                foreach (BIGLogic timerLogic in (List<BIGLogic>)(keywordIntervalTimer[timer]))
                {
                    // Clock values from last evaluation
                    timerLogic.keywordIntervalValueTrue = !timerLogic.keywordIntervalValueTrue;

                    // Retrieve next condition interval
                    interval = timerLogic.keywordIntervalInterval;

                    // Each tick flips the logic's clock flag and then evaluates the logic with the
                    // new value.
                    timerLogic.Evaluate(false);
                }

                // Wait time to last second from condition interval, if last second turn value without evaluating, if no wait condition interval
                if (timer.Interval == 1000)
                {
                    timer.Interval = interval - 1000;
                }
                else
                {
                    timer.Interval = 1000;
                }

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);
            }
            finally
            {
                // Re-enabled in finally so the two-phase cycle continues after an exception.
                timer.Enabled = true;
            }
        }

        // AlertMode notifications
        public void LoadAlarmsNotificationParameters()
        {
            // Each value is one SETTINGS row selected by NAME and read from VALUE. The
            // next-to-last argument is the same value the constructor assigns to the field.
            notifyAlwaysAlarmByPassingUserSettings = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyAlwaysAlarmBypassingUserSettings", "VALUE", false, false);
            notifyMaskingTime = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyMaskingTime", "VALUE", 1, false);
            notifyWithPopup = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithWindow", "VALUE", false, false);
            notifyWithPopupAllowClosure = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithWindowAllowClose", "VALUE", true, false);
            notifyWithSound = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSound", "VALUE", false, false);
            notifyWithSoundID = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundSelectedID", "VALUE", -1, false);
            notifyWithSoundRepeat = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundRepeat", "VALUE", false, false);
            notifyWithSoundRepeatInterval = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundRepeatInterval", "VALUE", 5, false);
            notifyWithBalloon = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithBalloon", "VALUE", false, false);
            notifyWithPageJump = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithPageJump", "VALUE", false, false);
            notifyWithPageJumpID = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithPageJumpPageID", "VALUE", -1, false);
            notifyWithPageJumpEnvironmentID = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithPageJumpEnvironmentID", "VALUE", -1, false);
            notifyWithEMail = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithEMail", "VALUE", false, false);
            notifyResetWithEMail = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyResetWithEMail", "VALUE", false, false);
            notifyReceiversMail = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyReceiversMail", "VALUE", "", false);
        }

        /// <summary>
        /// Lettura parametri di configurazione delle notifiche push
        /// </summary>
        public void LoadPushParameters()
        {
            pushMachineID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LicenceForcedMachineID", "VALUE", "", true);
            pushAppID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalAppID", "VALUE", "", true);
            pushOneSignalBasicAuthID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalBasicAuthKey", "VALUE", "", true);

        }

        /// <summary>
        /// Lettura parametri di configurazione E-Mail
        /// </summary>
        public void LoadEMailParameters()
        {
            emailServer = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "", true);
            emailServerPort = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", 0, true);
            emailSMTPUser = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "", true);
            emailSMTPPassword = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "", true);
            emailSenderMail = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "", true);
            emailSenderName = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "", true);
            emailEnableSSL = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false, true);
            emailEnableTSL = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableTSL", "VALUE", false, true);
        }

        /// <summary>
        /// Lettura parametri di configurazione per i report
        /// </summary>
        public void LoadReportParameters()
        {
            reportSaveOnDisk = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk", "VALUE", false, true);
            // The default folder is the logger's FilePath, used when no folder is configured.
            reportSaveOnDiskFolder = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk_Folder", "VALUE", _logger.FilePath, true);

            //cancellazione vecchi file
            reportSaveOnDiskRemoveOlderFile = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk_RemoveFileDaysOlder", "VALUE", 60, true);


            //report email
            bigQuery.ExecuteNonQueryRequest("DELETE FROM SETTINGS WHERE NAME='LogicManager_Report_EMail';", 30);
            // Each load deletes these report e-mail rows. SendReport takes its receivers from its
            // caller and from the report's SendToMail, not from SETTINGS.
            bigQuery.ExecuteNonQueryRequest("DELETE FROM SETTINGS WHERE NAME='LogicManager_Report_EMail_Receivers';", 30);

            reportUploadFTP = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP", "VALUE", false, true);
            reportUploadFTPHost = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Host", "VALUE", "", true);
            reportUploadFTPPort = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Port", "VALUE", 21, true);
            reportUploadFTPUser = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Username", "VALUE", "", true);
            reportUploadFTPPassword = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Password", "VALUE", "", true);
        }

        #region ScenarioManagerBIGLogic
        /// <summary>
        /// Allarme archiviato
        /// </summary>
        /// <param name="IDsBigLogicLog"></param>
        /// <param name="IDsBIGLogic"></param>
        /// <param name="Username"></param>
        /// <param name="Note"></param>
        /// <param name="Workstation"></param>
        public void OnAlarmArchived(string IDsBigLogicLog, string IDsBIGLogic, string Username, string Note, string Workstation)
        {
            // Both lists are comma-separated and paired by position, so the i-th log ID belongs to
            // the i-th logic ID: "12,15" with "3,3" archives log rows 12 and 15 of logic 3. Empty
            // entries are dropped before pairing.
            string[] bigLogicLogIDs = IDsBigLogicLog.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] bigLogicIDs = IDsBIGLogic.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string ids = "";
            int idBigLogicLog = -1;
            int idBigLogic = -1;
            Exception e = default(Exception);
            BIGLogicDB bigLogic = default(BIGLogicDB);
            for (int i = 0; i < bigLogicLogIDs.Length; i++)
            {
                // A non-numeric entry makes Convert.ToInt32 throw, and nothing in this method
                // catches it.
                idBigLogicLog = Convert.ToInt32(bigLogicLogIDs[i]);
                idBigLogic = Convert.ToInt32(bigLogicIDs[i]);
                if (bigQuery.GetBIGLogicByID(idBigLogic, out bigLogic, out e))
                {
                    // Reset commands are only queued here; the request thread runs them later.
                    if (bigLogic.ResetCommands.Length > 0)
                    {
                        ExecBIGLogicResetCommands(bigLogic.ID);
                    }

                    string archiveNote = "";
                    long idReservation = 0;
                    bool manageResetLogic = true;
                    // With a reset address configured, archiving writes ResetValue to that address
                    // and leaves the log rows, the ID list and the notification untouched here.
                    if (bigLogic.ResetInstanceGuid != "" && bigLogic.ResetAddress != "")
                    {
                        bigSrv3.Write(bigLogic.ResetInstanceGuid, bigLogic.ResetAddress, bigLogic.ResetValue, 0, out idReservation);
                        manageResetLogic = false;
                    }

                    if (manageResetLogic)
                    {
                        archiveNote = "User " + Username + " has solved instance of same alarm (idLogicLog " + idBigLogicLog.ToString() + ") with the same idLogic";
                        // The first update closes every older open row of the same logic (state
                        // below lsArchivedFalse, lower ID) as System with a generated note. The
                        // second closes the chosen row with the user's note, name and workstation.
                        bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsArchivedFalse).ToString() + ",NOTES='" + Conversion.StrToSQL(archiveNote) + "',TIMESTAMP_SOLUTION=GETDATE(),PCNAME='" + Conversion.StrToSQL(Workstation) + "',USERNAME='System' WHERE ID_BIGLOGIC=" + bigLogic.ID.ToString() + " AND STATE<" + ((int)LogicState.lsArchivedFalse).ToString() + " AND ID<" + idBigLogicLog.ToString() + ";", 30);
                        bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsArchivedFalse).ToString() + ",NOTES='" + Conversion.StrToSQL(Note) + "',TIMESTAMP_SOLUTION=GETDATE(),PCNAME='" + Conversion.StrToSQL(Workstation) + "',USERNAME='" + Conversion.StrToSQL(Username) + "' WHERE ID=" + idBigLogicLog.ToString() + ";", 30);
                        // Logic IDs are collected for the single Refresh sent after the loop.
                        ids = ids + bigLogic.ID.ToString() + ",";

                        // Raised with kind AlarmReset and value true, which the handler turns into
                        // an Alarm_Off notification with value false.
                        BIGLogic_OnNotificationRequest(bigLogic.ID, bigLogic.IDTypeAlarm, BIGLogicKind.AlarmReset, bigLogic.Description, Note, DateTime.Now, true);
                    }
                }
                else
                {//provvedo a rimuovere gli allarmi di logiche che sono state cancellate
                    string archiveNote = "";
                    archiveNote = "User " + Username + " has solved instance of same alarm (idLogicLog " + idBigLogicLog.ToString() + ") with the same idLogic";

                    int idBigLogicLogTest = 0;
                    // The logic ID is read back from the log row itself. TryParse leaves 0 when
                    // the row is missing or the value is not numeric, and then no update runs.
                    int.TryParse(bigQuery.GetScalarRequestValue("SELECT ID_BIGLogic FROM [BIGLOGICS_LOG] WHERE [ID]=" + idBigLogicLog.ToString()), out idBigLogicLogTest);
                    if (idBigLogicLogTest > 0)
                    {

                        bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsArchivedFalse).ToString() + ",NOTES='" + Conversion.StrToSQL(archiveNote) + "',TIMESTAMP_SOLUTION=GETDATE(),PCNAME='" + Conversion.StrToSQL(Workstation) + "',USERNAME='System' WHERE ID_BIGLOGIC=" + idBigLogicLogTest.ToString() + " AND STATE<" + ((int)LogicState.lsArchivedFalse).ToString() + " AND ID<" + idBigLogicLog.ToString() + ";", 30);
                        bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsArchivedFalse).ToString() + ",NOTES='" + Conversion.StrToSQL(Note) + "',TIMESTAMP_SOLUTION=GETDATE(),PCNAME='" + Conversion.StrToSQL(Workstation) + "',USERNAME='" + Conversion.StrToSQL(Username) + "' WHERE ID=" + idBigLogicLog.ToString() + ";", 30);
                    }

                    // Appended even when the lookup gave 0, so the list can contain "0,".
                    ids = ids + idBigLogicLogTest.ToString() + ",";
                }
            }

            // One Refresh carries all IDs with a trailing comma, e.g. "3,7,".
            if (ids != "")
            {
                long idReservation = 0;
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_RESET", ids, 0, "STRING", out idReservation);
            }
        }

        /// <summary>
        /// Valuta le condizioni istantaneamente tramite macchina disponibile, poi invia il risultato ai richiedenti tramite bigserver
        /// </summary>
        /// <param name="IDsConditionsToEvaluate"></param>
        public void EvaluateConditions(string[] IDsConditionsToEvaluate)
        {
            List<BIGLogicConditionDB> conditions = default(List<BIGLogicConditionDB>);

            try
            {
                long idReservationTmp = 0;

                string Result = "";

                //lista calendari vuota poichè non viene utilizzato
                List<BIGCalendarDB> lstCalendarsTest = new List<BIGCalendarDB>() { };

                // One evaluator serves every condition. It has no owning logic and an empty
                // calendar list, and its stack is cleared before each condition.
                var rpnEval = new BIGRPNEvaluate(null, ref _logger, ref bigSrv3, ref bigQuery, ref welbeRiaCultureInfo, ref lstCalendarsTest);

                // IDs are joined with commas, so {"4","9"} gives "4,9". When the load fails
                // nothing is sent; when it succeeds one Refresh is sent, even if every condition
                // was skipped and the result is empty.
                if (bigQuery.GetBIGLogicConditionsByIDs(string.Join(",", IDsConditionsToEvaluate), out conditions))
                {
                    for (int i = 0; i < conditions.Count; i++)
                    {
                        // Only conditions whose operator lies outside the InClone..NotInClone
                        // range are evaluated and reported.
                        if ((int)conditions[i].Operator < (int)BIGLogicOperator.InClone || (int)conditions[i].Operator > (int)BIGLogicOperator.NotInClone)
                        {
                            // The RPN text is Operand1, then Operand2 unless its kind is Leave,
                            // then the operator, then NOT when negated: operand1 X, operand2 20,
                            // operator > and Negate give "X 20 > NOT".
                            string tmpSymbolic = conditions[i].Operand1;
                            if (conditions[i].Operand2Kind != BIGLogicOperandKind.Leave)
                            {
                                tmpSymbolic += " " + conditions[i].Operand2;
                            }
                            tmpSymbolic += " " + conditions[i].OperatorAsRPN;

                            if (conditions[i].Negate)
                            {
                                tmpSymbolic = tmpSymbolic + " " + "NOT";
                            }

                            string evaluationValue = "";

                            rpnEval.ClearStack();
                            BIGLogicConditionEvaluateCycle(rpnEval, tmpSymbolic, out evaluationValue);
                            // Each result adds "ID_value|", e.g. "4_1|9_0|". A failed evaluation
                            // leaves the value empty, giving "4_|".
                            Result = Result + conditions[i].ID.ToString() + "_" + evaluationValue + "|";
                        }
                    }

                    //manda la notifica al client
                    bigSrv3.Refresh(
                        "11111111-1111-1111-1111-111111111111",
                        "RESERVED_LOGIC_CONDITION_EVALUATED",
                        Result,
                        0,
                        "STRING",
                        out idReservationTmp
                        );
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);
            }
        }

        /// <summary>
        /// Ciclo di valutazione logica inviato tramite rpnEvaluate
        /// </summary>
        /// <param name="LogicFunctionToEvaluate"></param>
        /// <param name="EvaluationValue"></param>
        private void BIGLogicConditionEvaluateCycle(BIGRPNEvaluate rpnEvaluate, string LogicFunctionToEvaluate, out string EvaluationValue)
        {
            // Stays empty unless the loop ends with exactly one stack item and no function
            // reported failure.
            EvaluationValue = "";

            try
            {
                int arrayRPNFieldsPosition = 0;
                // Tokens are separated by single spaces and compared exactly, so keywords are
                // case-sensitive.
                string[] arrayRPNFields = LogicFunctionToEvaluate.Split(' ');

                bool RPNEvaluate = true;
                bool BreakKeyword = false;
                try
                {
                    // The loop stops after the last token, when a function returns false, or on
                    // BREAK.
                    while (arrayRPNFieldsPosition > int.MinValue
                            && arrayRPNFieldsPosition <= arrayRPNFields.GetUpperBound(0)
                            && RPNEvaluate)
                    {
                        // Keywords either push a value or call an evaluator function. Date
                        // keywords push DateTime ticks; NOW pushes TimeSpan ticks of the current
                        // hour and minute, so 08:20 gives 300000000000. Weekday names push 1 for
                        // Monday to 7 for Sunday, and TRUE and FALSE push 1 and 0. Valid GUID
                        // addresses are pushed as text, and everything else goes to the literal
                        // branch below.
                        if (arrayRPNFields[arrayRPNFieldsPosition] == "BREAK")
                        {
                            // Function_Break reports through BreakKeyword whether to leave the
                            // loop; the stack check after the loop still applies.
                            RPNEvaluate = rpnEvaluate.Function_Break(out BreakKeyword);
                            if (BreakKeyword)
                                break;
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "=")
                        { RPNEvaluate = rpnEvaluate.Function_Equal(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TRUE")
                        { rpnEvaluate.Push("1"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FALSE")
                        { rpnEvaluate.Push("0"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "<")
                        { RPNEvaluate = rpnEvaluate.Function_Lower(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == ">")
                        { RPNEvaluate = rpnEvaluate.Function_Greater(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AND")
                        { RPNEvaluate = rpnEvaluate.Function_And(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "OR")
                        { RPNEvaluate = rpnEvaluate.Function_Or(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOT")
                        { RPNEvaluate = rpnEvaluate.Function_Not(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "IF")
                        { RPNEvaluate = rpnEvaluate.Function_If(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SET")
                        { RPNEvaluate = rpnEvaluate.Function_Set(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOLIDAY")
                        { RPNEvaluate = rpnEvaluate.Holiday(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "CALENDAR")
                        { RPNEvaluate = rpnEvaluate.Function_Calendar(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WORKINGDAY")
                        { RPNEvaluate = rpnEvaluate.WorkingDay(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE<")
                        { RPNEvaluate = rpnEvaluate.DateLower(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE>")
                        { RPNEvaluate = rpnEvaluate.DateGreater(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE=")
                        { RPNEvaluate = rpnEvaluate.DateEqual(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOW")
                        { rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0).Ticks)).ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOUR")
                        { rpnEvaluate.Push(DateTime.Now.Hour.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MINUTE")
                        { rpnEvaluate.Push(DateTime.Now.Minute.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "BEFOREYESTERDAY")
                        { rpnEvaluate.Push(DateTime.Today.AddDays(-2).Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YESTERDAY")
                        { rpnEvaluate.Push(DateTime.Today.AddDays(-1).Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY")
                        { rpnEvaluate.Push(DateTime.Today.Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY_NOYEAR")
                        { rpnEvaluate.Push(DateTime.Today.AddYears(1 - DateTime.Today.Year).Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DAY")
                        { rpnEvaluate.Push(DateTime.Today.Day.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONTH")
                        { rpnEvaluate.Push(DateTime.Today.Month.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YEAR")
                        { rpnEvaluate.Push(DateTime.Today.Year.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TOMORROW")
                        { rpnEvaluate.Push(DateTime.Today.AddDays(1).Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AFTERTOMORROW")
                        { rpnEvaluate.Push(DateTime.Today.AddDays(2).Ticks.ToString()); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONDAY")
                        { rpnEvaluate.Push("1"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TUESDAY")
                        { rpnEvaluate.Push("2"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WEDNESDAY")
                        { rpnEvaluate.Push("3"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "THURSDAY")
                        { rpnEvaluate.Push("4"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FRIDAY")
                        { rpnEvaluate.Push("5"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SATURDAY")
                        { rpnEvaluate.Push("6"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SUNDAY")
                        { rpnEvaluate.Push("7"); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "EVERYMINUTE")
                        { RPNEvaluate = rpnEvaluate.EveryMinute(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "+")
                        { RPNEvaluate = rpnEvaluate.Function_Sum(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "-")
                        { RPNEvaluate = rpnEvaluate.Function_Sub(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "*")
                        { RPNEvaluate = rpnEvaluate.Function_Mul(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "/")
                        { RPNEvaluate = rpnEvaluate.Function_Div(); }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "ABS")
                        { RPNEvaluate = rpnEvaluate.Function_Abs(); }
                        else if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[arrayRPNFieldsPosition]))
                        {
                            //Indirizzo
                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                        }
                        else//altrimenti provvedo a convertire date, ore e numeri con il punto per i decimali
                        {
                            // Literals are classified by their '-' and ':' parts; any conversion
                            // failure in this branch pushes the token unchanged.
                            string[] dateParts = arrayRPNFields[arrayRPNFieldsPosition].Split('-');
                            try
                            {
                                if (dateParts.Length == 3)
                                {//Data puntuale "dd-MM-yyyy"
                                    // Three dash parts form a full date, parsed with the
                                    // ITCultureInfo culture and pushed as ticks.
                                    DateTime date = Convert.ToDateTime(arrayRPNFields[arrayRPNFieldsPosition], BIG.Static.BIG.ITCultureInfo());
                                    rpnEvaluate.Push(date.Ticks.ToString());
                                }
                                else if (dateParts.Length == 2)
                                {//Data annualmente ripetitiva "dd-MM"
                                    // Two parts are day and month in the current year, so "25-12"
                                    // gives day 25 of month 12 this year. "31-02" throws, and so
                                    // does a negative number such as "-5" (parts "" and "5"); in
                                    // both cases the raw token is pushed.
                                    DateTime date = new DateTime(DateTime.Now.Year, Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[0]));
                                    rpnEvaluate.Push(date.Ticks.ToString());
                                }
                                else if (dateParts.Length < 2)
                                {
                                    string[] hourParts = arrayRPNFields[arrayRPNFieldsPosition].Split(':');
                                    // Seconds are ignored, so "07:30:45" and "07:30" both push the
                                    // ticks of 07:30.
                                    if (hourParts.Length == 3)
                                    {//Ora puntuale "HH:mm:ss"
                                        try
                                        {
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(hourParts[0]), Convert.ToInt32(hourParts[1]), 0).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else if (hourParts.Length == 2)
                                    {//Ora puntuale "HH:mm"
                                        try
                                        {
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(hourParts[0]), Convert.ToInt32(hourParts[1]), 0).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else
                                    {//Solo per gli indirizzi è possibile scrivere dei valori double per rappresentare XYZ
                                        //per gli altri casi non lo è più poichè spesso non è chiaro il loro utilizzo successivo
                                        //es. HH 8.3   => si converte a 8:20
                                        //es. dd-MM 10.6  => si converte a 10-06
                                        //es. dd-MM-yyyy 5.9.2009  => si converte a 05-09-2009
                                        try
                                        {
                                            // Other tokens are parsed with the invariant culture,
                                            // so "8.3" is 8.3 on any machine. ToString then uses
                                            // the current culture, and Replace turns a ',' decimal
                                            // mark back into '.'. Non-numeric text is pushed
                                            // unchanged by the catch.
                                            double doubleValue = Convert.ToDouble(arrayRPNFields[arrayRPNFieldsPosition], CultureInfo.InvariantCulture);
                                            rpnEvaluate.Push(doubleValue.ToString().Replace(",", "."));
                                        }
                                        catch (Exception)
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                            }

                        }

                        // The failing token's position and text are logged; the loop then ends
                        // because RPNEvaluate is false.
                        if (!RPNEvaluate)
                        {
                            _logger?.LogAlways(" Check logic condition function syntax: wrong parameter index " + arrayRPNFieldsPosition.ToString() + " (" + arrayRPNFields[arrayRPNFieldsPosition] + ")!", null, null);
                        }

                        arrayRPNFieldsPosition++;
                    }

                    // A complete expression reduces to one value: "X 20 >" leaves one item, while
                    // "X 20" leaves two, is logged, and leaves EvaluationValue empty.
                    if (rpnEvaluate.StackCount != 1)
                    {
                        _logger?.LogAlways("Error occured during logic evaluation! Check logic function syntax! (rpnEvaluate.StackCount = " + rpnEvaluate.StackCount.ToString() + ")", null, null);
                        RPNEvaluate = false;
                    }
                    else
                    {
                        if (RPNEvaluate)
                        {
                            EvaluationValue = rpnEvaluate.Pop();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from evaluator functions are logged with the expression and the
                    // token position.
                    _logger.Log((int)BIGLoggingKind.Error, this.GetType().Name, "BIGLogicEvaluateCycle - Evaluation loop " +
                                                                                      " - Logic  " + LogicFunctionToEvaluate + " - arrayRPNFieldsPosition=" + arrayRPNFieldsPosition.ToString(), e.Message);
                }
            }
            catch (Exception ex)
            {
                // Reached when the expression itself is null, since Split then throws before the
                // inner try.
                _logger.Log((int)BIGLoggingKind.Error, this.GetType().Name, "BIGLogicEvaluateCycle - Logic " + LogicFunctionToEvaluate, ex.Message);
            }
        }

        /// <summary>
        /// Allarme da risolvere successivamente
        /// </summary>
        /// <param name="IDBigLogicLog"></param>
        /// <param name="IDBIGLogic"></param>
        /// <param name="Username"></param>
        /// <param name="Note"></param>
        /// <param name="Workstation"></param>
        public void OnAlarmWorkingOver(int IDBigLogicLog, int IDBIGLogic, string Username, string Note, string Workstation)
        {
            Exception e = default(Exception);
            BIGLogicDB bigLogic = default(BIGLogicDB);
            if (bigQuery.GetBIGLogicByID(IDBIGLogic, out bigLogic, out e))
            {
                // With no log ID given, the oldest open row of the logic (state below
                // lsArchivedFalse, ordered by TimeStamp) is used. TryParse leaves 0 when there is
                // none, and then no row is updated.
                if (IDBigLogicLog < 1)
                {
                    int.TryParse(bigQuery.GetScalarRequestValue("SELECT TOP 1 ID FROM [BIGLOGICS_LOG] WHERE [ID_BIGLogic]=" + IDBIGLogic.ToString() + " AND [STATE]<" + ((int)LogicState.lsArchivedFalse).ToString() + " ORDER BY [TimeStamp]"), out IDBigLogicLog);
                }

                if (IDBigLogicLog > 0)
                {
                    string archiveNote = Note;
                    // Rows of this logic in state lsArchivedTrue with a higher ID move to
                    // lsResolvedLater as System. The chosen row then gets the same state with the
                    // user's name; both carry the caller's note.
                    bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsResolvedLater).ToString() + ",SolveLater_Notes='" + Conversion.StrToSQL(archiveNote) + "',SolveLater_TimeStamp=GETDATE(),SolveLater_Username='System' WHERE ID_BIGLOGIC=" + bigLogic.ID.ToString() + " AND STATE=" + ((int)LogicState.lsArchivedTrue).ToString() + " AND ID>" + IDBigLogicLog.ToString() + ";", 30);
                    bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS_LOG SET STATE=" + ((int)LogicState.lsResolvedLater).ToString() + ",SolveLater_Notes='" + Conversion.StrToSQL(Note) + "',SolveLater_TimeStamp=GETDATE(),SolveLater_Username='" + Conversion.StrToSQL(Username) + "' WHERE ID=" + IDBigLogicLog.ToString() + ";", 30);
                }

                // View commands are queued for the request thread.
                if (bigLogic.ViewCommands.Length > 0)
                {
                    ExecBIGLogicViewCommands(bigLogic.ID);
                }

                long idReservationTmp = 0;
                // Sent whenever the logic exists, even when no log row changed; the value carried
                // is the logic ID.
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_SOLVELATER", IDBIGLogic, 0, "STRING", out idReservationTmp);
            }
        }
        #endregion ScenarioManagerBIGLogic

        /// <summary>
        /// Evento albero elementi popolato
        /// </summary>
        public void OnEventTreePopulated()
        {
            try
            {
                // LoadBIGLogics catches its own exceptions, so the evaluation timer is started
                // here even when the load failed or was skipped because another load was running.
                LoadBIGLogicsCollectionFromDB();
                timerEvaluateLogic.Start();
            }
            catch (Exception e)
            {
                _logger?.LogException(e);

            }
        }

        /// <summary>
        /// Scatena il metodo di gestione dell'indirizzo aggiornato sulle logiche custom e macro
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        public void OnEventAddressUpdatedForMacroAndCustomLogic(string InstanceGUID, string Address, string Value)
        {
            if (customLogicManager != null)
            {
                // Each update runs on its own new thread so the caller is not blocked; successive
                // updates for one address have no guaranteed order.
                var currentSubThread = new Thread(() =>
                {
                    this.customLogicManager.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                });
                currentSubThread.Start();
            }
        }

        /// <summary>
        /// Evento aggiornamento Address su BigServer
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value)
        {
            try
            {
                if (InstanceGUID != null && Address != null)
                {
                    // The key is AddressJoin(Address, InstanceGUID) in upper case, so a logic's
                    // AddressesInLogic must hold keys in this same form for Contains to match.
                    string addressKey = BIG.Static.BIG.AddressJoin(Address, InstanceGUID).ToUpper();
                    if (listBIGLogics != null && listBIGLogics.Count > 0)
                    {
                        for (int i = 0; i < listBIGLogics.Count; i++)
                        {
                            // ReservedAddress logics are excluded, and the others react only when
                            // they reference the updated key.
                            if (listBIGLogics[i].Kind != BIGLogicKind.ReservedAddress
                                    && listBIGLogics[i].ContainAddresses
                                    && listBIGLogics[i].AddressesInLogic.Contains(addressKey))
                            {
                                // The logic is copied to a local so each thread gets its own logic
                                // rather than the shared loop index, which keeps changing.
                                var currentLogic = listBIGLogics[i];
                                var currentSubThread = new Thread(() =>
                                {
                                    currentLogic.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                                });
                                // One new thread is started per matching logic per update.
                                currentSubThread.Start();
                            }
                        }
                    }

                    if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
                    {
                        for (int i = 0; i < listBIGLogicsReset.Count; i++)
                        {
                            //controllo se è una logica di RESET
                            if (listBIGLogicsReset[i].ContainAddresses
                                    && listBIGLogicsReset[i].AddressesInLogic.Contains(addressKey))
                            {
                                // Reset logics are matched the same way, but without the Kind
                                // filter.
                                var currentLogic = listBIGLogicsReset[i];
                                var currentSubThread = new Thread(() =>
                                {
                                    currentLogic.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                                });
                                currentSubThread.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger?.LogException(e);
            }
        }

        /// <summary>
        /// Evento di valutazione logiche con cambio di stato
        /// </summary>
        private void EvaluateBIGLogics()
        {
            try
            {
                //Evaluate BIGLogics
                if (listBIGLogics != null && listBIGLogics.Count > 0)
                {
                    for (int i = 0; i < listBIGLogics.Count; i++)
                    {
                        // Only logics flagged FirstEvaluation and not WaitingForTimer are
                        // evaluated, so after a reload this reaches the logics CopyLogicData has
                        // just flagged.
                        if (listBIGLogics[i].FirstEvaluation && !listBIGLogics[i].WaitingForTimer)
                        {
                            listBIGLogics[i].Evaluate(true);
                        }
                    }
                }

                //Evaluate BIGLogics reset
                if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
                {
                    for (int i = 0; i < listBIGLogicsReset.Count; i++)
                    {
                        if (listBIGLogicsReset[i].FirstEvaluation && !listBIGLogicsReset[i].WaitingForTimer)
                        {
                            listBIGLogicsReset[i].Evaluate(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);
            }
        }

        /// <summary>
        /// Carica il dll per le logiche Macro (Custom Assembly)
        /// </summary>
        public void LoadMacroDLL()
        {
        }

        /// <summary>
        /// Carica il dll Custom Logic (Custom Assembly)
        /// </summary>
        public void LoadCustomLogicDLL()
        {
            // The old manager is disposed before the replacement is built. The field is volatile,
            // so other threads read the new instance once it is assigned.
            this.customLogicManager.Dispose();
            this.customLogicManager = new BIGCustomLogicEvaluationManager(ref _logger, ref bigQuery, ref bigSrv3, customLogic_Macro_DLLDirectory);
        }

        /// <summary>
        /// Ciclo di elaborazione del thread di gestione dei comandi, ovvero le esecuzioni sulle logiche
        /// </summary>
        private void HandleLogicRequestCommands()
        {
            // Each pass takes at most one request and then sleeps 500 ms, so ten queued requests
            // need about five seconds to drain.
            while (_executeRequestThread.IsAlive)
            {
                LogicRequest currentLogicRequest = null;
                try
                {
                    // Requests wait while logics are loading, so none runs against a list that is
                    // being rebuilt.
                    if (!loadingLogics && logicRequest != null && logicRequest.Count > 0)
                    {
                        lock (logicRequestLock)
                        {
                            // Oldest request first: the head is read and removed under the lock.
                            currentLogicRequest = logicRequest[0];
                            logicRequest.RemoveAt(0);
                        }

                        // Stop can leave the list null; an empty list here lets the lookup below
                        // fall back to the database.
                        listBIGLogics = listBIGLogics ?? new List<BIGLogic>();

                        // LoadBIGLogics locks the same list object, so a request does not run in
                        // the middle of a reload's changes.
                        lock (listBIGLogics)
                        {
                            int IndexLogic = listBIGLogics.FindIndex(logic => logic.ID == currentLogicRequest.IDBIGLogicDB);
                            // A logic missing from memory is read from the database and added with
                            // the usual three handlers, whatever its Active flag.
                            if (IndexLogic < 0)
                            {
                                _logger.Log((int)BIGLoggingKind.Error, "ExecuteBIGLogicCommands: Logic ID " + currentLogicRequest.IDBIGLogicDB.ToString() + " not found in listBIGLogics: try to reload it from LOGICS table...");

                                BIGLogicDB bigLogic = default(BIGLogicDB);
                                Exception e = default(Exception);

                                if (bigQuery.GetBIGLogicByID(currentLogicRequest.IDBIGLogicDB, out bigLogic, out e))
                                {
                                    BIGLogic NewLogic = new BIGLogic(ref _logger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, ref listBIGCalendars);
                                    CopyLogicData(NewLogic, bigLogic);

                                    NewLogic.ScenarioExecutionRequest += BIGLogic_ScenarioExecutionRequest;
                                    NewLogic.OnEvaluationEnd += BIGLogic_OnEvaluationEnd;
                                    NewLogic.OnNotificationRequest += BIGLogic_OnNotificationRequest;

                                    listBIGLogics.Add(NewLogic);
                                }
                                else
                                {
                                    _logger?.LogAlways(string.Format("ExecuteBIGLogicCommands: Logic ID {0} not found in LOGICS table!", currentLogicRequest.IDBIGLogicDB), null, null);
                                }
                            }

                            // Searched again because the logic may have just been added.
                            IndexLogic = listBIGLogics.FindIndex(logic => logic.ID == currentLogicRequest.IDBIGLogicDB);
                            if (IndexLogic > -1)
                            {
                                _logger?.LogAlways(string.Format("EXECUTING LOGIC ID {0} COMMANDS", currentLogicRequest.IDBIGLogicDB), null, null);
                                ExecuteLogicsCommandAndScenarioRequests(IndexLogic, currentLogicRequest);
                            }
                            else
                            {
                                _logger?.LogAlways(string.Format("ExecuteBIGLogicCommands: Unable to run Logic ID {0} not found in listBIGLogics and not present in LOGICS table!!!", currentLogicRequest.IDBIGLogicDB), null, null);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The logic ID is logged when a request had already been taken from the queue.
                    if (currentLogicRequest != null)
                        this._logger?.LogError(e.Message, this.GetType().Name, $"ExecuteBIGLogicCommands (Logic ID {currentLogicRequest.IDBIGLogicDB})");
                    else
                        this._logger?.LogException(e);

                }
                finally
                {
                    // The pause is in finally, so the loop also waits after an error instead of
                    // spinning.
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Esegue i comandi o gli scenari inviati da WCS tramite la sezione delle comunicazioni o di view
        /// </summary>
        /// <param name="IndexLogic"></param>
        /// <param name="LogicRequest"></param>
        private void ExecuteLogicsCommandAndScenarioRequests(int IndexLogic, LogicRequest LogicRequest)
        {
            try
            {
                // Execute sets the value true and processes the change with the caller's
                // reservation and environment; a DateActivation logic ignores its reservation
                // state for this one call only. Stop sets false with zero IDs, and Reset and View
                // run the logic's own command lists. Any other kind does nothing.
                switch (LogicRequest.Request)
                {
                    case LogicRequestKind.Execute:
                        this.listBIGLogics[IndexLogic].CurrentValue = true;
                        if (listBIGLogics[IndexLogic].Kind == BIGLogicKind.DateActivation)
                        {
                            this.listBIGLogics[IndexLogic].IgnoreReservationState = true;
                        }

                        this.listBIGLogics[IndexLogic].LogicEvaluationValueChange(LogicRequest.IDReservation, LogicRequest.IDEnvironment);
                        this.listBIGLogics[IndexLogic].IgnoreReservationState = false;
                        break;
                    case LogicRequestKind.Stop:
                        this.listBIGLogics[IndexLogic].CurrentValue = false;
                        this.listBIGLogics[IndexLogic].LogicEvaluationValueChange(0, 0);
                        break;
                    case LogicRequestKind.Reset:
                        this.listBIGLogics[IndexLogic].ExecBIGLogicResetCommands();
                        break;
                    case LogicRequestKind.View:
                        this.listBIGLogics[IndexLogic].ExecBIGLogicViewCommands();
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);

            }
        }

        /// <summary>
        /// Generazione report su intervallo
        /// </summary>
        /// <param name="MailObject"></param>
        /// <param name="MailBody"></param>
        /// <param name="MailReceivers"></param>
        /// <param name="IDReport"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        /// <param name="Granularity"></param>
        public void GenerateXLSReportInRange(string MailObject, string MailBody, string MailReceivers, int IDReport, DateTime DateFrom, DateTime DateTo, int Granularity)
        {
            BIGCustomsXLSXDB report = default(BIGCustomsXLSXDB);
            var rows = new List<BIGReportRow>();
            if (bigQuery.GetCustomXLSXByID(IDReport, out report))
            {
                bool mustSend = false;
                // Granularity above 80 takes the period branch. Any other value is cast to
                // Time_UM, and data is gathered per period for each cell's address.
                if (Granularity > 80)
                {//periodi
                    mustSend = bigQuery.GenerateXLSReport(IDReport, DateFrom, DateTo, out rows);
                }
                else
                {
                    var periodUm = "";
                    List<BIGCustomXLSXCellDB> CustomXLSXCells = default(List<BIGCustomXLSXCellDB>);
                    if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, out CustomXLSXCells))
                    {
                        // Addresses are index-aligned with the cells; a cell whose address is not
                        // found leaves null in its slot.
                        string[] addreses = new string[CustomXLSXCells.Count];
                        for (int i = 0; i < CustomXLSXCells.Count; i++)
                        {
                            BIGAddressDB address = null;
                            if (bigQuery.GetAddressByID(CustomXLSXCells[i].IDAddress, out address))
                            {
                                // The format is InstanceGUID, an underscore, then the address.
                                addreses[i] = address.InstanceGUID + "_" + address.Address;
                            }
                        }

                        mustSend = bigQuery.ElaboratePeriodEnergy(addreses, DateFrom, DateTo, (Time_UM)Granularity, out periodUm, out rows);
                    }
                }

                // Each call gets its own temp folder named by a new GUID, so concurrent reports do
                // not collide.
                var tempFolderName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    Directory.CreateDirectory(tempFolderName);
                    // The name is DateTo as yyyy-MM-dd_HHmmss_, then the report name, an
                    // underscore and the template's file name.
                    string filename = DateTo.ToString("yyyy-MM-dd_HHmmss_") + report.Name + "_" + report.Filename;
                    string tempPathFilename = Path.Combine(tempFolderName, filename);
                    // The stored template bytes become the working file that is filled below.
                    System.IO.File.WriteAllBytes(tempPathFilename, report.Filecontent);
                    FileInfo resultFile = new FileInfo(tempPathFilename);
                    //creazione file xlsx a partire dal file di template base
                    bool errorInWrithingCells = false;
                    if (resultFile.Exists)
                    {
                        using (SpreadsheetDocument document = SpreadsheetDocument.Open(tempPathFilename, true))
                        {
                            var worksheetPart = OpenXML.GetFirstWorksheet(document);
                            if (worksheetPart != null)
                            {
                                List<BIGCustomXLSXCellDB> CustomXLSXCells = null;
                                if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, out CustomXLSXCells))
                                {
                                    // Row i of the data goes to sheet row FirstDayRow + i in each
                                    // cell's column, and value c of a row goes to cell c.
                                    // FirstDayRow 5 and i 2 write row 7.
                                    for (int i = 0; i < rows.Count; i++)
                                    {
                                        {
                                            double result;

                                            for (int c = 0; c < CustomXLSXCells.Count; c++)
                                            {
                                                try
                                                {
                                                    _logger.Log((int)BIGLoggingKind.Debug, " writing " + CustomXLSXCells[c].Column + ((uint)(CustomXLSXCells[c].FirstDayRow + i)).ToString() + " with value " + rows[i].CellValue(c) + " (" + double.TryParse(rows[i].CellValue(c), out result).ToString() + ")");
                                                    // When no existing cell can be set, a cell is
                                                    // created with the value.
                                                    if (!OpenXML.SetCellValue(worksheetPart.Worksheet, CustomXLSXCells[c].Column, (uint)(CustomXLSXCells[c].FirstDayRow + i), rows[i].CellValue(c)))
                                                    {
                                                        OpenXML.CreateCellWithValue(worksheetPart.Worksheet, CustomXLSXCells[c].Column, (uint)(CustomXLSXCells[c].FirstDayRow + i), rows[i].CellValue(c));
                                                    };
                                                }
                                                catch (Exception)
                                                {
                                                    // The first write failure stops writing for all
                                                    // remaining cells and rows; what was written so far
                                                    // is still saved.
                                                    errorInWrithingCells = true;
                                                    break;
                                                }
                                            }
                                            if (errorInWrithingCells) break;
                                        }
                                    }
                                }

                                //siccome i parametri di protezione lasciano solo gli input cella modificabili non dovrebbero arrivare errori nella scrittura cella e nel salvataggio
                                worksheetPart.Worksheet.Save();
                            }
                        }

                        // Sent only when data generation reported true. The filled file is passed
                        // as an existing file, with no rows and an empty SendToMail, so only
                        // MailReceivers get it.
                        if (mustSend)
                        {
                            SendReport(null, IDReport, MailObject, MailBody, MailReceivers, DateTo, "", report.Name, report.Description, tempPathFilename);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _logger.Log((int)BIGLoggingKind.Error, "   Unable to find report with ID " + IDReport.ToString());
            }
        }

        /// <summary>
        /// Generazione report su intervallo
        /// </summary>
        /// <param name="MailReceivers"></param>
        /// <param name="IDReport"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        /// <param name="Granularity">Vedi ENUM BIGTimeUM</param>
        public void GenerateReportInRange(string MailObject, string MailBody, string MailReceivers, int IDReport, DateTime DateFrom, DateTime DateTo, int Granularity)
        {
            BIGReportDB report = default(BIGReportDB);
            if (bigQuery.GetBIGReportByID(IDReport, out report))
            {
                var rows = new List<string>();
                bool mustSend = false;
                // Above 80 the report's own query builds the rows. Otherwise Granularity is cast
                // to Time_UM, and data-logger rows are turned into CSV text.
                if (Granularity > 80)
                {//periodi
                    mustSend = bigQuery.GenerateReport(IDReport, DateFrom, DateTo, out rows);
                }
                else//datalogger
                {
                    var periodUm = "";
                    List<BIGReportColumnDB> bigReportColumns = default(List<BIGReportColumnDB>);
                    if (bigQuery.GetBIGReportColumnsByWhereClause("ID_REPORT=" + IDReport.ToString(), out bigReportColumns))
                    {
                        string[] addreses = new string[bigReportColumns.Count];
                        for (int i = 0; i < bigReportColumns.Count; i++)
                        {
                            // Addresses are built as InstanceGUID_Address from the report columns,
                            // index-aligned with them.
                            addreses[i] = bigReportColumns[i].AddressInstanceGUID + "_" + bigReportColumns[i].AddressAddress;
                        }

                        List<BIGReportRow> dataLoggerRows = default(List<BIGReportRow>);
                        mustSend = bigQuery.ElaboratePeriodEnergy(addreses, DateFrom, DateTo, (Time_UM)Granularity, out periodUm, out dataLoggerRows);

                        for (int r = 0; r < dataLoggerRows.Count; r++)
                        {
                            // Each row starts with the start date, start time, end date and end
                            // time separated by ';', then one field per cell, so two cells give
                            // six fields. The '/' in the date format is replaced by the current
                            // culture's date separator.
                            string datalogRow = dataLoggerRows[r].StartRange.ToString("dd/MM/yyyy") + ";" + dataLoggerRows[r].StartRange.ToString("HH:mm:ss") + ";" + dataLoggerRows[r].EndRange.ToString("dd/MM/yyyy") + ";" + dataLoggerRows[r].EndRange.ToString("HH:mm:ss");
                            for (int c = 0; c < dataLoggerRows[r].CellsCount; c++)
                            {
                                datalogRow += ";" + dataLoggerRows[r].CellValue(c).ToString();
                            }
                            rows.Add(datalogRow);
                        }
                    }
                }

                if (mustSend)
                {
                    // The report's SendToMail list is merged into the receivers inside SendReport.
                    SendReport(rows, IDReport, MailObject, MailBody, MailReceivers, DateTo, report.SendToMail, report.Name, report.Description);
                }
            }
            else
            {
                _logger.Log((int)BIGLoggingKind.Error, "   Unable to find report with ID " + IDReport.ToString());
            }
        }

        public void SaveReportOnFile(List<string> rows, int IDReport, string MailObject, string MailBody, string MailReceivers, DateTime DateTo, string SendToMail, string ReportName, string ReportDescription,
            out string fileName, out string fileReport, string AlredyCreatedFileName = "")
        {

            // Both outputs are empty until a file name is built, and stay empty if the temp folder
            // cannot be created.
            fileName = "";
            fileReport = "";
            try
            {
                //creazione CSV
                var tempFolderName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    Directory.CreateDirectory(tempFolderName);
                    // The name is DateTo as yyyy-MM-dd_HHmmss_, then the report name without
                    // spaces, then ".csv".
                    fileName = DateTo.ToString("yyyy-MM-dd_HHmmss_") + ReportName.Replace(" ", "") + ".csv";
                    fileReport = Path.Combine(tempFolderName, fileName);
                    // With no existing file, rows are written one per line. Otherwise rows are
                    // ignored and the given path is returned, while fileName still holds the
                    // CSV-style name used in logs.
                    if (AlredyCreatedFileName == "")
                    {
                        System.IO.File.WriteAllLines(fileReport, rows);
                    }
                    else
                    {
                        fileReport = AlredyCreatedFileName;
                    }
                    this._logger.Log((int)BIGLoggingKind.Debug, "Generate Report " + IDReport.ToString() + ": SAVED FILE IN PATH '" + fileReport);
                    if (reportSaveOnDisk)
                    {
                        // A failure to create the folder is logged; the Exists check below then
                        // fails, and the file stays where it is.
                        if (!Directory.Exists(reportSaveOnDiskFolder))
                        {
                            try
                            {
                                Directory.CreateDirectory(reportSaveOnDiskFolder);
                            }
                            catch (Exception ex)
                            {
                                this._logger.Log((int)BIGLoggingKind.Error, "Generate Report " + IDReport.ToString() + ": Unable to create folder '" + reportSaveOnDiskFolder + "' for report files, exception: " + ex.Message);
                            }
                        }
                        if (Directory.Exists(reportSaveOnDiskFolder))
                        {
                            FileInfo resultFile = new FileInfo(fileReport);
                            // The copy overwrites a file of the same name, and the path is joined
                            // with a backslash.
                            resultFile.CopyTo(reportSaveOnDiskFolder + @"\" + resultFile.Name, true);
                            // The returned path now points at the copy, so the temp folder no
                            // longer holds the file and the finally block deletes that folder.
                            fileReport = reportSaveOnDiskFolder + @"\" + resultFile.Name;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors here are logged and not rethrown; the caller gets whatever outputs
                    // were set before the failure.
                    this._logger.Log((int)BIGLoggingKind.Error, this.GetType().Name, "GenerateReport ID=" + IDReport.ToString(), ex.Message);
                }
                finally
                {
                    try
                    {
                        // The temp folder is removed unless the returned file still lies in it,
                        // in which case SendReport removes it after use. A failure to delete it
                        // is ignored.
                        if (!fileReport.StartsWith(tempFolderName))
                        {
                            Directory.Delete(tempFolderName, true);
                        }
                    }
                    catch { }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// no param AlredyCreatedFileName
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="IDReport"></param>
        /// <param name="MailObject"></param>
        /// <param name="MailBody"></param>
        /// <param name="MailReceivers"></param>
        /// <param name="DateTo"></param>
        /// <param name="SendToMail"></param>
        /// <param name="ReportName"></param>
        /// <param name="ReportDescription"></param>
        public void SendReport(List<string> rows, int IDReport, string MailObject, string MailBody, string MailReceivers, DateTime DateTo, string SendToMail, string ReportName, string ReportDescription, string AlredyCreatedFileName = "")
        {
            try
            {
                try
                {
                    string fileName = "";
                    string filePath = "";
                    // The characters : ' * / ? % & are removed so the name fits in a file name.
                    // "Energy 1/2" becomes "Energy 12" here and "Energy12" once SaveReportOnFile
                    // drops the spaces.
                    ReportName = ReportName.Replace(":", "").Replace("'", "").Replace("*", "").Replace("/", "").Replace("?", "").Replace("%", "").Replace("&", "");
                    SaveReportOnFile(rows, IDReport, MailObject, MailBody, MailReceivers, DateTo, SendToMail, ReportName, ReportDescription,
                        out fileName, out filePath, AlredyCreatedFileName);

                    //upload FTP
                    if (reportUploadFTP)
                    {
                        // The uploaded path is the disk copy when one was made, else the temp
                        // file.
                        if (!BIG.Static.FTP.UploadFileToFTPServer(reportUploadFTPHost, reportUploadFTPPort, reportUploadFTPUser, reportUploadFTPPassword, filePath))
                        {
                            _logger.Log((int)BIGLoggingKind.Error, "Generate Report " + IDReport.ToString() + ": unable to upload report file '" + fileName + "' to FTP " + reportUploadFTPHost);
                        }
                    }
                    //invio
                    if (MailReceivers.Length > 0)
                    {
                        //invio eamil
                        List<Attachment> attachsAlarmsGrid = new List<Attachment>();
                        attachsAlarmsGrid.Add(new Attachment(filePath));

                        var destinations = MailReceivers;
                        if (SendToMail.Length > 0)
                        {
                            foreach (string mail in SendToMail.Split(';'))
                            {
                                if (!destinations.Contains(mail))
                                {
                                    if (destinations.Length > 0 && !destinations.EndsWith(";"))
                                    {
                                        destinations = destinations + ";";
                                    }
                                    destinations = destinations + mail;
                                }
                            }
                        }

                        if (destinations.Length > 0)
                        {
                            // An empty subject and body fall back to the report name and
                            // description.
                            if (MailObject == "")
                            {
                                MailObject = ReportName;
                            }
                            if (MailBody == "")
                            {
                                MailBody = ReportDescription;
                            }
                            if (!BIG.Static.Mail.SendMailWithAttachments(emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword,
                                                                                            emailSenderName, emailSenderMail, destinations,
                                                                                            MailObject, MailBody, MailPriority.Normal, ref attachsAlarmsGrid,
                                                                                            emailEnableSSL, emailEnableTSL))
                            {
                                _logger.Log((int)BIGLoggingKind.Error, "Generate Report " + IDReport.ToString() + ": unable to send email with report file '" + fileName + "' to '" + destinations + "'");
                            }
                        }

                        // Attachments are disposed after sending so the file is no longer held
                        // open when its folder is removed below.
                        if (attachsAlarmsGrid != null)
                        {
                            for (int i = 0; i < attachsAlarmsGrid.Count; i++)
                            {
                                attachsAlarmsGrid[i].Dispose();
                            }

                            attachsAlarmsGrid.Clear();
                            attachsAlarmsGrid = null;
                        }
                    }

                    // A CSV left in its temp folder by SaveReportOnFile is removed once used.
                    Guid tempFolderGuid;
                    // The three checks are no pre-made file, a path under the system temp folder,
                    // and a parent folder named as a GUID. Together they match only the folder
                    // SaveReportOnFile creates, so a copy saved on disk fails them and is kept.
                    if (AlredyCreatedFileName == "" && filePath.StartsWith(Path.GetTempPath())
                        && Guid.TryParse(Path.GetFileName(Path.GetDirectoryName(filePath)), out tempFolderGuid))
                    {
                        try
                        {
                            Directory.Delete(Path.GetDirectoryName(filePath), true);
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log((int)BIGLoggingKind.Error, this.GetType().Name, "GenerateReport ID=" + IDReport.ToString(), ex.Message);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Generazione report
        /// </summary>
        /// <param name="MailReceivers"></param>
        /// <param name="IDReport"></param>
        public void GenerateReport(string MailObject, string MailBody, string MailReceivers, int IDReport)
        {
            BIGReportDB report = default(BIGReportDB);
            if (bigQuery.GetBIGReportByID(IDReport, out report))
            {
                // The range stays MinValue for a PeriodUM not handled below.
                DateTime DateFrom = DateTime.MinValue;
                DateTime DateTo = DateTime.MinValue;
                DateTime dtNow = DateTime.Now;
                switch (report.PeriodUM)
                {
                    // Covers the last Period whole days before today. With Period 3, DateTo is
                    // yesterday at 23:59:59 and DateFrom is three days ago at 00:00:00.
                    case Time_UM.Days:
                        {
                            //backone di P giorni
                            dtNow = dtNow.AddDays(-1);
                            DateTo = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 23, 59, 59);
                            dtNow = dtNow.AddDays(-1 * (report.Period - 1));
                            DateFrom = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 0, 0, 0);
                        }
                        break;
                    // Covers the last Period whole hours. At 10:25 with Period 2, DateTo is
                    // 09:59:59 and DateFrom is 08:00:00 of the same day.
                    case Time_UM.Hours:
                        {
                            //backone di P ore
                            dtNow = dtNow.AddHours(-1);
                            DateTo = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, 59, 59);
                            dtNow = dtNow.AddHours(-1 * (report.Period - 1));
                            DateFrom = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, 0, 0);
                        }
                        break;
                    // Same pattern for minutes: at 10:25:40 with Period 5, DateTo is 10:24:59 and
                    // DateFrom is 10:20:00.
                    case Time_UM.Minutes:
                        {
                            dtNow = dtNow.AddMinutes(-1);
                            DateTo = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, 59);
                            dtNow = dtNow.AddMinutes(-1 * (report.Period - 1));
                            DateFrom = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, 0);
                        }
                        break;
                    // Covers the last Period whole months. With Period 2, DateFrom is the first
                    // day of the month two before the current one, and DateTo is the last day of
                    // last month at 23:59:59.
                    case Time_UM.Months:
                        {
                            //backone di P mesi
                            dtNow = dtNow.AddMonths(-1);
                            DateTo = new DateTime(dtNow.Year, dtNow.Month, DateTime.DaysInMonth(dtNow.Year, dtNow.Month), 23, 59, 59);
                            dtNow = dtNow.AddMonths(-1 * (report.Period - 1));
                            DateFrom = new DateTime(dtNow.Year, dtNow.Month, 1, 0, 0, 0);

                        }
                        break;
                    // Weeks run Monday to Sunday. dtNow moves back to the most recent Sunday
                    // before today: (int)DayOfWeek counts from Sunday = 0, and on a Sunday it
                    // moves back 7. On a Wednesday it moves back 3 days, and with Period 1
                    // DateFrom is the Monday six days before that Sunday.
                    case Time_UM.Weeks:
                        {
                            //backone di P settimane
                            if (dtNow.DayOfWeek == System.DayOfWeek.Sunday)
                                dtNow = dtNow.AddDays(-7);
                            else
                            {
                                int FirstDayOfWeek = (int)dtNow.DayOfWeek - 0;
                                if (FirstDayOfWeek < 0) FirstDayOfWeek += 7;
                                dtNow = dtNow.AddDays(-1 * FirstDayOfWeek);
                            }

                            DateTo = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 23, 59, 59);
                            dtNow = dtNow.AddDays(-1 * (report.Period * 7 - 1));
                            DateFrom = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 0, 0, 0);
                        }
                        break;
                    // Covers the last Period whole calendar years, from 1 January to 31 December.
                    case Time_UM.Years:
                        {
                            dtNow = dtNow.AddYears(-1);
                            DateTo = new DateTime(dtNow.Year, 12, 31, 23, 59, 59);
                            dtNow = dtNow.AddYears(-1 * (report.Period - 1));
                            DateFrom = new DateTime(dtNow.Year, 1, 1, 0, 0, 0);
                        }
                        break;
                }
                // 90 is above 80, so a range built here always goes through the report's own row
                // query.
                GenerateReportInRange(MailObject, MailBody, MailReceivers, IDReport, DateFrom, DateTo, 90);
            }
            else
            {
                _logger.Log((int)BIGLoggingKind.Error, "   Unable to find report with ID " + IDReport.ToString());
            }
        }

        /// <summary>
        /// Esecuzione BIGLogic ingresso
        /// </summary>
        /// <param name="IDBigLogic"></param>
        /// <param name="Value"></param>
        /// <param name="IDReservation"></param>
        /// <param name="IDEnvironment"></param>
        public void ExecBIGLogicCommandsAndScenarios(int IDBigLogic, bool Value, int IDReservation, int IDEnvironment)
        {
            try
            {
                _logger.Log((int)BIGLoggingKind.Error, "EXECUTION OF LOGIC ID " + IDBigLogic.ToString() + " RECEIVED");

                // The request is only queued: true becomes Execute and false becomes Stop, both
                // carrying the reservation and environment IDs to the request thread.
                if (Value)
                {
                    AddLogicRequestInList(IDBigLogic, LogicRequestKind.Execute, IDReservation, IDEnvironment);
                }
                else
                {
                    AddLogicRequestInList(IDBigLogic, LogicRequestKind.Stop, IDReservation, IDEnvironment);
                }
            }
            catch (Exception e)
            {
                _logger.Log((int)BIGLoggingKind.Error, GetType().Name, "ExecBIGLogicCommandsAndScenarios", e.Message);
            }
        }

        /// <summary>
        /// Esecuzione BIGLogic reset
        /// </summary>
        /// <param name="IDBigLogic"></param>
        public void ExecBIGLogicResetCommands(int IDBigLogic)
        {
            // Reset and view requests carry zero reservation and environment IDs.
            AddLogicRequestInList(IDBigLogic, LogicRequestKind.Reset);
        }

        /// <summary>
        /// Esecuzione BIGLogic visualizzazione
        /// </summary>
        /// <param name="IDBigLogic"></param>
        public void ExecBIGLogicViewCommands(int IDBigLogic)
        {
            AddLogicRequestInList(IDBigLogic, LogicRequestKind.View);
        }

        /// <summary>
        /// Inserisce eseguzione comandi in lista
        /// </summary>
        /// <param name="IDBigLogic"></param>
        /// <param name="LogicRequestKind"></param>
        /// <param name="IDReservation">Reservation ID</param>
        /// <param name="IDEnvironment">Environment ID</param>
        private void AddLogicRequestInList(int IDBigLogic, LogicRequestKind LogicRequestKind, int IDReservation = 0, int IDEnvironment = 0)
        {
            // Stop sets the list to null, so Start must run again before requests are added.
            lock (logicRequestLock)
            {
                logicRequest.Add(new LogicRequest(IDBigLogic, LogicRequestKind, IDReservation, IDEnvironment));
            }
            // The consumer thread is created lazily and started only when it is not already alive.
            if (_executeRequestThread == null)
            {
                _executeRequestThread = new Thread(HandleLogicRequestCommands);
            }

            if (!_executeRequestThread.IsAlive)
            {
                _executeRequestThread.Start();
            }
        }

        /// <summary>
        /// Rimuove la logica dalla lista di Timer intervallo di clock
        /// </summary>
        /// <param name="Logic"></param>
        private void RemoveLogicFromIntervalTimer(BIGLogic Logic)
        {
            // Any failure, such as INTERVAL as the first token or a non-numeric period, is
            // swallowed, and the logic stays on its timer.
            try
            {
                // With INTERVAL in the expression, the logic is removed from the timer whose
                // period matches the number before INTERVAL. Otherwise every timer's list is
                // searched by logic ID.
                if (Logic.LogicFunction.Contains("INTERVAL"))
                {
                    string[] arrayRPNFields = Logic.LogicFunction.Split(' ');
                    int index = Array.IndexOf(arrayRPNFields, "INTERVAL");
                    foreach (Timer timer in keywordIntervalTimer.Keys)
                    {
                        // A timer matches when its list is empty and Interval + 1000 equals the
                        // period, or when its first logic has that period in ms; for "5 INTERVAL"
                        // the period is 5000 ms.
                        if (((List<BIGLogic>)(keywordIntervalTimer[timer])).Count == 0 && (timer.Interval + 1000) == (Convert.ToInt32(arrayRPNFields[index - 1]) * 1000)
                            || ((List<BIGLogic>)(keywordIntervalTimer[timer])).Count > 0 && ((List<BIGLogic>)(keywordIntervalTimer[timer]))[0].keywordIntervalInterval == Convert.ToInt32(arrayRPNFields[index - 1]) * 1000)
                        {
                            // -1 marks the logic as no longer attached to a clock timer.
                            Logic.keywordIntervalInterval = -1;
                            ((List<BIGLogic>)(keywordIntervalTimer[timer])).Remove(Logic);
                            // An emptied timer is disabled but kept in the table, where
                            // CopyLogicData can reuse it for the same period.
                            if (((List<BIGLogic>)(keywordIntervalTimer[timer])).Count == 0)
                            {
                                timer.Enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    foreach (Timer timer in keywordIntervalTimer.Keys)
                    {
                        for (int i = 0; i < ((List<BIGLogic>)(keywordIntervalTimer[timer])).Count; i++)
                        {
                            if (((List<BIGLogic>)(keywordIntervalTimer[timer]))[i].ID == Logic.ID)
                            {
                                Logic.keywordIntervalInterval = -1;
                                ((List<BIGLogic>)(keywordIntervalTimer[timer])).Remove(Logic);
                                if (((List<BIGLogic>)(keywordIntervalTimer[timer])).Count == 0)
                                {
                                    timer.Enabled = false;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copia i dati dal dataset corrente per aggiornare (o rigenerare se non è ancora presente) una Logica
        /// </summary>
        /// <param name="Logic"></param>
        /// <param name="LogicDB"></param>
        /// <param name="AlarmReset"></param>
        private void CopyLogicData(BIGLogic Logic, BIGLogicDB LogicDB, bool AlarmReset = false, string LogicToEvaluate = "")
        {
            // Copies a database row into an existing or new logic. LoadBIGLogics uses it for
            // updates and creations, and the request thread for logics missing from memory.
            Logic.Active = LogicDB.Active;
            Logic.Description = LogicDB.Description;
            Logic.FalseCommands = LogicDB.FalseCommands;
            Logic.GroupID = LogicDB.GroupID;
            Logic.GroupName = LogicDB.GroupName;
            Logic.GroupDescription = LogicDB.GroupDescription;
            Logic.ID = LogicDB.ID;
            Logic.IDActivationLogic = LogicDB.IDActivationLogic;
            Logic.IDEnvironment = LogicDB.IDEnvironment;
            Logic.IDTypeAlarm = LogicDB.IDTypeAlarm;
            Logic.Kind = LogicDB.Kind;
            Logic.Log = LogicDB.Log;
            Logic.OutputVariable = LogicDB.OutputVariable;
            // A reset copy drops the activation link, disables masking and uses the supplied reset
            // expression instead of the row's function.
            if (AlarmReset)
            {
                Logic.IDActivationLogic = -1;
                Logic.EvaluationMaskingTime = 0;
                // Only a changed expression resets the logic: its timer is disabled and
                // FirstEvaluation is set, so EvaluateBIGLogics evaluates it after the load. An
                // unchanged expression keeps its current state.
                if (Logic.LogicFunctionToEvaluate != LogicToEvaluate)
                {
                    Logic.SetTimerEnable(false);
                    Logic.LogicFunctionToEvaluate = LogicToEvaluate;
                    Logic.FirstEvaluation = true;
                }
            }
            else
            {
                Logic.EvaluationMaskingTime = LogicDB.EvaluationMaskingTime;
                if (Logic.LogicFunctionToEvaluate != LogicDB.LogicFunction)
                {
                    Logic.SetTimerEnable(false);
                    Logic.LogicFunctionToEvaluate = LogicDB.LogicFunction;
                    Logic.FirstEvaluation = true;
                }
            }
            Logic.NotificationKind = LogicDB.NotificationKind;
            Logic.NullCaseValue = LogicDB.NullCaseValue;
            Logic.ResetAddress = LogicDB.ResetAddress;
            Logic.ResetInstanceGuid = LogicDB.ResetInstanceGuid;
            Logic.ResetValue = LogicDB.ResetValue;
            Logic.TimeStamp = LogicDB.TimeStamp;
            Logic.TrueCommands = LogicDB.TrueCommands;
            Logic.Updated = LogicDB.Updated;
            Logic.UserNameEdit = LogicDB.UserNameEdit;
            Logic.ViewCommands = LogicDB.ViewCommands;
            Logic.ResetCommands = LogicDB.ResetCommands;
            //FILL DB STRINGS PROPERTY IN STRING	IDSCENARIOS DATA
            Logic.PopulateIDScenarios();

            // Reset copies get ID -1 so they never match a lookup by logic ID. They keep the link
            // to their alarm in ResetOfLogicID and lose their true and false commands.
            if (AlarmReset)//se è un RESET devo alterare alcuni parametri
            {
                Logic.ID = -1;
                Logic.Description = Logic.Description + " (RESET)";
                Logic.Kind = BIGLogicKind.AlarmReset;//per non fargli eseguire i commands della logica
                Logic.ResetOfLogicID = LogicDB.ID;
                Logic.TrueCommands = "";
                Logic.FalseCommands = "";
            }

            // The number before INTERVAL is a period in seconds, so "30 INTERVAL" gives 30000 ms.
            // The logic joins the existing timers set to that period, or a new timer is made when
            // none matches.
            if (Logic.LogicFunction.Contains("INTERVAL"))
            {
                string[] arrayRPNFields = Logic.LogicFunction.Split(' ');
                int index = Array.IndexOf(arrayRPNFields, "INTERVAL");
                bool timerCreated = false;
                foreach (Timer timer in keywordIntervalTimer.Keys)
                {
                    if (((List<BIGLogic>)(keywordIntervalTimer[timer])).Count == 0 && (timer.Interval + 1000) == (Convert.ToInt32(arrayRPNFields[index - 1]) * 1000)
                        || ((List<BIGLogic>)(keywordIntervalTimer[timer])).Count > 0 && ((List<BIGLogic>)(keywordIntervalTimer[timer]))[0].keywordIntervalInterval == Convert.ToInt32(arrayRPNFields[index - 1]) * 1000)
                    {
                        Logic.keywordIntervalInterval = Convert.ToInt32(arrayRPNFields[index - 1]) * 1000;
                        ((List<BIGLogic>)(keywordIntervalTimer[timer])).Add(Logic);
                        timer.Enabled = true;
                        timerCreated = true;
                    }
                }
                //Crea un intervallo per la logica in questione e lo aggiunge alla lista
                if (!timerCreated)
                {
                    Timer timer = new Timer();
                    // A new timer first fires after period − 1000 ms, the long phase of the
                    // two-phase cycle.
                    timer.Interval = Convert.ToInt32(arrayRPNFields[index - 1]) * 1000 - 1000;
                    timer.Elapsed += timerkeywordInterval_Elapsed;
                    // The list is stored under the Timer object itself, which
                    // timerkeywordInterval_Elapsed receives back as sender.
                    keywordIntervalTimer[timer] = new List<BIGLogic>();
                    Logic.keywordIntervalInterval = Convert.ToInt32(arrayRPNFields[index - 1]) * 1000;
                    ((List<BIGLogic>)(keywordIntervalTimer[timer])).Add(Logic);
                    timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Carica i calendari nella dataset apposito
        /// </summary>
        public void LoadBIGCalendarsFromDB()
        {
            _logger.Log((int)BIGLoggingKind.Error, "LorleVo - Start reloading calendars from db...");
            if (listBIGCalendars == null)
            {
                listBIGCalendars = new List<BIGCalendarDB>();
            }
            else
            {
                listBIGCalendars.Clear();
            }

            // The out argument replaces the field with the list read from CALENDARS, so the Clear
            // above affects only the previous list. Existing logics receive the new reference
            // below, and logics built later get it through their constructor.
            bigQuery.GetCalendarsByQuery("SELECT * FROM CALENDARS;", out this.listBIGCalendars);

            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                for (int i = 0; i < listBIGLogics.Count; i++)
                {
                    listBIGLogics[i].UpdateListBIGCalendars(ref this.listBIGCalendars);
                }
            }

            if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
            {
                for (int i = 0; i < listBIGLogicsReset.Count; i++)
                {
                    listBIGLogicsReset[i].UpdateListBIGCalendars(ref this.listBIGCalendars);
                }
            }
        }

        /// <summary>
        /// Popola la collection delle logiche in maniera thread-safe
        /// </summary>
        public void LoadBIGLogicsCollectionFromDB()
        {
            bool refreshed = false;//Gestione accesso multiplo a popolamento collection

            // Up to five tries 500 ms apart. If a load is still running after the fifth try, the
            // method returns without loading and without an error.
            for (int i = 0; !refreshed && i < 5; i++)
            {
                if (!loadingLogics)
                {
                    LoadBIGLogics();

                    refreshed = true;
                }
                else
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Popola la collection delle logiche
        /// </summary>
        private void LoadBIGLogics()
        {
            // Both stay set until finally, so no evaluation pass and no queued request runs during
            // the load.
            loadingLogics = true;
            timerEvaluateLogic.Enabled = false;

            string info;
            bool firstCycle = true;
            try
            {
                info = "LorleVo - Start LoadBIGLogics function...";
                _logger?.LogAlways(info, null, null);

                listBIGLogics = listBIGLogics ?? new List<BIGLogic>();
                listBIGLogicsReset = listBIGLogicsReset ?? new List<BIGLogic>();

                // The request thread takes the same lock, so loading and executing do not
                // interleave.
                lock (listBIGLogics)
                {
                    firstCycle = listBIGLogics.Count == 0;

                    List<BIGLogicDB> bigLogics = null;
                    // An empty list means a first load, which reads every active logic. Later
                    // loads read only what GetUpdatedBIGLogics returns, and
                    // SetBIGLogicsUpdateFalse runs after the loop.
                    if (listBIGLogics.Count == 0)//Primo giro di caricamento
                    {
                        bigQuery.GetActiveBIGLogics(out bigLogics);
                    }
                    else
                    {
                        bigQuery.GetUpdatedBIGLogics(out bigLogics);
                    }

                    // A null result throws here; the catch logs it, and finally still restores the
                    // flags and the timer.
                    for (int i = 0; i < bigLogics.Count; i++)
                    {
                        // For date activation and deactivation, tokens 1 and 4 of the expression
                        // form a date-time. Once it has passed, the row is marked inactive and
                        // saved, so the branches below remove the logic or never load it.
                        if (bigLogics[i].Kind == BIGLogicKind.DateActivation
                            || bigLogics[i].Kind == BIGLogicKind.DateDeactivation)
                        {
                            string[] arrayDateLogic = bigLogics[i].LogicFunction.Split(' ');
                            DateTime time = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(arrayDateLogic[1] + " " + arrayDateLogic[4]);
                            if (DateTime.Compare(DateTime.Now, time) > 0)
                            {
                                bigLogics[i].Active = false;
                                bigLogics[i].SaveChanges("");
                            }
                        }

                        int IndexLogic = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                        if (IndexLogic > -1)//la logica esiste già
                        {
                            // A surviving logic first leaves its interval timer, then takes the
                            // new data and rejoins a timer if its expression has INTERVAL.
                            if (!bigLogics[i].Deleted && bigLogics[i].Active)//la logica esiste ancora
                            {
                                //Invariate parameters do not operate in a modification
                                RemoveLogicFromIntervalTimer(listBIGLogics[IndexLogic]);

                                CopyLogicData(listBIGLogics[IndexLogic], bigLogics[i]);
                                info = "LorleVo - Logic updated '" + bigLogics[i].Description + "'";
                                if (bigLogics[i].NotificationKind == BIGLogicNotificationKind.OnlyWhenTristateChanges)
                                {
                                    info += " notification kind: only changes";
                                }
                                else if (bigLogics[i].NotificationKind == BIGLogicNotificationKind.EveryEvaluation)
                                {
                                    info += " notification kind: every evaluation";
                                }
                                _logger.Log((int)BIGLoggingKind.Error, info);
                            }
                            else//la logica non esiste più, la togliamo dalla collection e dalla lista di immissione in timer al intervallo di clock
                            {
                                // Handlers are detached and timers stopped before removal, so the
                                // dropped logic raises no further events here.
                                listBIGLogics[IndexLogic].ScenarioExecutionRequest -= BIGLogic_ScenarioExecutionRequest;
                                listBIGLogics[IndexLogic].OnEvaluationEnd -= BIGLogic_OnEvaluationEnd;
                                listBIGLogics[IndexLogic].OnNotificationRequest -= BIGLogic_OnNotificationRequest;
                                listBIGLogics[IndexLogic].SetTimerEnable(false);
                                RemoveLogicFromIntervalTimer(listBIGLogics[IndexLogic]);

                                listBIGLogics[IndexLogic] = null;
                                listBIGLogics.RemoveAt(IndexLogic);
                                _logger.Log((int)BIGLoggingKind.Error, "LorleVo - Logic removed '" + bigLogics[i].Description + "' from listBIGLogics!");
                            }
                        }
                        else if (bigLogics[i].Active) //la logica non è mai stata caricata
                        {
                            //  and aggiunta dell'oggetto in collection
                            BIGLogic newLogic = new BIGLogic(ref _logger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, ref listBIGCalendars);
                            // Data and handlers are set before the add, so the new logic is
                            // complete when other threads find it.
                            CopyLogicData(newLogic, bigLogics[i]);

                            newLogic.ScenarioExecutionRequest += BIGLogic_ScenarioExecutionRequest;
                            newLogic.OnEvaluationEnd += BIGLogic_OnEvaluationEnd;
                            newLogic.OnNotificationRequest += BIGLogic_OnNotificationRequest;

                            listBIGLogics.Add(newLogic);
                            info = "LorleVo - Logic created - '" + newLogic.Description + "'";
                            if (newLogic.NotificationKind == BIGLogicNotificationKind.OnlyWhenTristateChanges)
                            {
                                info += " notification kind: only changes";
                            }
                            else if (newLogic.NotificationKind == BIGLogicNotificationKind.EveryEvaluation)
                            {
                                info += " notification kind: every evaluation";
                            }
                            _logger.Log((int)BIGLoggingKind.Error, info);
                        }

                        // A reset logic exists only for simple alarms whose reset GUID, address
                        // and value are all set.
                        if (bigLogics[i].Kind == BIGLogicKind.AlarmSimple
                            && bigLogics[i].ResetInstanceGuid.Length > 0
                            && bigLogics[i].ResetAddress.Length > 0
                            && bigLogics[i].ResetValue.Length > 0)
                        {
                            //Se esiste una logica di RESET associata

                            bool resetLogicFunctionIsDifferent = true;

                            // No separate reset logic is made when two conditions hold: the
                            // alarm's own expression has three tokens, and exactly one of the
                            // first two is a valid address equal to the reset address. "ADDR 1 ="
                            // with reset address ADDR clears HaveResetLogic and removes any reset
                            // logic.
                            string[] arrayRPNFields = bigLogics[i].LogicFunction.Split(' ');
                            if (arrayRPNFields.GetUpperBound(0) == 2)
                            {
                                int addressIndex = -1;
                                if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[0]) && !BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[1]))
                                {
                                    addressIndex = 0;
                                }
                                else if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[1]) && !BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[0]))
                                {
                                    addressIndex = 1;
                                }

                                if (addressIndex > -1)
                                {
                                    resetLogicFunctionIsDifferent = arrayRPNFields[addressIndex] != bigLogics[i].ResetInstanceGuid + "_" + bigLogics[i].ResetAddress;
                                }
                            }

                            if (resetLogicFunctionIsDifferent)
                            {
                                int IndexLogicList = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                                //aggiorno lo stesso campo della logica di RESET
                                if (IndexLogicList > -1)
                                {
                                    listBIGLogics[IndexLogicList].HaveResetLogic = true;
                                }

                                // The reset expression tests the reset address against the reset
                                // value, so address ADDR and value 0 give "ADDR 0 =".
                                string newLogicFunction = bigLogics[i].ResetInstanceGuid + "_" + bigLogics[i].ResetAddress + " " + bigLogics[i].ResetValue + " " + "=";
                                int IndexLogicReset = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);//per evitare duplicati in caso di update
                                if (IndexLogicReset > -1)
                                {
                                    if (!bigLogics[i].Deleted && bigLogics[i].Active)
                                    {
                                        //se esiste provvedo all'aggiornamento di tutte i valori
                                        CopyLogicData(listBIGLogicsReset[IndexLogicReset], bigLogics[i], true, newLogicFunction);
                                        info = "LorleVo - Logic (RESET) updated '" + bigLogics[i].Description + "'";
                                        if (bigLogics[i].NotificationKind == BIGLogicNotificationKind.OnlyWhenTristateChanges)
                                        {
                                            info += " notification kind: only changes";
                                        }
                                        else if (bigLogics[i].NotificationKind == BIGLogicNotificationKind.EveryEvaluation)
                                        {
                                            info += " notification kind: every evaluation";
                                        }
                                        _logger.Log((int)BIGLoggingKind.Error, info);
                                    }
                                    else
                                    {
                                        // A deleted or inactive alarm loses its reset logic.
                                        RemoveLogicFromLogicReset(bigLogics[i], IndexLogicReset);
                                    }
                                }
                                else if (!bigLogics[i].Deleted && bigLogics[i].Active)
                                {//se non esiste lo aggiungo
                                    //  and aggiunta dell'oggetto in collection
                                    BIGLogic newLogic = new BIGLogic(ref _logger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, ref listBIGCalendars);
                                    // Built like a normal logic but through the reset copy, which
                                    // sets ID -1 and keeps the alarm ID in ResetOfLogicID.
                                    CopyLogicData(newLogic, bigLogics[i], true, newLogicFunction);

                                    newLogic.ScenarioExecutionRequest += BIGLogic_ScenarioExecutionRequest;
                                    newLogic.OnEvaluationEnd += BIGLogic_OnEvaluationEnd;
                                    newLogic.OnNotificationRequest += BIGLogic_OnNotificationRequest;

                                    listBIGLogicsReset.Add(newLogic);
                                    info = "LorleVo - Logic (RESET) created - " + newLogic.Description + "'";
                                    if (newLogic.NotificationKind == BIGLogicNotificationKind.OnlyWhenTristateChanges)
                                    {
                                        info += " notification kind: only changes";
                                    }
                                    else if (newLogic.NotificationKind == BIGLogicNotificationKind.EveryEvaluation)
                                    {
                                        info += " notification kind: every evaluation";
                                    }
                                    _logger?.LogAlways(info, null, null);
                                }
                            }
                            else
                            {//controllo se esisteva la logica in LOGICS: aggiorno il campo ResetOfLogicID
                                int IndexLogicList = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                                //aggiorno lo stesso campo della logica di RESET
                                if (IndexLogicList > -1)
                                {
                                    listBIGLogics[IndexLogicList].HaveResetLogic = false;
                                }

                                int IndexLogicReset = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);//per evitare duplicati in caso di update
                                RemoveLogicFromLogicReset(bigLogics[i], IndexLogicReset);
                            }
                        }
                        else
                        {
                            // Any other kind, or an alarm without complete reset settings, drops
                            // its reset logic; RemoveLogicFromLogicReset does nothing for index
                            // -1.
                            int IndexLogicList = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                            //se esisteva in precedenza la logica di RESET
                            if (IndexLogicList > -1)
                            {
                                listBIGLogics[IndexLogicList].HaveResetLogic = false;
                            }

                            int IndexLogicReset = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);//per evitare duplicati in caso di update
                            RemoveLogicFromLogicReset(bigLogics[i], IndexLogicReset);
                        }

                        if (bigLogics[i].Kind == BIGLogicKind.AutomaticSystem && firstCycle)
                        {
                            //Per refresh della expression di schedulation con valori corretti
                            long idReservation = 0;
                            // On the first load only, each AutomaticSystem logic writes its Active
                            // state as 1 or 0 to Schedulation/<ID>/Active on a fixed instance
                            // GUID. An active logic 12 writes "1" to Schedulation/12/Active.
                            bigSrv3.Write("22222222-2222-2222-2222-222222222222", "Schedulation/" + bigLogics[i].ID.ToString() + "/Active", Convert.ToInt32(bigLogics[i].Active).ToString(), 0, out idReservation);
                        }
                    }
                }

                // After the lock, the update flags are cleared, deleted rows are removed and the
                // address list is rebuilt from both lists.
                bigQuery.SetBIGLogicsUpdateFalse();
                bigQuery.RemoveDeletedBIGLogics();
                FillListAddressInLogic();

                // Cleared before the evaluation below, so queued requests may resume while new and
                // changed logics are evaluated.
                loadingLogics = false;

                info = "LorleVo - LoadBIGLogics function ended.";
                _logger?.LogAlways(info, null, null);

                EvaluateBIGLogics();//Con questa chiamata verranno valutate tutte le BIGLogic con flag FirstEvaluation = true, quindi solo quelle modificate e le nuove
            }
            catch (Exception e)
            {
                _logger?.LogException(e);
            }
            finally
            {
                info = "LorleVo - LoadBIGLogics function ended.";
                loadingLogics = false;
                // Raised after every attempt, successful or not.
                if (UpdateLogicEnded != null)
                    UpdateLogicEnded.Invoke();
                // Restores the evaluation timer paused at the start, even after a failed load.
                // This also starts the timer if it had never been started, as on a reload that
                // runs before OnEventTreePopulated.
                timerEvaluateLogic.Enabled = true;
            }
        }

        /// <summary>
        /// Collegato alla cancellazione di un indirizzo di reset
        /// </summary>
        /// <param name="Logic"></param>
        /// <param name="IndexLogicReset"></param>
        private void RemoveLogicFromLogicReset(BIGLogicDB Logic, int IndexLogicReset)
        {
            try
            {

                // An index of -1 means no reset logic was found, and nothing happens.
                if (IndexLogicReset > -1)
                {
                    // Same teardown as for a removed normal logic: handlers detached, timer off,
                    // interval link dropped.
                    listBIGLogicsReset[IndexLogicReset].ScenarioExecutionRequest -= BIGLogic_ScenarioExecutionRequest;
                    listBIGLogicsReset[IndexLogicReset].OnEvaluationEnd -= BIGLogic_OnEvaluationEnd;
                    listBIGLogicsReset[IndexLogicReset].OnNotificationRequest -= BIGLogic_OnNotificationRequest;
                    listBIGLogicsReset[IndexLogicReset].SetTimerEnable(false);
                    RemoveLogicFromIntervalTimer(listBIGLogicsReset[IndexLogicReset]);

                    listBIGLogicsReset[IndexLogicReset] = null;
                    listBIGLogicsReset.RemoveAt(IndexLogicReset);
                    _logger?.LogAlways("LorleVo - Logic (RESET) removed '" + Logic.Description + "' from listBIGLogicsReset!", null, null);
                }
            }
            catch (Exception e)
            {
                _logger?.LogException(e);
            }
        }

        /// <summary>
        /// Popola l'elenco di indirizzi in logiche
        /// </summary>
        private void FillListAddressInLogic()
        {
            if (_listAddressesInLogic == null)
            {
                _listAddressesInLogic = new List<string>();
            }
            else
            {
                _listAddressesInLogic.Clear();
            }

            // Keys are added in list order with duplicates skipped, normal logics first and reset
            // logics after. Both lists must be non-null, which LoadBIGLogics ensures before
            // calling this.
            for (int i = 0; i < listBIGLogics.Count; i++)
            {
                if (listBIGLogics[i].ContainAddresses)
                {
                    for (int a = 0; a < listBIGLogics[i].AddressesInLogic.Count; a++)
                    {
                        if (!_listAddressesInLogic.Contains(listBIGLogics[i].AddressesInLogic[a]))
                        {
                            _listAddressesInLogic.Add(listBIGLogics[i].AddressesInLogic[a]);
                        }
                    }
                }
            }

            for (int i = 0; i < listBIGLogicsReset.Count; i++)
            {
                if (listBIGLogicsReset[i].ContainAddresses)
                {
                    for (int a = 0; a < listBIGLogicsReset[i].AddressesInLogic.Count; a++)
                    {
                        if (!_listAddressesInLogic.Contains(listBIGLogicsReset[i].AddressesInLogic[a]))
                        {
                            _listAddressesInLogic.Add(listBIGLogicsReset[i].AddressesInLogic[a]);
                        }
                    }
                }
            }
        }

        private void BIGLogic_ScenarioExecutionRequest(int ScenarioID, string ClientInstanceGUID)
        {
            // Logs each request, and separately a missing subscriber, then forwards the request
            // when someone is subscribed.
            _logger?.LogError($"GIGI Invoke BIGLogic_ScenarioExecutionRequest");

            if (ScenarioExecutionRequest == null)
            {
                _logger?.LogError($"GIGI BIGLogic_ScenarioExecutionRequest NULL");
            }
            if (ScenarioExecutionRequest != null)
            {
                ScenarioExecutionRequest.Invoke(ScenarioID, ClientInstanceGUID);
            }

        }

        /// <summary>
        /// Richiesta da BigLogic di settaggio valore in altre logiche interessate (on end of evaluation)
        /// </summary>
        /// <param name="LogicID"></param>
        /// <param name="Value"></param>
        private void BIGLogic_OnEvaluationEnd(int LogicID, bool Value)
        {
            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                // Every logic in either list whose IDActivationLogic equals the finished logic's
                // ID gets ActiveRelatedLogic set to the result.
                List<BIGLogic> LogicCollection = listBIGLogics.FindAll(logic => logic.IDActivationLogic == LogicID);
                if (LogicCollection != null && LogicCollection.Count > 0)
                {
                    for (int i = 0; i < LogicCollection.Count; i++)
                    {
                        LogicCollection[i].ActiveRelatedLogic = Value;
                    }
                }
            }

            if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
            {
                List<BIGLogic> LogicCollection = listBIGLogicsReset.FindAll(logic => logic.IDActivationLogic == LogicID);
                if (LogicCollection != null && LogicCollection.Count > 0)
                {
                    for (int i = 0; i < LogicCollection.Count; i++)
                    {
                        LogicCollection[i].ActiveRelatedLogic = Value;
                    }
                }
            }
        }

        /// <summary>
        /// Notifica da BigLogic su BigLogicLog con property SolutionNotes da utilizzare per comporre i testi dei messaggi inviati ai Client
        /// </summary>
        /// <param name="LogicID"></param>
        /// <param name="TypeAlarmID"></param>
        /// <param name="Kind"></param>
        /// <param name="LogicDescription"></param>
        /// <param name="SolutionNotes"></param>
        /// <param name="Timestamp"></param>
        /// <param name="EvaluatedValue"></param>
        private void BIGLogic_OnNotificationRequest(int LogicID, int TypeAlarmID, BIGLogicKind Kind, string LogicDescription, string SolutionNotes, DateTime Timestamp, bool EvaluatedValue)
        {
            try
            {
                long idReservation;
                // Nothing is sent when no logic in listBIGLogics has this ID.
                int IndexLogic = listBIGLogics.FindIndex(logic => logic.ID == LogicID);
                if (IndexLogic > -1)
                {
                    // General_Debug serves as "no notification". AlarmSimple maps true and false
                    // to Alarm_ComingOn and Alarm_Off, and AlarmReset maps true to Alarm_Off with
                    // the value forced to false. The group kinds map both values, while the date
                    // and AutomaticSystem kinds notify only on true. Any other case stays
                    // General_Debug and is ignored.
                    NotificationObjectKind objectKind = NotificationObjectKind.General_Debug;

                    switch (Kind)
                    {
                        case BIGLogicKind.AlarmSimple:
                            if (EvaluatedValue)
                                objectKind = NotificationObjectKind.Alarm_ComingOn;
                            else
                                objectKind = NotificationObjectKind.Alarm_Off;
                            break;
                        case BIGLogicKind.AlarmReset:
                            if (EvaluatedValue)
                            {
                                objectKind = NotificationObjectKind.Alarm_Off;
                                EvaluatedValue = false;
                            }
                            break;
                        case BIGLogicKind.AlarmGroup:
                        case BIGLogicKind.LogicGroup:
                            if (EvaluatedValue)
                                objectKind = NotificationObjectKind.AlarmGroup_Or_LogicGroup_True;
                            else
                                objectKind = NotificationObjectKind.AlarmGroup_Or_LogicGroup_False;
                            break;
                        case BIGLogicKind.DateActivation:
                            if (EvaluatedValue)
                                objectKind = NotificationObjectKind.DateActivation_True;
                            break;
                        case BIGLogicKind.DateDeactivation:
                            if (EvaluatedValue)
                                objectKind = NotificationObjectKind.DateDeactivation_True;
                            break;
                        case BIGLogicKind.AutomaticSystem:
                            if (EvaluatedValue)
                                objectKind = NotificationObjectKind.AutomaticSystem_True;
                            break;
                    }

                    if (objectKind != NotificationObjectKind.General_Debug)
                    {
                        if (objectKind == NotificationObjectKind.Alarm_Off)//aggiungo una frase al testo di uscita da stato di allarme
                        {
                            LogicDescription = LogicDescription + " (SOLVED)";
                        }

                        // With the bypass setting, alarm on and off use the global channels. Every
                        // other case, including every other kind, uses the per-user notification
                        // rows.
                        if (this.notifyAlwaysAlarmByPassingUserSettings
                            && (objectKind == NotificationObjectKind.Alarm_Off || objectKind == NotificationObjectKind.Alarm_ComingOn))
                        {
                            //Prima di procedere con l'invio notifiche a tutti i Client di WelbeRia, aggiungo anche il check sulle configurazioni generali
                            //presenti sulla tabella della configurazione.
                            if (this.notifyWithPopup || this.notifyWithBalloon || this.notifyWithSound || this.notifyWithPageJump)
                            {
                                if (objectKind == NotificationObjectKind.Alarm_ComingOn)
                                {
                                    if (EvaluatedValue)
                                    {
                                        bool mustSendRefreshMessage;
                                        int i = 0;
                                        // Each connected client except the server's own GUID gets
                                        // its own message.
                                        for (i = 0; i < bigSrv3.WelbeRiaClientCount(); i++)
                                        {
                                            if (bigSrv3.WelbeRiaClients(i).GUID != bigSrv3.GUID())
                                            {
                                                mustSendRefreshMessage = false;
                                                //VERIFICA SE LA NOTIFICA E' POSSIBILE PER IL Client
                                                //ovvero se LA NOTIFICA E' STATA ATTIVATA SU UN TIMESTAMP ANTECEDENTE ALLA LOGIN DA TEMPO MASCHERATURA
                                                DateTime WelbeRiaClientsLoginTimestamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(i).LoginTimestamp);
                                                //Calcolo i secondi necessari per il controllo del masking time in minuti (notifyMaskingTime)
                                                TimeSpan time = Timestamp - WelbeRiaClientsLoginTimestamp;
                                                // Masking is skipped when the alarm came less than
                                                // notifyMaskingTime minutes after the client logged
                                                // in. With a 1-minute mask, login at 10:00:00 and an
                                                // alarm at 10:00:30 give 30 < 60, so a client that
                                                // just connected still sees the alarm; an alarm
                                                // older than the login gives a negative span and is
                                                // also sent.
                                                bool withoutMasktime = time.TotalSeconds < notifyMaskingTime * 60;

                                                // The message has a root DataType with Kind
                                                // Notification, then group, kind, logic ID and
                                                // value, then one element for each enabled channel
                                                // that passes its mask.
                                                StringWriter stringWriter = new BIG.Static.Models.BIG.Utf8StringWriter();
                                                XmlTextWriter textWriter = new XmlTextWriter(stringWriter);
                                                textWriter.Formatting = Formatting.None;

                                                //radice
                                                textWriter.WriteStartElement("DataType");
                                                textWriter.WriteAttributeString("Kind", "Notification");

                                                //gruppo ed tipo di oggetto
                                                textWriter.WriteStartElement("ObjectGroup");//allarme
                                                textWriter.WriteValue(((int)BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind)).ToString());
                                                textWriter.WriteEndElement();
                                                textWriter.WriteStartElement("ObjectKind");
                                                textWriter.WriteValue(((int)objectKind).ToString());
                                                textWriter.WriteEndElement();

                                                textWriter.WriteStartElement("ObjectID");//id del BigLogic
                                                textWriter.WriteValue(LogicID.ToString());
                                                textWriter.WriteEndElement();
                                                textWriter.WriteStartElement("EvaluatedValue");
                                                textWriter.WriteValue(EvaluatedValue.ToString());
                                                textWriter.WriteEndElement();

                                                //popup
                                                if (this.notifyWithPopup)
                                                {
                                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True;
                                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                                    // A popup is shown again only when the last one plus
                                                    // the mask lies before this timestamp. With the last
                                                    // popup at 10:00, a 1-minute mask and a new alarm at
                                                    // 10:00:40, it is suppressed unless the login window
                                                    // applies.
                                                    if (maskingTime.CompareTo(Timestamp) < 0 || withoutMasktime)
                                                    {
                                                        textWriter.WriteStartElement("ShowPopup");
                                                        textWriter.WriteAttributeString("Closable", this.notifyWithPopupAllowClosure.ToString());
                                                        textWriter.WriteStartElement("Title");
                                                        textWriter.WriteCData(LogicDescription);
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteStartElement("Text");
                                                        textWriter.WriteCData(SolutionNotes);
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteEndElement();

                                                        mustSendRefreshMessage = true;
                                                    }
                                                }

                                                //balloon
                                                if (this.notifyWithBalloon)
                                                {
                                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True;
                                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                                    if (maskingTime.CompareTo(Timestamp) < 0 || withoutMasktime)
                                                    {
                                                        textWriter.WriteStartElement("ShowBalloon");
                                                        // Balloon timeout and icon are fixed at 5 and 1.
                                                        textWriter.WriteAttributeString("Timeout", "5");
                                                        textWriter.WriteAttributeString("Icon", "1");
                                                        textWriter.WriteStartElement("Title");
                                                        textWriter.WriteCData(LogicDescription);
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteStartElement("Text");
                                                        textWriter.WriteCData(SolutionNotes);
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteEndElement();

                                                        mustSendRefreshMessage = true;
                                                    }
                                                }

                                                //audio notifica
                                                if (this.notifyWithSound)
                                                {
                                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True;
                                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                                    if (maskingTime.CompareTo(Timestamp) < 0 || withoutMasktime)
                                                    {
                                                        textWriter.WriteStartElement("PlayAudio");
                                                        textWriter.WriteAttributeString("Repeat", "1");
                                                        textWriter.WriteAttributeString("RepeatUntilSolution", this.notifyWithSoundRepeat.ToString());
                                                        textWriter.WriteAttributeString("Interval", this.notifyWithSoundRepeatInterval.ToString());
                                                        textWriter.WriteStartElement("Audio");
                                                        textWriter.WriteValue(this.notifyWithSoundID.ToString());
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteEndElement();

                                                        mustSendRefreshMessage = true;
                                                    }
                                                }

                                                //comparsa pagina
                                                if (this.notifyWithPageJump)
                                                {
                                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True;
                                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                                    if (maskingTime.CompareTo(Timestamp) < 0 || withoutMasktime)
                                                    {
                                                        textWriter.WriteStartElement("PageJump");
                                                        textWriter.WriteStartElement("PageID");
                                                        textWriter.WriteValue(this.notifyWithPageJumpID.ToString());
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteStartElement("EnvironmentID");
                                                        textWriter.WriteValue(this.notifyWithPageJumpEnvironmentID.ToString());
                                                        textWriter.WriteEndElement();
                                                        textWriter.WriteEndElement();

                                                        mustSendRefreshMessage = true;
                                                    }
                                                }

                                                //chiudo messaggio
                                                textWriter.WriteEndElement();
                                                textWriter.Flush();
                                                string XMLMessage = stringWriter.ToString();
                                                textWriter.Close();

                                                // A client with no channel passing its mask gets no
                                                // message at all.
                                                if (mustSendRefreshMessage)
                                                {
                                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", XMLMessage, 0, "XML", out idReservation, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(i).GUID);
                                                }
                                            }
                                        }

                                        //un Client connesso riceve la prima comparsa, se un secondo Client si connette successivamente, non riceverà la notifica fintantoche non passano "notifyMaskingTime" minuti

                                        //CONFIGURO TIMESTAMP MASK
                                        listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True = Timestamp;
                                        // The stamps are written after the client loop, so every
                                        // client in this pass was checked against the same
                                        // previous stamps; the false stamps drop to MinValue.
                                        listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True = Timestamp;
                                        listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True = Timestamp;
                                        listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True = Timestamp;
                                        listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = DateTime.MinValue;
                                    }
                                    else//restituisco valori di reset su notifiche, quindi un nuovo cambio di stato tornerà sempre valido a prescindere dai tempi passati
                                    {
                                        listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                                        //invia comunque un messaggio vuoto per segnalare ai Client la fine allarme
                                        SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind), objectKind, LogicID, EvaluatedValue);
                                    }

                                }
                                else
                                {
                                    // On Alarm_Off the false stamps take this time and the true
                                    // stamps drop to MinValue, so the next alarm passes every
                                    // mask. Clients also get the empty state message.
                                    listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = Timestamp;
                                    listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = Timestamp;
                                    listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = Timestamp;
                                    listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = Timestamp;
                                    listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                                    //invia comunque un messaggio vuoto per segnalare ai Client la fine allarme
                                    SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind), objectKind, LogicID, EvaluatedValue);
                                }//END    if (objectKind == NotificationObjectKind.Alarm_ComingOn){...}else{...}
                            }
                            else//END if (this.notifyWithPopup || this.notifyWithBalloon || this.notifyWithSound || this.notifyWithPageJump)
                            {
                                //invia comunque un messaggio vuoto per segnalare ai Client la fine allarme
                                SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind), objectKind, LogicID, EvaluatedValue);
                            }

                            // Global e-mail is reached only on this bypass path, so only alarm on
                            // and off events can trigger it.
                            if (notifyWithEMail)
                            {
                                // An alarm mail needs the last alarm mail plus the mask to lie
                                // before now. A solved mail needs an earlier alarm mail (true
                                // stamp above MinValue), and the last solved mail plus the mask
                                // must lie before now.
                                bool mustSendMail = false;
                                if (EvaluatedValue)//stato di allarme
                                {
                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True;
                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                    //se il tempo masking è scaduto, invio la mail
                                    mustSendMail = maskingTime.CompareTo(Timestamp) < 0;
                                }
                                else if (this.listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True > DateTime.MinValue)//stato solved: solo se l'allarme era stato notificato
                                {
                                    DateTime maskingTime = listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False;
                                    maskingTime = maskingTime.AddMinutes(this.notifyMaskingTime);
                                    //se il tempo masking non è scaduto, non invio la mail
                                    mustSendMail = maskingTime.CompareTo(Timestamp) < 0;
                                }

                                // Solved mails also need notifyResetWithEMail; alarm mails need
                                // only the mask check.
                                if (mustSendMail
                                    && ((objectKind == NotificationObjectKind.Alarm_Off && notifyResetWithEMail) ||
                                        (objectKind != NotificationObjectKind.Alarm_Off)))
                                {
                                    string msgError = "";
                                    string msg = bigQuery.GetMailMessageForAlarmNotification(objectKind, this.listBIGLogics[IndexLogic].ID, this.listBIGLogics[IndexLogic].IDTypeAlarm, this.listBIGLogics[IndexLogic].IDEnvironment, SolutionNotes);
                                    if (!BIG.Static.Mail.SendMail(emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword,
                                                                    emailSenderName, emailSenderMail,
                                                                    notifyReceiversMail, LogicDescription, msg, MailPriority.High, out msgError, emailEnableSSL, emailEnableTSL))
                                    {
                                        _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: unable to send email notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "':" + msgError);
                                    }
                                    else
                                    {
                                        _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: email notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' sended.");
                                        // After a sent alarm mail, the true stamp takes this time.
                                        // After a sent solved mail, the false stamp goes to
                                        // MaxValue and the true stamp to MinValue, so no further
                                        // solved mail goes out until another alarm mail is sent.
                                        if (EvaluatedValue)
                                        {
                                            listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False = DateTime.MinValue;
                                        }
                                        else
                                        {
                                            listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False = DateTime.MaxValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //notifiche configurate per utente
                            List<BIGNotificationDB> notifications = default(List<BIGNotificationDB>);
                            // On the per-user path, the rows configured for this kind and logic
                            // decide the channels; with no rows, clients only get the empty state
                            // message.
                            if (bigQuery.GetNotificationsByObjectKindAndID(objectKind, LogicID, out notifications, false))
                            {
                                // Starts true and is cleared by the first row with a client
                                // channel. It is checked after each row, so each row before that
                                // one may send the empty message.
                                bool mustSendEmptyNotification = true;
                                string XMLMessage = "";
                                string mailReceivers = "";
                                for (int n = 0; n < notifications.Count; n++)
                                {
                                    if (notifications[n].WithAudio || notifications[n].WithBalloon || notifications[n].WithPageJump || notifications[n].WithPopup)
                                    {
                                        mustSendEmptyNotification = false;
                                        for (int c = 0; c < bigSrv3.WelbeRiaClientCount(); c++)
                                        {
                                            // Clients without a user name and the server's own
                                            // connection are skipped.
                                            if (bigSrv3.WelbeRiaClients(c).GUID != bigSrv3.GUID() && bigSrv3.WelbeRiaClients(c).UserName != null)
                                            {
                                                DateTime WelbeRiaClientsLoginTimestamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(c).LoginTimestamp);
                                                // NotifyToClient decides for this user and builds
                                                // the XML. For alarm on and off the Refresh is sent
                                                // even when the call returns false, carrying
                                                // whatever XMLMessage it produced.
                                                if (bigQuery.NotifyToClient(notifications[n], objectKind, LogicID, EvaluatedValue, Timestamp, bigSrv3.WelbeRiaClients(c).UserName, DateTime.Now, LogicDescription, SolutionNotes, -1,
                                                                            listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False,
                                                                            listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False,
                                                                            listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False,
                                                                            listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False,
                                                                            WelbeRiaClientsLoginTimestamp, out XMLMessage)
                                                    || objectKind == NotificationObjectKind.Alarm_Off || objectKind == NotificationObjectKind.Alarm_ComingOn)
                                                {
                                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", XMLMessage, 0, "XML", out idReservation, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(c).GUID);
                                                }
                                            }
                                        }

                                        // Stamps are updated once, after all clients. Alarm_Off
                                        // sets the false stamps to MaxValue, other false kinds set
                                        // them to this time, and the true stamps drop to MinValue.
                                        if (EvaluatedValue)
                                        {
                                            listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = DateTime.MinValue;
                                        }
                                        else
                                        {
                                            if (objectKind == NotificationObjectKind.Alarm_Off)
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = DateTime.MaxValue;
                                                listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = DateTime.MaxValue;
                                                listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = DateTime.MaxValue;
                                                listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = DateTime.MaxValue;
                                            }
                                            else
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_False = Timestamp;
                                            }
                                            listBIGLogics[IndexLogic].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                            listBIGLogics[IndexLogic].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                                        }
                                    }

                                    //email
                                    if (notifications[n].WithMail)
                                    {
                                        // The row's receivers are saved here and written back
                                        // after NotifyMailToClient, so any change the call makes
                                        // to them does not persist on this row.
                                        mailReceivers = notifications[n].MailReceivers;
                                        _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: logic id " + LogicID.ToString() + " '" + listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True.ToString() + "-" + listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False.ToString());
                                        if (!bigQuery.NotifyMailToClient(notifications[n], objectKind, LogicID, listBIGLogics[IndexLogic].IDTypeAlarm, listBIGLogics[IndexLogic].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes,
                                                                            listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False,
                                                                            emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword, emailSenderMail, emailSenderName, emailEnableSSL, emailEnableTSL))
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: unable to send email notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' to mail receivers : " + notifications[n].MailReceivers);
                                        }
                                        else
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: email notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' sended to mail receivers : " + notifications[n].MailReceivers);
                                            if (EvaluatedValue)
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                if (objectKind == NotificationObjectKind.Alarm_Off)
                                                    listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False = DateTime.MaxValue;
                                                else
                                                    listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                                            }
                                        }
                                        notifications[n].MailReceivers = mailReceivers;
                                    }

                                    //sms o chiamata GSM
                                    if (notifications[n].WithSMS)
                                    {
                                        bool notified = false;
                                        // GSMMakeCall selects a call instead of an SMS; either way
                                        // the SMS stamp pair follows the usual true and false
                                        // rule.
                                        if (notifications[n].GSMMakeCall)
                                        {
                                            notified = bigQuery.NotifyCallGSMToClient(notifications[n], objectKind, LogicID, listBIGLogics[IndexLogic].IDTypeAlarm, listBIGLogics[IndexLogic].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes,
                                                                                        listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_False, ref bigSrv3);
                                        }
                                        else
                                        {
                                            notified = bigQuery.NotifySMSToClient(notifications[n], objectKind, LogicID, listBIGLogics[IndexLogic].IDTypeAlarm, listBIGLogics[IndexLogic].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes,
                                                                                    listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_False, ref bigSrv3);
                                        }

                                        if (!notified)
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: unable to send sms/make call notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' to sms receivers : " + notifications[n].SMSReceivers);
                                        }
                                        else
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: sms notification//make call for logic id " + LogicID.ToString() + " '" + LogicDescription + "' sended to sms receivers : " + notifications[n].SMSReceivers);
                                            if (EvaluatedValue)
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_True = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_False = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                if (objectKind == NotificationObjectKind.Alarm_Off)
                                                    listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_False = DateTime.MaxValue;
                                                else
                                                    listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
                                            }
                                        }
                                    }

                                    //telegram
                                    if (notifications[n].WithTelegram)
                                    {
                                        // Telegram follows the same stamp rule with its own pair
                                        // of stamps.
                                        if (!bigQuery.NotifyTelegramToClient(notifications[n], objectKind, LogicID, listBIGLogics[IndexLogic].IDTypeAlarm, listBIGLogics[IndexLogic].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes,
                                                                                listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_True, listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_False, ref bigSrv3))
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: unable to send sms/make call notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' to sms receivers : " + notifications[n].TelegramReceivers);
                                        }
                                        else
                                        {
                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: sms notification//make call for logic id " + LogicID.ToString() + " '" + LogicDescription + "' sended to sms receivers : " + notifications[n].TelegramReceivers);
                                            if (EvaluatedValue)
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_True = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_False = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                if (objectKind == NotificationObjectKind.Alarm_Off)
                                                    listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_False = DateTime.MaxValue;
                                                else
                                                    listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithTelegram_Timestamp_True = DateTime.MinValue;
                                            }
                                        }
                                    }

                                    //report
                                    if (notifications[n].WithReport)
                                    {
                                        string title = "";
                                        string notes = "";
                                        // The custom title and text replace the defaults only when
                                        // UseDefaultText is false and they are non-empty. Empty
                                        // strings make SendReport fall back to the report's name
                                        // and description.
                                        if (!notifications[n].UseDefaultText)
                                        {
                                            if (notifications[n].ReportCustomTitle.Length > 0)
                                            {
                                                title = notifications[n].ReportCustomTitle;
                                            }
                                            if (notifications[n].ReportCustomText.Length > 0)
                                            {
                                                notes = notifications[n].ReportCustomText;
                                            }
                                        }

                                        // Copied to a local so the thread uses this row even after
                                        // the loop moves on.
                                        BIGNotificationDB currentNotification = notifications[n];
                                        // The report runs on its own thread, and its stamps are
                                        // updated immediately without waiting for the result.
                                        var reportThread = new Thread(() =>
                                        {
                                            GenerateReport(title, notes, currentNotification.ReportReceivers, currentNotification.ReportID);
                                        });
                                        reportThread.Start();

                                        if (EvaluatedValue)
                                        {
                                            listBIGLogics[IndexLogic].LastNotificationWithReport_Timestamp_True = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithReport_Timestamp_False = DateTime.MinValue;
                                        }
                                        else
                                        {
                                            if (objectKind == NotificationObjectKind.Alarm_Off)
                                                listBIGLogics[IndexLogic].LastNotificationWithReport_Timestamp_False = DateTime.MaxValue;
                                            else
                                                listBIGLogics[IndexLogic].LastNotificationWithReport_Timestamp_False = Timestamp;
                                            listBIGLogics[IndexLogic].LastNotificationWithReport_Timestamp_True = DateTime.MinValue;
                                        }
                                    }

                                    //chiamata SIP
                                    if (notifications[n].WithSIP)
                                    {
                                        DateTime maskingTime;
                                        if (EvaluatedValue)
                                            maskingTime = listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_True;
                                        else
                                            maskingTime = listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_False;
                                        // SIP masking is measured in seconds taken from the row,
                                        // against the true or false stamp depending on the state.
                                        maskingTime = maskingTime.AddSeconds(notifications[n].SIPMaskingTimeSeconds);

                                        if (maskingTime.CompareTo(Timestamp) < 0)
                                        {
                                            int senderNumber = -1;
                                            int receiverNumber = -1;
                                            // SIPReceivers holds a media ID as text. A non-numeric
                                            // value throws, and the outer catch then ends
                                            // processing of all remaining rows.
                                            if (Convert.ToInt32(notifications[n].SIPReceivers) > 0)
                                            {
                                                BIGMediaDB receiverMedia = null;
                                                if (bigQuery.GetMediaByID(Convert.ToInt32(notifications[n].SIPReceivers), out receiverMedia))
                                                {
                                                    // The media's Property_1 supplies the number used
                                                    // for the call.
                                                    receiverNumber = Convert.ToInt32(receiverMedia.Property_1);
                                                }
                                            }
                                            if (notifications[n].SIPSenderID > 0)
                                            {
                                                BIGMediaDB senderMedia = null;
                                                if (bigQuery.GetMediaByID(notifications[n].SIPSenderID, out senderMedia))
                                                {
                                                    senderNumber = Convert.ToInt32(senderMedia.Property_1);
                                                }
                                            }

                                            // The receiver number is written to the sender's SIP
                                            // address on the gateway; with no sender, number 0
                                            // builds the address.
                                            if (senderNumber > -1)
                                            {
                                                bigSrv3.Write(notifications[n].SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(senderNumber, "1"), receiverNumber, 0, out idReservation, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                            }
                                            else
                                            {
                                                bigSrv3.Write(notifications[n].SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(0, "1"), receiverNumber, 0, out idReservation, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                            }

                                            _logger.Log((int)BIGLoggingKind.Error, "BigLogic_OnNotificationRequest: SIP notification for logic id " + LogicID.ToString() + " '" + LogicDescription + "' sended to SIP receivers : " + notifications[n].SIPReceivers);
                                            if (EvaluatedValue)
                                            {
                                                listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_True = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_False = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                if (objectKind == NotificationObjectKind.Alarm_Off)
                                                    listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_False = DateTime.MaxValue;
                                                else
                                                    listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_False = Timestamp;
                                                listBIGLogics[IndexLogic].LastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
                                            }
                                        }
                                    }

                                    if (mustSendEmptyNotification)
                                    {
                                        SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind), objectKind, LogicID, EvaluatedValue);
                                    }
                                }
                            }
                            else
                            {//se non ci sono notifiche configurate per lo stato LogicTristate
                                SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(objectKind), objectKind, LogicID, EvaluatedValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole notification and is logged with the method name.
                _logger.Log((int)BIGLoggingKind.Error, this.GetType().Name, "BigLogic_OnNotificationRequest", ex.Message);
            }
        }

        /// <summary>
        /// Invia notifica vuota a tutti i Client per sistemare il cambio di stato allarme
        /// </summary>
        /// <param name="ObjectGroup"></param>
        /// <param name="ObjectKind"></param>
        /// <param name="LogicID"></param>
        /// <param name="EvaluatedValue"></param>
        private void SendEmptyNotificationToAllClient(NotificationObjectKindGroup ObjectGroup, NotificationObjectKind ObjectKind, int LogicID, bool EvaluatedValue)
        {
            #region invio notifica vuota a tutti i client
            // Builds the same header as the channel messages but with no channel elements, e.g.
            // <DataType
            // Kind="Notification"><ObjectGroup>g</ObjectGroup><ObjectKind>k</ObjectKind><ObjectID>12</ObjectID><EvaluatedValue>False</EvaluatedValue></DataType>.
            TextWriter stringWriter = new BIG.Static.Models.BIG.Utf8StringWriter();
            XmlTextWriter textWriter = new XmlTextWriter(stringWriter);
            textWriter.Formatting = Formatting.None;

            //radice
            textWriter.WriteStartElement("DataType");
            textWriter.WriteAttributeString("Kind", "Notification");

            //gruppo ed tipo di oggetto
            textWriter.WriteStartElement("ObjectGroup");
            textWriter.WriteValue(((int)ObjectGroup).ToString());
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ObjectKind");
            textWriter.WriteValue(((int)ObjectKind).ToString());
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ObjectID");//id del BigLogic
            textWriter.WriteValue(LogicID.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("EvaluatedValue");
            textWriter.WriteValue(EvaluatedValue.ToString());
            textWriter.WriteEndElement();

            //chiudo messaggio
            textWriter.WriteEndElement();
            textWriter.Flush();
            string XMLMessage = stringWriter.ToString();
            textWriter.Close();

            long idReservation;
            // Every client with a user name gets it; unlike the channel loops, this one does not
            // skip the server's own GUID.
            for (int i = 0; i < bigSrv3.WelbeRiaClientCount(); i++)
            {
                if (bigSrv3.WelbeRiaClients(i).UserName != null)
                {
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", XMLMessage, 0, "XML", out idReservation, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(i).GUID);
                }
            }

            #endregion
        }

        /// <summary>
        /// Funzione di valutazione delle logiche
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerEvaluateLogic_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timerEvaluateLogic != null)
            {
                // The timer is off during the pass and turned back on in finally.
                timerEvaluateLogic.Enabled = false;
                try
                {
                    //Evaluate BIGLogics
                    if (this.lastMinuteEvaluateLogicRun != DateTime.Now.Minute && listBIGLogics != null && listBIGLogics.Count > 0)
                    {//non viene utilizzato il lock poichè costante le esecuzioni del lock provocano dei ritardi nell'elaborazione in parallelo
                        // One Task per logic, started and not awaited, so the timer is re-enabled
                        // at once while evaluations may still be running.
                        for (int i = 0; i < listBIGLogics.Count; i++)
                        {
                            Task task = new Task(listBIGLogics[i].ExecuteEvaluation);
                            task.Start();
                        }

                        // The minute is stored after the tasks start, so of the ticks from
                        // 10:15:00 to 10:15:59 only the first starts a pass. An empty list stores
                        // nothing, so the check repeats every second.
                        this.lastMinuteEvaluateLogicRun = DateTime.Now.Minute;
                    }
                }
                catch (Exception ex)
                {
                    _logger?.LogException(ex);
                }
                finally
                {
                    timerEvaluateLogic.Enabled = true;
                }
            }
        }
        #endregion
    }//EOC
}//EON

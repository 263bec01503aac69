/*
 * Runs the logic engine. The constructor reads notification, mail, report and push settings from
 * the SETTINGS table and builds the timers, the command queue and the custom-logic manager. Start
 * attaches the timer handlers and launches the one worker thread that drains queued command
 * requests. OnEventTreePopulated loads the logic definitions into the main and reset lists for the
 * first time and starts the one-second evaluation timer. After that, address updates, minute ticks
 * and INTERVAL timers drive evaluation of individual BIGLogic objects, whose events come back to
 * the notification dispatcher. Alarm archive and solve-later calls update BIGLOGICS_LOG rows, and
 * the report methods fill templates or CSV files and send them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Threading;

using System.Xml;
using System.Xml.XPath;

using System.IO;
using System.Timers;

// Import internal BIG! Libraries
using BIG.Static;
using BIG.Shared.Classes;
// Import internal BIGServer3 liberias
using BIG.Database;

using BIG.Calrara.Libraries.Classes;

// Using Users'Libraries
using BIG.Database.Classes;
using BIGServer3;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// Implement all functions and coordinate all object for logic calculation and command execution
    /// </summary>
    public partial class LorleVo
    {

        // Define a private object logger
        private BIG.Shared.Classes.Logger bigLogger = null;
        /// <summary>
        /// Server connection used for every Write and Refresh in this class, such as reset writes,
        /// reserved-address refreshes and client notifications. The same reference is passed by ref
        /// to every BIGLogic, evaluator and custom-logic manager, so they all talk to the same
        /// server object.
        /// </summary>
        private BIGServer3.BIGServer bigSrv3 = null;

        // Timer used to reload the logic library
        private System.Timers.Timer timerReloadLogic;
        // Timer used to call evaluation logic
        private System.Timers.Timer timerEvaluateLogic;

        //timer to run every minute for evaluation of time functions in logic
        private int lastMinuteEvaluateLogicRun = 255;

        // Path to directory containing dynamic load dll
        private string customLogic_Macro_DLLDirectory;

        /// <summary>
        /// Volatile because LoadCustomLogicDLL replaces the instance while address-update threads
        /// may be reading it. Both AddressInCustomLogics and
        /// OnEventAddressUpdatedForMacroAndCustomLogic check it for null before use.
        /// </summary>
        private volatile BIGCustomLogicEvaluationManager customLogicManager;

        /// <summary>
        /// Filled by LoadBIGCalendarsFromDB and passed by ref into each BIGLogic constructor. A
        /// reload clears and refills this same list object instead of replacing it, and then pushes
        /// it again to each logic through UpdateListBIGCalendars. Stop sets it to null.
        /// </summary>
        private volatile List<BIGCalendarDB> listBIGCalendars;

        /// <summary>
        /// Keys are System.Timers.Timer objects and values are List&lt;BIGLogic&gt;. One timer
        /// serves every logic that uses the same INTERVAL second count. CopyLogicData adds entries,
        /// RemoveLogicFromIntervalTimer takes logics out, and timerkeywordInterval_Elapsed handles
        /// the ticks. A timer whose list becomes empty is disabled but stays in the table, and a
        /// later logic with the same interval can reuse it.
        /// </summary>
        private volatile Hashtable keywordIntervalTimer;
        
        // member used to store the culture info of the BIG
        private CultureInfo welbeRiaCultureInfo;        

        /// <summary>
        /// FIFO queue of command requests. ExecBIGLogicCommandsAndScenarios,
        /// ExecBIGLogicResetCommands and ExecBIGLogicViewCommands append to it, and
        /// ExecuteBIGLogicCommands removes the head. Every add and remove is done inside
        /// logicRequestLock. Stop clears it and sets it to null, and Start creates a new one when
        /// it finds null.
        /// </summary>
        private volatile List<LogicRequest> logicRequest = null;
        /// <summary>
        /// Separate lock object, so the queue field can be set to null by Stop or recreated by
        /// Start while producers and the worker still lock on the same object.
        /// </summary>
        private readonly object logicRequestLock = new object();
        /// <summary>
        /// The single consumer thread running ExecuteBIGLogicCommands. Start aborts any previous
        /// thread and creates a new one. The Exec* methods create and start one only when the field
        /// is null or the thread is not alive.
        /// </summary>
        private Thread executeRequestThread = null;

        /// <summary>
        /// True while LoadBIGLogics is rebuilding the lists. The worker does not dequeue while it
        /// is set, so no command runs against a half-updated list. LoadBIGLogicsCollectionFromDB
        /// also checks it before starting a reload.
        /// </summary>
        volatile bool loadingLogics = false;

        /// <summary>
        /// Selects the role this engine plays. True takes the server branches in OnAlarmArchived
        /// and in the notification dispatcher: archiving, user and group media expansion, and the
        /// SMS, Telegram, report and SIP channels. False takes the client branches, which mark rows
        /// solved and skip those channels.
        /// </summary>
        private bool runningAsBIG = true;
        /// <summary>
        /// Changing the role copies the new value to every logic already in both lists. Logics
        /// created later get it through CopyLogicData, so all logic objects follow the same role.
        /// </summary>
        public bool RunningAsBIG
        {
            get
            {
                return runningAsBIG;
            }
            set
            {
                runningAsBIG = value;
                // set RunningAsBIG on all logics
                if (listBIGLogics != null && listBIGLogics.Count > 0)
                {
                    for (int i = 0; i < listBIGLogics.Count; i++)
                        listBIGLogics[i].RunningAsBIG = runningAsBIG;
                }
                if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
                {
                    for (int i = 0; i < listBIGLogicsReset.Count; i++)
                        listBIGLogicsReset[i].RunningAsBIG = runningAsBIG;
                }
            }
        }

        /// <summary>
        /// Kinds of queued work. ExecuteBIGLogicCommands switches on them: true and false set
        /// CurrentValue and run BIGLogicEvaluationValueChange, and reset and view run the logic's
        /// reset or view command lists.
        /// </summary>
        private enum LogicRequestKind
        {
            ExecuteCommandsAndScenarioTrue = 0,
            ExecuteCommandsAndScenarioFalse = 1,
            ExecuteResetCommands = 2,
            ExecuteViewCommands = 3
        }

        /// <summary>
        /// Queue entry that pairs a logic ID with the requested kind and an optional reservation
        /// ID. The worker looks the logic up again when it takes the entry, so a request can
        /// outlive a reload of the lists.
        /// </summary>
        private class LogicRequest
        {
            private int idLogic = 0;
            private int idReservation = 0;
            private LogicRequestKind request = LogicRequestKind.ExecuteCommandsAndScenarioTrue;

            public int IDBIGLogicDB
            {
                get { return this.idLogic; }
                set { this.idLogic = value; }
            }
            public int IDReservation
            {
                get { return this.idReservation; }
                set { this.idReservation = value; }
            }

            public LogicRequestKind Request
            {
                get { return this.request; }
                set { this.request = value; }
            }

            /// <summary>
            /// Constructor used by reset and view requests. It leaves IDReservation at 0, which is
            /// also the value the false branch of the worker passes on.
            /// </summary>
            public LogicRequest(int IDLogic, LogicRequestKind RequestKind)
            {
                this.idLogic = IDLogic;
                this.idReservation = 0;
                request = RequestKind;
            }

            public LogicRequest(int IDLogic, LogicRequestKind RequestKind, int IDReservation)
            {
                this.idLogic = IDLogic;
                this.idReservation = IDReservation;
                request = RequestKind;
            }
        }

        /// <summary>
        /// When true and running as server, alarm notices (AlarmTrue and AlarmFalse) skip the
        /// per-alarm notification records. They use the global popup, balloon, sound, page-jump and
        /// mail settings below instead.
        /// </summary>
        private volatile bool notifyAlwaysAlarmByPassingUserSettings = false;

        /// <summary>
        /// Masking window in minutes for the global notification path. With the default 1, a repeat
        /// of the same channel less than 60 seconds after the last send is dropped, unless the
        /// client logged in within that window.
        /// </summary>
        private volatile int notifyMaskingTime = 1;
        /// <summary>
        /// The popup, sound, balloon and page-jump flags and their IDs feed the XML children
        /// ShowPopup, PlayAudio, ShowBalloon and PageJump, which are built only on the global alarm
        /// path.
        /// </summary>
        private volatile bool notifyWithPopup = false;
        private volatile bool notifyWithPopupAllowClosure = true;
        private volatile bool notifyWithSound = false;
        private volatile int notifyWithSoundID = -1;
        private volatile bool notifyWithSoundRepeat = false;
        private volatile int notifyWithSoundRepeatInterval = 5;
        private volatile bool notifyWithBalloon = false;
        private volatile bool notifyWithPageJump = false;
        private volatile int notifyWithPageJumpID = -1;
        /// <summary>
        /// Global mail switches. notifyResetWithEMail also allows a mail when the alarm clears, and
        /// notifyReceiversMail is the receiver string passed to SendMail on that path.
        /// </summary>
        private volatile bool notifyWithEMail = false;
        private volatile bool notifyResetWithEMail = false;
        private volatile string notifyReceiversMail = "";

        /// <summary>
        /// Push credentials and machine ID read by LoadPushParameters. They are passed unchanged to
        /// NotifyPushToClient for each push-enabled notification record.
        /// </summary>
        private volatile bool notifyWithPush = false;
        private volatile string pushAppID = "";
        private volatile string pushOneSignalBasicAuthID = "";
        private volatile string pushMachineID = "";

        /// <summary>
        /// SMTP settings shared by the report mails in SendReport and by both notification mail
        /// paths. The port defaults to 0 when the row is missing.
        /// </summary>
        private volatile string emailServer = "";
        private volatile int emailServerPort = 0;
        private volatile string emailSMTPUser = "";
        private volatile string emailSMTPPassword = "";
        private volatile string emailSenderMail = "";
        private volatile string emailSenderName = "";
        private volatile bool emailEnableSSL = false;
        private volatile bool emailEnableTSL = false;

        /// <summary>
        /// Report storage settings. When reportSaveOnDisk is set, SaveReportOnFile copies each
        /// generated report into reportSaveOnDiskFolder. GeneratePDFReportInRange copies into that
        /// folder whenever it exists, whatever the flag says.
        /// </summary>
        private volatile bool reportSaveOnDisk = false;
        private volatile string reportSaveOnDiskFolder = "";
        private volatile int reportSaveOnDiskRemoveOlderFile = 60;

        /// <summary>
        /// FTP target used by SendReport after the file is saved. The port defaults to 21 when no
        /// row exists.
        /// </summary>
        private volatile bool reportUploadFTP = false;
        private volatile string reportUploadFTPHost = "";
        private volatile int reportUploadFTPPort = 21;
        private volatile string reportUploadFTPUser = "";
        private volatile string reportUploadFTPPassword = "";

        // variables used to se if a clietn address is changed, and a logic evaluation have to run
        private List<string> listAddressesInLogic = new List<string>();

        /// <summary>
        /// Returns the live list that FillListAddressInLogic rebuilds after each load, not a copy.
        /// After Stop it returns null.
        /// </summary>
        public List<string> AddressesInLogic
        {
            get { return listAddressesInLogic; }
        }
        /// <summary>
        /// The macro address list is declared and exposed here, but no code in this class fills it.
        /// </summary>
        private List<string> listAddressesInMacro = new List<string>();

        public List<string> AddressesInMacro
        {
            get { return listAddressesInMacro; }
        }

        /// <summary>
        /// Delegates to the custom-logic manager and answers false while no manager exists.
        /// </summary>
        public bool AddressInCustomLogics(string InstanceGUID, string Address)
        {
            bool isInCustomLogics = false;
            if (customLogicManager != null)
                isInCustomLogics = customLogicManager.AddressInCustomLogics(InstanceGUID, Address);
            return isInCustomLogics;
        }

        /// <summary>
        /// Device-type IDs looked up once in the constructor and passed to every BIGLogic
        /// constructor, both in LoadBIGLogics and in the worker's on-demand load.
        /// </summary>
        private int idMelvetoThermostatDevice = 0;
        private int idMelvetoDoubleThermostatDevice = 0;
        private int idMelvetoThermostatTouch21814Device = 0;
        private int idMelvetoThermostatTouch2972Device = 0;
        private int idMelvetoThermostatTouchDevice = 0;
       
        // Public events that return logic evaluation state
        public event UpdateLogicEndedEventHandler UpdateLogicEnded;
        /// <summary>
        /// Raised with the scenario ID and client instance GUID each time a logic requests a
        /// scenario, through BIGLogic_ScenarioExecutionRequest. It is dropped when no handler is
        /// attached.
        /// </summary>
        public event LogicManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

        /// <summary>
        /// Reloads calendars, makes sure a queue exists, reattaches timer handlers, enables the
        /// 30-minute reload timer and restarts the worker thread. The one-second evaluation timer
        /// is not started here; OnEventTreePopulated or the end of a LoadBIGLogics run enables it.
        /// Any exception stops the remaining steps, is logged, and makes the method return false.
        /// </summary>
        public bool Start()
        {
            bool ris = true;
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Service Starting...");
                
                // Calendars are loaded first, so logics created by later loads receive a filled
                // list.
                LoadBIGCalendarsFromDB();
                               

                // gestisce richiesta di logiche di comando da eseguire
                if (logicRequest == null)
                    logicRequest = new List<LogicRequest>();

                // Timer handlers detached by Stop are attached again. Removing first avoids a
                // second subscription on the first start.
                timerEvaluateLogic.Elapsed -= new ElapsedEventHandler(TimerEvaluateLogic_Elapsed);
                timerEvaluateLogic.Elapsed += new ElapsedEventHandler(TimerEvaluateLogic_Elapsed);
                timerReloadLogic.Elapsed -= new ElapsedEventHandler(timerReloadLogic_Elapsed);
                timerReloadLogic.Elapsed += new ElapsedEventHandler(timerReloadLogic_Elapsed);
                timerReloadLogic.Enabled = true;
                // Keyword-interval timers only get their handler attached again; their Enabled
                // state is left as it is. CopyLogicData enables them when a logic joins.
                foreach (object itemTimer in keywordIntervalTimer.Keys)
                {
                    ((System.Timers.Timer)itemTimer).Elapsed -= new ElapsedEventHandler(timerkeywordInterval_Elapsed);
                    ((System.Timers.Timer)itemTimer).Elapsed += new ElapsedEventHandler(timerkeywordInterval_Elapsed);
                }

                // Any previous worker is aborted before a new one is started, so at most one
                // thread created here drains the queue.
                if (executeRequestThread != null)
                    executeRequestThread.Abort();
                executeRequestThread = null;
                executeRequestThread = new Thread(new ThreadStart(ExecuteBIGLogicCommands));
                executeRequestThread.Start();                

                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Service Started.");
            }
            catch (Exception exc)
            {
                ris = false;
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "LorleVo.Start", exc.Message);
            }
            return ris;
        }

        /// <summary>
        /// Shuts down in this order: worker thread, evaluation and reload timers, keyword-interval
        /// timers, queue, logics, calendars, address list. The worker is stopped first so it does
        /// not dequeue into lists that are about to be disposed. An exception skips the rest, is
        /// logged and gives false.
        /// </summary>
        public bool Stop()
        {
            bool ris = true;
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Service Stopping...");
                // Stop all running timers           
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Stopping all timers...");
                // Aborting the worker ends its polling loop, so no queued request is processed
                // from here on.
                if (executeRequestThread != null)
                    executeRequestThread.Abort();
                executeRequestThread = null;

                if (timerEvaluateLogic != null)
                {
                    timerEvaluateLogic.Elapsed -= new ElapsedEventHandler(TimerEvaluateLogic_Elapsed);
                    timerEvaluateLogic.Stop();
                }

                if (timerReloadLogic != null)
                {
                    timerReloadLogic.Elapsed -= new ElapsedEventHandler(timerReloadLogic_Elapsed);
                    timerReloadLogic.Stop();
                }

                // Keyword timers are stopped and detached but stay in the hashtable with their
                // logic lists.
                foreach (object itemTimer in keywordIntervalTimer.Keys)
                {
                    ((System.Timers.Timer)itemTimer).Elapsed -= new ElapsedEventHandler(timerkeywordInterval_Elapsed);
                    ((System.Timers.Timer)itemTimer).Stop();
                }

                // arresta la coda di esecuzione comandi logiche
                if (logicRequest != null)
                    logicRequest.Clear();
                // Left null so that Start creates a new, empty queue.
                logicRequest = null;

                // Dispose logics
                if (listBIGLogics != null)
                {
                    // Each logic is disposed before the list is cleared, which releases whatever
                    // it holds before the references are dropped.
                    for (int i = 0; i < listBIGLogics.Count; i++)
                        listBIGLogics[i].Dispose();
                    listBIGLogics.Clear();
                }
                listBIGLogics = null;

                // Dispose logicsReset
                if (listBIGLogicsReset != null)
                {
                    for (int i = 0; i < listBIGLogicsReset.Count; i++)
                        listBIGLogicsReset[i].Dispose();
                    listBIGLogicsReset.Clear();
                }
                listBIGLogicsReset = null;

                // Dispose calendars
                if (listBIGCalendars != null)
                    listBIGCalendars.Clear();
                listBIGCalendars = null;


                if (listAddressesInLogic != null)
                    listAddressesInLogic.Clear();
                listAddressesInLogic = null;

                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Service Stopped.");

            }
            catch (Exception exc)
            {
                ris = false;
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "LorleVo.Stop", exc.Message);
            }
            return ris;
        }

        /// <summary>
        /// Stops everything, then disposes the custom-logic manager. Dispose does not build a new
        /// manager; only the constructor and LoadCustomLogicDLL do.
        /// </summary>
        public void Dispose()
        {
            Stop();

            customLogicManager.Dispose();

            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Service Disposed.");
        }

        /// <summary>
        /// Stores the shared references, builds the culture used for parsing, looks up the
        /// device-type IDs, reads all setting groups, creates the lists and the custom-logic
        /// manager, and prepares the timers. Only the reload timer is enabled here; the evaluation
        /// timer is created stopped.
        /// </summary>
        public LorleVo(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIG.Database.BIGQuery BIGQuery, string CustomLogic_Macro_DLLDirectory)
        {
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;
            customLogic_Macro_DLLDirectory = CustomLogic_Macro_DLLDirectory;

            // LCID 1033 is en-US, made non-user-overridable. The separators are then forced to '.'
            // for decimals, ':' for time and '-' for dates. The object is passed by ref to every
            // BIGLogic, so number and date text is read the same way whatever the machine culture
            // is.
            welbeRiaCultureInfo = new CultureInfo(1033, false);
            welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = '.'.ToString();
            welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ':'.ToString();
            welbeRiaCultureInfo.DateTimeFormat.DateSeparator = '-'.ToString();

            // Five lookups that use the same name, family and manufacturer and differ only in the
            // numeric code. The IDs they return are passed unchanged to each BIGLogic.
            idMelvetoThermostatDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HVAC, BIG.Static.Enum.ManufacturerSystem.Melveto_By_Me, 14451); //MELVETO BY-ME Thermostat
            idMelvetoDoubleThermostatDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HVAC, BIG.Static.Enum.ManufacturerSystem.Melveto_By_Me, 14430); //MELVETO BY-ME double Thermostat
            idMelvetoThermostatTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HVAC, BIG.Static.Enum.ManufacturerSystem.Melveto_By_Me, 2952); //MELVETO BY-ME Thermostat touch
            idMelvetoThermostatTouch21814Device = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HVAC, BIG.Static.Enum.ManufacturerSystem.Melveto_By_Me, 21814); //MELVETO BY-ME Thermostat touch
            idMelvetoThermostatTouch2972Device = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HVAC, BIG.Static.Enum.ManufacturerSystem.Melveto_By_Me, 2972); //MELVETO BY-ME Thermostat touch

            // The settings are read before any logic exists, because the notification dispatcher
            // and the report methods read these fields directly.
            LoadAlarmsNotificationParameters();
            LoadEMailParameters();
            LoadReportParameters();
            LoadPushParameters();
            

            // routin to manage logic evaluation and change
            logicRequest = new List<LogicRequest>();

            // customList of BIGLogic
            listBIGLogics = new List<BIGLogic>();
            listBIGLogicsReset = new List<BIGLogic>();
            
            // Load custom logic manager
            customLogicManager = new BIGCustomLogicEvaluationManager(ref bigLogger, ref bigQuery, ref bigSrv3, CustomLogic_Macro_DLLDirectory);
          
            // Ticks every 1000 ms, but the handler acts only when the clock minute changes. Each
            // logic's minute evaluation therefore runs at most about one second late.
            timerEvaluateLogic = new System.Timers.Timer();
            // start evaluation after 1 second to have initial calculation of all logics
            timerEvaluateLogic.Interval = 1000;
            timerEvaluateLogic.Elapsed += new ElapsedEventHandler(TimerEvaluateLogic_Elapsed);

            // Init logic reload timer
            timerReloadLogic = new System.Timers.Timer();
            // 30 × 60 × 1000 = 1,800,000 ms, which is one reload every 30 minutes. The timer is
            // enabled already in the constructor, before Start.
            timerReloadLogic.Interval = 30 * 60 * 1000;
            timerReloadLogic.Elapsed += new ElapsedEventHandler(timerReloadLogic_Elapsed);
            timerReloadLogic.Enabled = true;

            // Filled as logics containing INTERVAL are copied in; see CopyLogicData.
            keywordIntervalTimer = new Hashtable();
        }

        //timer to execute the reload of logic from database
        private void timerReloadLogic_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled while the reload runs, so a slow database read is not entered again by the
            // next tick. Re-enabling in finally starts a new 30-minute countdown from the end of
            // this reload.
            timerReloadLogic.Enabled = false;
            try
            {
                LoadBIGLogicsCollectionFromDB();
            }
            catch (Exception ex)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "timerReloadLogic_Elapsed", ex.Message);
            }
            finally
            {
                // Runs even when the reload throws, so periodic reloads never stop after a single
                // failure.
                timerReloadLogic.Enabled = true;
            }
        }

        /// <summary>
        /// Handles one shared INTERVAL timer. It flips keywordIntervalValueTrue on every logic in
        /// the timer's list, evaluates each one, and then switches the timer between two periods.
        /// For INTERVAL 10 the logic holds 10000 ms and the timer starts at 9000 ms. After 9 s it
        /// flips and the period becomes 1000 ms; after 1 s it flips back and the period returns to
        /// 10000 − 1000 = 9000 ms. So each 10-second cycle contains one 1-second state.
        /// </summary>
        private void timerkeywordInterval_Elapsed(object sender, ElapsedEventArgs e)
        {
            ((System.Timers.Timer)sender).Enabled = false;
            try
            {
                int intervalToChange = -1;

                // The sender timer is the hashtable key, so its list holds exactly the logics
                // sharing this interval.
                List<BIGLogic> logics = (List<BIGLogic>)keywordIntervalTimer[(System.Timers.Timer)sender];

                foreach (BIGLogic itemBIGLogic in logics)
                {
                    // All logics on one timer flip together, so they stay in phase.
                    itemBIGLogic.keywordIntervalValueTrue = !itemBIGLogic.keywordIntervalValueTrue;
                    // Every logic on one timer has the same interval in milliseconds, so the value
                    // left after the loop is that shared interval.
                    intervalToChange = itemBIGLogic.keywordIntervalInterval;

                    itemBIGLogic.Evaluate(false);
                }

                // The current period tells which half of the cycle has just ended: 1000 means the
                // short phase is over and the long phase of interval − 1000 ms starts next.
                if (((System.Timers.Timer)sender).Interval == 1000)
                    ((System.Timers.Timer)sender).Interval = (intervalToChange - 1000);
                else
                    ((System.Timers.Timer)sender).Interval = 1000;
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "timerkeywordInterval_Elapsed", exc.Message);
            }
            finally
            {
                ((System.Timers.Timer)sender).Enabled = true;
            }
        }


        /// <summary>
        /// Read all notifications parameters from db
        /// </summary>
        public void LoadAlarmsNotificationParameters()
        {
            //Read parameter 'notify always' from db ad set member notifyAlwaysAlarmByPassingUserSettings value
            notifyAlwaysAlarmByPassingUserSettings = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyAlwaysAlarmBypassingUserSettings", "VALUE", false, false);
            //Read parameter 'notify masking time when no evaulation change', from db ad set member notifyMaskingTime value
            notifyMaskingTime = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyMaskingTime", "VALUE", 1, false);

            //Read parameters 'notify with popup' from db ad set members notifyWithPopup, notifyWithPopupAllowClosure value
            notifyWithPopup = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithWindow", "VALUE", false, false);
            // Each call names the setting row and gives a fallback. Here a missing row means
            // popups may be closed, while every other boolean in this group falls back to false.
            notifyWithPopupAllowClosure = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithWindowAllowClose", "VALUE", true, false);

            //Read parameters 'notify with sound' from db ad set members notifyWithSound, notifyWithSoundID, notifyWithSoundRepeat, notifyWithSoundRepeatInterval value
            notifyWithSound = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSound", "VALUE", false, false);
            // A missing sound row leaves the ID at −1 and the repeat interval at 5. These values
            // go straight into the PlayAudio element.
            notifyWithSoundID = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundSelectedID", "VALUE", -1, false);
            notifyWithSoundRepeat = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundRepeat", "VALUE", false, false);
            notifyWithSoundRepeatInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithSoundRepeatInterval", "VALUE", 5, false);

            //Read parameters 'notify with balloom' from db ad set member notifyWithBalloon value
            notifyWithBalloon = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithBalloon", "VALUE", false, false);

            //Read parameters 'notify with page jump' from db ad set members notifyWithPageJump, notifyWithPageJumpID value
            notifyWithPageJump = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithPageJump", "VALUE", false, false);
            // The page ID falls back to −1 and is written as the PageJump element value.
            notifyWithPageJumpID = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithPageJumpPageID", "VALUE", -1, false);

            //Read parameters 'notify with email' from db ad set members notifyWithEMail, notifyReceiversMail value
            notifyWithEMail = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyWithEMail", "VALUE", false, false);
            notifyResetWithEMail = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyResetWithEMail", "VALUE", false, false);
            // Receiver string read as stored and passed unchanged to SendMail on the global alarm
            // path.
            notifyReceiversMail = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_NotifyReceiversMail", "VALUE", "", false);
        }

        /// <summary>
        /// Read all push parameters from db
        /// </summary>
        public void LoadPushParameters()
        {
            // The three push values fall back to empty strings when their rows are missing.
            pushMachineID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LicenceForcedMachineID", "VALUE", "", true);
            pushAppID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalAppID", "VALUE", "", true);
            pushOneSignalBasicAuthID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalBasicAuthKey", "VALUE", "", true);
        }

        /// <summary>
        /// Read all email notification parameter from db
        /// </summary>
        public void LoadEMailParameters()
        {
            //Read email server parameters from db
            emailServer = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "", true);
            // Every SMTP value is read fresh on each call, so calling LoadEMailParameters again
            // applies edited settings to the next mail.
            emailServerPort = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", 0, true);
            emailSMTPUser = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "", true);
            emailSMTPPassword = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "", true);
            emailSenderMail = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "", true);
            emailSenderName = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "", true);
            emailEnableSSL = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false, true);
            emailEnableTSL = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableTSL", "VALUE", false, true);
        }

        /// <summary>
        /// Reads the disk and FTP report settings. The save folder defaults to the logger's file
        /// path, the age limit to 60 and the FTP port to 21. Each call also deletes two other
        /// report setting rows from SETTINGS, so those names never stay in the table after this
        /// method runs.
        /// </summary>
        public void LoadReportParameters()
        {
            reportSaveOnDisk = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk", "VALUE", false, true);
            reportSaveOnDiskFolder = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk_Folder", "VALUE", bigLogger.FilePath, true);
            reportSaveOnDiskRemoveOlderFile = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_SaveOnDisk_RemoveFileDaysOlder", "VALUE", 60, true);

            // The two DELETE statements use a 30-second timeout and run before the FTP settings
            // are read.
            bigQuery.ExecuteNonQueryRequest(@"DELETE FROM SETTINGS WHERE NAME='LogicManager_Report_EMail';", 30);
            bigQuery.ExecuteNonQueryRequest(@"DELETE FROM SETTINGS WHERE NAME='LogicManager_Report_EMail_Receivers';", 30);

            reportUploadFTP = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP", "VALUE", false, true);
            reportUploadFTPHost = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Host", "VALUE", "", true);
            reportUploadFTPPort = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Port", "VALUE", 21, true);
            reportUploadFTPUser = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Username", "VALUE", "", true);
            reportUploadFTPPassword = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LogicManager_Report_FTP_Password", "VALUE", "", true);
        }

        /// <summary>
        /// This method run when an alarm is archived
        /// it search in active alarms all alarms id  who have respective id in IDsBigLogicLog collection
        /// then it update a record with some informations
        /// </summary>
        /// <param name="IDsBigLogicLog">Primary key of items to archive</param>
        public void OnAlarmArchived(string IDsBigLogicLog, string IDsBIGLogic, string Username, string Note, string Workstation)
        {
            // Send notification reset-alarm request to all connected client
            // search all logics who have alarm and alarm reset in order to populate listNotificationMessages
            BIGLogicDB logic = null;
            // Receives the unique ID from each server Write and is otherwise unused here.
            long ex_uid;

            // The two comma lists are parallel: position i of the log IDs belongs to position i of
            // the logic IDs. For example "12,15" with "3,7" archives log 12 of logic 3 and log 15
            // of logic 7. Empty entries are dropped, and the logic list must have at least as many
            // entries as the log list.
            string[] arrayIDLogicLogs = IDsBigLogicLog.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] arrayIDLogics = IDsBIGLogic.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // Collects one comma-terminated ID per processed entry, for example "12,15,". It is
            // published once at the end on the reserved RESERVED_ALARM_RESET address.
            string idsLogicLogsToReset = "";
            int idLogicLog = -1;
            int idLogic = -1;
            Exception ex = null;

            // Convert.ToInt32 throws on a non-numeric entry. Nothing in this method catches it, so
            // the exception goes to the caller.
            for (int i = 0; i < arrayIDLogicLogs.Length; i++)
            {
                idLogicLog = Convert.ToInt32(arrayIDLogicLogs[i]);
                idLogic = Convert.ToInt32(arrayIDLogics[i]);

                // True means the logic still exists in the database and its reset commands, reset
                // target and notification can be used. Otherwise the else branch archives the log
                // rows alone.
                if (bigQuery.GetBIGLogicByID(idLogic, ref logic, ref ex))
                {
                    //if some reset commands are present, we execute them
                    if (logic.ResetCommands.Length > 0)
                        ExecBIGLogicResetCommands(logic.ID);

                    string note = "";
                    // Server role. Queued reset commands come first. Then the oldest unarchived
                    // log row is found when no row ID was given, matching rows are archived, and a
                    // notification with kind NotifyLogic and value true is raised. The dispatcher
                    // turns that pair into AlarmFalse with value false, so clients receive a
                    // "(SOLVED)" notice.
                    if (runningAsBIG)
                    {
                        // idLogicLog parameter can be reset, here we check it and fill it in case it needs to be
                        if (idLogicLog < 1)
                            int.TryParse(bigQuery.GetScalarRequestValue("SELECT TOP 1 ID FROM [BIGLOGICS_LOG] WHERE [ID_BIGLogic]=" + idLogic.ToString() + " AND [STATE]<" + ((int)BIG.Static.Enum.LogicLogState.Archived).ToString() + " ORDER BY [TimeStamp]"), out idLogicLog);
                        
                        // If the caller passed an ID below 1, the TOP 1 query picks the oldest row
                        // of this logic whose state is below Archived. If none exists, TryParse
                        // leaves 0, no UPDATE runs, and "0," is still appended.
                        BIGLogicLogDB bigLogicLog = null;
                        // The row is read for its State and TimeStamp, which bound the UPDATE.
                        // Every row of this logic with the same state and a timestamp at or before
                        // this row's is archived together. Rows at 10:00 and 10:05 in the same
                        // state are both archived when the 10:05 row is chosen. Rows are updated,
                        // not deleted.
                        bigQuery.GetBIGLogicLogByID(idLogicLog, ref bigLogicLog);

                        // Archived record are not deleted from table in order to preserve 'code' (GUID)
                        // So to archive an alarm simply update the record
                        // SQL.NET ACCEPT SQLINJECTION, in that case the parameters Note, Username and Workstation are given by user, and for security reasons the quotes are escaped
                        if (idLogicLog > 0)
                            bigQuery.ExecuteNonQueryRequest(
                                "UPDATE BIGLOGICS_LOG" +
                                " SET" +
                                " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Archived).ToString() + "," +
                                " RESET_TIMESTAMP=GETDATE()," +
                                " RESET_NOTES='" + Conversion.StrToSQL(Note) + "'," +
                                " RESET_PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                " RESET_USERNAME='" + Conversion.StrToSQL(Username) + "'" +
                                " WHERE ID_BIGLogic=" + idLogic.ToString() +
                                " and STATE = " + (int)bigLogicLog.State +
                                " and TimeStamp <= " + Conversion.DateTimeToSQL(bigLogicLog.TimeStamp), 30
                                );
                        // append id log to idsLogicLogsToReset
                        idsLogicLogsToReset += idLogicLog + ",";
                        // Send notification alarm request to all client
                        BIGLogic_OnNotificationRequest(logic.ID, logic.IDTypeAlarm, BIG.Static.Enum.BIGLogicKind.NotifyLogic, logic.Description, Note, DateTime.Now, true);

                        // Send reset command (true) if present so as to reset the device status as well
                        if (logic.ResetInstanceGuid != "" && logic.ResetAddress != "")
                        {
                            // The reset value goes to the device only when both the instance GUID
                            // and the address are set, so the device state is reset together with
                            // the log.
                            bigSrv3.Write(logic.ResetInstanceGuid, logic.ResetAddress, logic.ResetValue, 0, out ex_uid);
                        }
                    }
                    else//running as client
                    {
                        // Client role. When a reset write is sent, the log rows are left for the
                        // server to update. Otherwise this branch marks rows Solved itself.
                        bool updateStateSolved = true;
                        // Both reset fields must be non-empty before the write is tried. Otherwise
                        // updateStateSolved stays true.
                        if (logic.ResetInstanceGuid != "" && logic.ResetAddress != "")
                        {
                            bigSrv3.Write(logic.ResetInstanceGuid, logic.ResetAddress, logic.ResetValue, 0, out ex_uid);
                            updateStateSolved = false;
                        }

                        //sono al server e resetto le logiche di allarme che puntano alla stessa istanza e alla stessa funzione
                        //stato = risolto
                        if (updateStateSolved)
                        {
                            // Generated note recorded on the earlier rows, naming the user and the
                            // log ID that triggered the solve.
                            note = "User " + Username + " has solved instance of same alarm (idLogicLog " + (idLogicLog).ToString() + ") with the same idLogic";

                            // First marks every earlier unsolved row of the logic (ID below
                            // idLogicLog) as Solved by 'System' with the generated note. The next
                            // statement then records the chosen row under the user's name and
                            // note.
                            bigQuery.ExecuteNonQueryRequest(
                                    "UPDATE BIGLOGICS_LOG" +
                                    " SET" +
                                    " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + "," +
                                    " NOTES='" + Conversion.StrToSQL(note) + "'," +
                                    " TIMESTAMP_SOLUTION=GETDATE()," +
                                    " PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                    " USERNAME='System'" +
                                    " WHERE ID_BIGLOGIC=" + ((BIGAbstractClassDB)logic).ID.ToString() + " AND STATE<" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + " AND ID<" + (idLogicLog).ToString() + ";"
                                    , 30);

                            // SQL.NET ACCEPT SQLINJECTION, in that case the parameters Note, Username and Workstation are given by user, and for security reasons the quotes are escaped
                            bigQuery.ExecuteNonQueryRequest(
                                "UPDATE BIGLOGICS_LOG" +
                                " SET" +
                                " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + "," +
                                " NOTES='" + Conversion.StrToSQL(Note) + "'," +
                                " TIMESTAMP_SOLUTION=GETDATE()," +
                                " PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                " USERNAME='" + Conversion.StrToSQL(Username) + "'" +
                                " WHERE ID=" + (idLogicLog).ToString() + ";", 30
                                );

                            // append id log to idsLogicLogsToReset
                            idsLogicLogsToReset += logic.ID + ",";

                            // Send notification alarm request to all client
                            BIGLogic_OnNotificationRequest(logic.ID, logic.IDTypeAlarm, BIG.Static.Enum.BIGLogicKind.NotifyLogic, logic.Description, Note, DateTime.Now, true);
                        }
                    }
                }
                else//Archive alarm of logic software created by proxy server at runtime, bypassing logic reset command
                {
                    // The logic no longer exists in the database, so there are no reset commands,
                    // no reset write and no notification. Only the log rows are updated.
                    string note = "";

                    // The server role archives the rows only when a positive row ID was given. It
                    // stores TIMESTAMP_SOLUTION and NOTES instead of the RESET_ columns used
                    // above.
                    if (runningAsBIG)
                    {
                        if (idLogicLog > 0)
                        {
                            // State and timestamp of the given row bound the update, the same way
                            // as in the branch for logics that still exist.
                            BIGLogicLogDB bigLogicLog = null;
                            bigQuery.GetBIGLogicLogByID(idLogicLog, ref bigLogicLog);

                            // Archived record are not deleted from table in order to preserve 'code' (GUID)
                            // So to archive an alarm simply update the record
                            // SQL.NET ACCEPT SQLINJECTION, in that case the parameters Note, Username and Workstation are given by user, and for security reasons the quotes are escaped
                            bigQuery.ExecuteNonQueryRequest(
                                "UPDATE BIGLOGICS_LOG" +
                                " SET" +
                                " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Archived).ToString() + "," +
                                " TIMESTAMP_SOLUTION=GETDATE()," +
                                " NOTES='" + Conversion.StrToSQL(Note) + "'," +
                                " PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                " USERNAME='" + Conversion.StrToSQL(Username) + "'" +
                                " WHERE ID_BIGLogic=" + idLogic.ToString() +
                                " and STATE = " + (int)bigLogicLog.State +
                                " and TimeStamp <=" + Conversion.DateTimeToSQL(bigLogicLog.TimeStamp) + " ;", 30
                                );
                        }
                        // append id log to idsLogicLogsToReset
                        idsLogicLogsToReset += idLogicLog + ",";
                    }
                    else
                    {
                        //sono al server e resetto le logiche di allarme che puntano alla stessa istanza e alla stessa funzione
                        //stato = risolto

                        note = "User " + Username + " has solved instance of same alarm (idLogicLog " + (idLogicLog).ToString() + ") with the same idLogic";

                        // The client role recovers the logic ID from the log row itself, because
                        // the logic record is gone.
                        int idTmp = 0;
                        // A missing row leaves idTmp at 0. Then no update runs and "0," is
                        // appended.
                        int.TryParse(bigQuery.GetScalarRequestValue("SELECT ID_BIGLogic FROM [BIGLOGICS_LOG] WHERE [ID]=" + idLogicLog.ToString()), out idTmp);

                        // Same two-step solve as the client branch above: earlier unsolved rows
                        // are credited to 'System', then the given row to the user.
                        if (idTmp > 0)
                        {
                            bigQuery.ExecuteNonQueryRequest(
                                    "UPDATE BIGLOGICS_LOG" +
                                    " SET" +
                                    " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + "," +
                                    " NOTES='" + Conversion.StrToSQL(note) + "'," +
                                    " TIMESTAMP_SOLUTION=GETDATE()," +
                                    " PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                    " USERNAME='System'" +
                                    " WHERE ID_BIGLOGIC=" + idTmp.ToString() + " AND STATE<" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + " AND ID<" + (idLogicLog).ToString() + ";"
                                    , 30);

                            // SQL.NET ACCEPT SQLINJECTION, in that case the parameters Note, Username and Workstation are given by user, and for security reasons the quotes are escaped
                            bigQuery.ExecuteNonQueryRequest(
                                "UPDATE BIGLOGICS_LOG" +
                                " SET" +
                                " STATE=" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + "," +
                                " NOTES='" + Conversion.StrToSQL(Note) + "'," +
                                " TIMESTAMP_SOLUTION=GETDATE()," +
                                " PCNAME='" + Conversion.StrToSQL(Workstation) + "'," +
                                " USERNAME='" + Conversion.StrToSQL(Username) + "'" +
                                " WHERE ID=" + (idLogicLog).ToString() + ";", 30
                                );

                        }
                        // append id log to idsLogicLogsToReset
                        idsLogicLogsToReset += idTmp + ",";
                    }
                }
            }
            // Every loop pass appends an ID, so the refresh is skipped only when the log ID list
            // was empty.
            if (idsLogicLogsToReset != "")
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_RESET", idsLogicLogsToReset, 0, "STRING", out ex_uid);
        }

        /// <summary>
        /// evaluate conditions tipe logic and raise BIGSRV refresh on a reserved address containing
        /// id_conditions_Evaluation_value pairs
        /// </summary>
        /// <param name="IDsConditionsToEvaluate"></param>
        public void EvaluateConditions(string[] IDsConditionsToEvaluate)
        {
            // Stays at its default if the query fails, and then nothing is evaluated or published.
            List<BIGLogicConditionDB> conditions = default;

            // An empty calendar list is handed to the evaluator, so a CALENDAR token in a
            // condition has no calendar data to use. The single evaluator is reused for every
            // condition and its stack is cleared before each one.
            try
            {
                long ex_uid;
                // Collects "ID_value|" pairs. Conditions 4 and 9 evaluating to 1 and 0 give
                // "4_1|9_0|", and a condition that fails to evaluate gives "4_|".
                string valutations = "";

                // create a calendar list to pass in order to avoid query on DB
                // calendar function is not supported in logic conditions
                List<BIGCalendarDB> calendars = new List<BIGCalendarDB>();

                // Must evaluate all functions included in the logic
                BIGRPNEvaluate evaluator = new BIGRPNEvaluate(null, ref bigLogger, ref bigSrv3, ref bigQuery, ref welbeRiaCultureInfo, ref  calendars);
                // Get the functions (comma separated) from logic record
                if (bigQuery.GetBIGLogicConditionsByIDs(string.Join(",",IDsConditionsToEvaluate), ref conditions))
                {
                    // Processed in the order the query returns the conditions.
                    for (int i = 0; i < conditions.Count; i++)
                    {
                        // Conditions whose operator lies in the enum range InClone..NotInClone,
                        // limits included, are skipped and produce no pair.
                        if (conditions[i].Operator < BIG.Static.Enum.BIGLogicOperator.InClone ||
                            conditions[i].Operator > BIG.Static.Enum.BIGLogicOperator.NotInClone)
                        {

                            // Builds the RPN text as operand 1, optional operand 2, operator,
                            // optional NOT. Operand1 "G_A", Operand2 "5" and operator ">" give
                            // "G_A 5 >"; if negated, "G_A 5 > NOT".
                            string condition = conditions[i].Operand1;
                            // Operands of kind Empty are left out, which suits one-operand
                            // operators.
                            if (conditions[i].Operand2Kind != BIG.Static.Enum.BIGLogicOperandKind.Empty)
                                condition += " " + conditions[i].Operand2;
                            condition += " " + conditions[i].OperatorAsRPN;
                            // NOT is appended after the operator, so it inverts the operator's
                            // result.
                            if (conditions[i].Negate == true)
                                condition += " NOT";

                            // Stays empty when evaluation fails; see
                            // BIGLogicConditionEvaluateCycle.
                            string valueEvaluated = "";
                            // exec the evaluation
                            evaluator.ClearStack();
                            // The stack was just cleared, so each condition starts from an empty
                            // stack.
                            BIGLogicConditionEvaluateCycle(evaluator, condition, out valueEvaluated);

                            // append the id_cond and value
                            valutations += conditions[i].ID + "_" + valueEvaluated + "|";
                        }
                    }

                    // raise BIGSRV refresh on a reserved address containing id_conditions_Evaluation_value pairs

                    bigSrv3.Refresh(
                        "11111111-1111-1111-1111-111111111111",
                        "RESERVED_LOGIC_CONDITION_EVALUATED",
                        valutations,
                        0,
                        "STRING",
                        out ex_uid);
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "EvaluateConditions, exception: ", ex.Message);
            }

        }

        /// <summary>
        /// Evaluate the calculation of a function without check if logic to be evaluated are changed
        /// include a singled out method so as to allow all condition evaluation in parallel way
        /// </summary>
        private void BIGLogicConditionEvaluateCycle(BIGRPNEvaluate rpnEvaluate, string LogicFunctionToEvaluate, out string EvaluationValue)
        {
            // Set first, so every failure path leaves an empty string.
            EvaluationValue = "";
            try
            {
                // Index of the token being handled. The loop advances it by one per token, and log
                // messages report it.
                int arrayRPNFieldsPosition = 0;
                // Split the function in a string array: address value ....
                string[] arrayRPNFields = LogicFunctionToEvaluate.Split(new char[] { ' ' });
                // For all item in the arrayRPNFields group value pair and execute the command

                bool ris = true;

                // Set by Function_Break; true ends token processing early.
                bool exit = false;
                // Inner handler for exceptions thrown while processing tokens. The outer handler
                // covers errors around it.
                try
                {
                    // Processes the tokens left to right. It stops after the last token or at the
                    // first token whose handler returns false. Tokens come from splitting on
                    // single spaces, so two spaces in a row produce an empty token, which falls
                    // through to the literal parsing at the end.
                    while (arrayRPNFieldsPosition > Int32.MinValue && arrayRPNFieldsPosition <= arrayRPNFields.GetUpperBound(0) &&
                        ris == true)
                    {
                        // BREAK asks the evaluator whether to stop. If it reports exit, the loop
                        // ends and the stack-count check below still decides the result.
                        if (arrayRPNFields[arrayRPNFieldsPosition] == "BREAK")
                        {
                            // The result of Function_Break can also end the loop through ris, like
                            // every other function.
                            ris = rpnEvaluate.Function_Break(out exit);
                            if (exit == true)
                                break;
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "=")
                        {
                            ris = rpnEvaluate.Function_Equal();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TRUE")
                        {
                            // Booleans are pushed as the strings "1" and "0", the same form the
                            // comparison functions consume.
                            rpnEvaluate.Push("1");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FALSE")
                        {
                            // FALSE pushes "0".
                            rpnEvaluate.Push("0");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "<")
                        {
                            ris = rpnEvaluate.Function_Lower();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == ">")
                        {
                            ris = rpnEvaluate.Function_Greater();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AND")
                        {
                            ris = rpnEvaluate.Function_And();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "OR")
                        {
                            ris = rpnEvaluate.Function_Or();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOT")
                        {
                            ris = rpnEvaluate.Function_Not();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "IF")
                        {
                            ris = rpnEvaluate.Function_If();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SET")
                        {
                            ris = rpnEvaluate.Function_Set();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOLIDAY")
                        {
                            ris = rpnEvaluate.Holiday();
                        }
                        else if(arrayRPNFields[arrayRPNFieldsPosition] == "CALENDAR")
                        {
                             ris = rpnEvaluate.Function_Calendar();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WORKINGDAY")
                        {
                            ris = rpnEvaluate.WorkingDay();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE<")
                        {
                            ris = rpnEvaluate.DateLower();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE>")
                        {
                            ris = rpnEvaluate.DateGreater();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE=")
                        {
                            ris = rpnEvaluate.DateEqual();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOW")
                        {
                            // Pushes the current hour and minute as TimeSpan ticks, with seconds
                            // dropped. At 14:30 that is 870 minutes × 600,000,000 ticks per minute
                            // = 522,000,000,000. Time literals such as "14:30" below are encoded
                            // the same way, so they compare directly.
                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0).Ticks)).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOUR")
                        {
                            // HOUR and MINUTE push bare integers, not ticks.
                            rpnEvaluate.Push(DateTime.Now.Hour.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MINUTE")
                        {
                            rpnEvaluate.Push(DateTime.Now.Minute.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "BEFOREYESTERDAY")
                        {
                            // Relative dates push midnight of that day in ticks, comparable with
                            // the date literals parsed below.
                            rpnEvaluate.Push(DateTime.Today.AddDays(-2).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YESTERDAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(-1).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY_NOYEAR")
                        {
                            // Moves today to year 1 by adding 1 − current year. This lets the day
                            // and month be compared without the year. A 29 February becomes 28
                            // February because AddYears clamps invalid days.
                            rpnEvaluate.Push(DateTime.Today.AddYears(1 - DateTime.Today.Year).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.Day.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONTH")
                        {
                            rpnEvaluate.Push(DateTime.Today.Month.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YEAR")
                        {
                            rpnEvaluate.Push(DateTime.Today.Year.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TOMORROW")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(1).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AFTERTOMORROW")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(2).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONDAY")
                        {
                            // Weekday tokens push the .NET DayOfWeek numbers, Monday 1 to Saturday
                            // 6.
                            rpnEvaluate.Push(((int)DayOfWeek.Monday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TUESDAY")
                        {
                            rpnEvaluate.Push(((int)DayOfWeek.Tuesday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WEDNESDAY")
                        {
                            rpnEvaluate.Push(((int)DayOfWeek.Wednesday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "THURSDAY")
                        {
                            rpnEvaluate.Push(((int)DayOfWeek.Thursday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FRIDAY")
                        {
                            rpnEvaluate.Push(((int)DayOfWeek.Friday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SATURDAY")
                        {
                            rpnEvaluate.Push(((int)DayOfWeek.Saturday).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SUNDAY")
                        {
                            // Sunday is pushed as 7, not the .NET value 0, so the week runs 1 to 7
                            // from Monday.
                            rpnEvaluate.Push("7");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "EVERYMINUTE")
                        {
                            // EVERYMINUTE and the arithmetic tokens are handled by the evaluator,
                            // and their return value ends the loop when false.
                            ris = rpnEvaluate.EveryMinute();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "+")
                        {
                            ris = rpnEvaluate.Function_Sum();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "-")
                        {
                            ris = rpnEvaluate.Function_Sub();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "*")
                        {
                            ris = rpnEvaluate.Function_Mul();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "/")
                        {
                            ris = rpnEvaluate.Function_Div();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "ABS")
                        {
                            ris = rpnEvaluate.Function_Abs();
                        }
                        else if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[arrayRPNFieldsPosition]))
                        {
                            // The address string is pushed unchanged.
                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                        }
                        else
                        {
                            // check if the finded string is a date
                            string[] parts = arrayRPNFields[arrayRPNFieldsPosition].Split(new char[] { '-' });
                            // Any exception in date parsing pushes the token unchanged through the
                            // catch below.
                            try
                            {
                                // Three '-' parts are read as a full date using the culture
                                // returned by ITCultureInfo, and midnight of that date is pushed
                                // in ticks.
                                if (parts.Length == 3)
                                {
                                    // Convert.ToDateTime throws when the text is not a date in
                                    // that culture, and the catch then pushes the raw token.
                                    DateTime dt = Convert.ToDateTime(arrayRPNFields[arrayRPNFieldsPosition], BIG.Static.BIG.ITCultureInfo());

                                    rpnEvaluate.Push(dt.Ticks.ToString());
                                }
                                else if (parts.Length == 2)
                                {
                                    // Two '-' parts are read as day then month in the current
                                    // year: "25-12" becomes 25 December of this year, pushed in
                                    // ticks.
                                    DateTime dt = new DateTime(System.DateTime.Now.Year, Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
                                    rpnEvaluate.Push(dt.Ticks.ToString());
                                }
                                else if (parts.Length < 2)
                                {
                                    //try with time format h:m
                                    parts = arrayRPNFields[arrayRPNFieldsPosition].Split(new char[] { ':' });
                                    // One '-' part or none: the token is tried as a time.
                                    // "hh:mm:ss" and "hh:mm" are both encoded from hours and
                                    // minutes only, so seconds are ignored. "07:15" gives 435 ×
                                    // 600,000,000 = 261,000,000,000 ticks.
                                    if (parts.Length == 3)
                                    {
                                        try
                                        {
                                            // A failed conversion, for example a non-numeric hour,
                                            // pushes the raw token instead.
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), 0).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else if (parts.Length == 2)
                                    {
                                        // Two ':' parts take the same hour and minute encoding as
                                        // above.
                                        try
                                        {
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), 0).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else
                                    {
                                        // Neither a date nor a time: the token is tried as a
                                        // number.
                                        try
                                        {
                                            // The number is parsed with '.' as the decimal
                                            // separator. It is then printed in the current culture
                                            // and any ',' is replaced by '.', so "2.50" is pushed
                                            // as "2.5" on any machine.
                                            NumberFormatInfo curentCulture = new NumberFormatInfo();
                                            curentCulture.NumberDecimalSeparator = ".";

                                            // A number that formats with a comma on this machine
                                            // still reaches the stack with a '.' after the
                                            // replacement.
                                            rpnEvaluate.Push(Convert.ToDouble(arrayRPNFields[arrayRPNFieldsPosition], curentCulture).ToString().Replace(",", "."));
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
                                // it is simply a string
                                rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                            }
                        }
                        // Logs the failing token and its position. The loop ends after this pass
                        // because ris is now false.
                        if (ris == false)
                        {
                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, " Check logic condition function syntax: wrong parameter index " + arrayRPNFieldsPosition + " (" + arrayRPNFields[arrayRPNFieldsPosition] + ")!" );
                        }
                        // Moves to the next token.
                        arrayRPNFieldsPosition++;
                    }

                    // A value is returned only when exactly one item remains and no handler
                    // failed. "G_A 5 >" leaves one item, "G_A 5" leaves two and is logged as a
                    // syntax error. A single item after a failure is not popped, so the result
                    // stays empty.
                    if (rpnEvaluate.StackCount == 1)
                    {
                        if (ris == true)
                        {
                            EvaluationValue = rpnEvaluate.Pop();
                        }
                    }
                    else
                    {
                        // Reports the stack depth so wrong operand counts can be traced.
                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "Error occured during logic evaluation! Check logic function syntax! (rpnEvaluate.StackCount = " + rpnEvaluate.StackCount.ToString() + ")");
                        ris = false;
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions raised while processing tokens are logged with the full function
                    // text and position. The result stays empty.
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "BIGLogicEvaluateCycle - Evaluation loop  - Logic  " + LogicFunctionToEvaluate + " - arrayRPNFieldsPosition=" + arrayRPNFieldsPosition.ToString(), exc.Message);
                }
            }
            catch (Exception exc)
            {
                // Outer handler for anything outside the token loop. It also leaves the result
                // empty.
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "BIGLogicEvaluateCycle - Logic " + LogicFunctionToEvaluate, exc.Message);
            }
        }

        /// <summary>
        ///  This method run when an alarm is solved later by user
        ///  It search in active alarms all alarms id  who have respective id in IDsBigLogic collection
        ///  then it update records with some informations
        /// </summary>
        public void OnAlarmWorkingOver(Int32 IDBigLogicLog, Int32 IDBIGLogic, string Username, string Note, string Workstation)
        {
            // Filled by the lookup and otherwise unused.
            Exception ex = null;
            // Holds the logic record when the lookup succeeds.
            BIGLogicDB logic = default;
            // Nothing happens, not even the client refresh, when the logic is not in the database.
            // If the caller passed an ID below 1, the TOP 1 query uses the oldest row of this
            // logic below Solved, and 0 remains when none is found.
            if (bigQuery.GetBIGLogicByID(IDBIGLogic, ref logic, ref ex))
            {
                //IDBigLogicLog given are undefined
                if (IDBigLogicLog < 1)
                    int.TryParse(bigQuery.GetScalarRequestValue("SELECT TOP 1 ID FROM [BIGLOGICS_LOG] WHERE [ID_BIGLogic]=" + IDBIGLogic.ToString() + " AND [STATE]<" + ((int)BIG.Static.Enum.LogicLogState.Solved).ToString() + " ORDER BY [TimeStamp]"), out IDBigLogicLog);

                // Receives the unique ID from the refresh and is otherwise unused here.
                long ex_uid;
                // With a valid row, later unsolved rows of the same logic (ID above the given one,
                // state Unsolved) are set to SolveLater by 'System' first; the given row then gets
                // the user's name and note. Given 20, rows 21 and 22 move to SolveLater. The
                // direction is the reverse of OnAlarmArchived, which touches rows with lower IDs.
                if (IDBigLogicLog > 0)
                {
                    // The note is copied before the first update; both updates store the same
                    // text.
                    string note = Note;
                    // Refresh record in table that state is 'Solve Later'
                    bigQuery.ExecuteNonQueryRequest(
                        "UPDATE BIGLOGICS_LOG" +
                        " SET" +
                        " STATE=" + ((int)BIG.Static.Enum.LogicLogState.SolveLater).ToString() + "," +
                        " SolveLater_Notes='" + Conversion.StrToSQL(note) + "'," +
                        " SolveLater_TimeStamp=GETDATE()," +
                        " SolveLater_Username='System'" +
                        " WHERE ID_BIGLOGIC=" + logic.ID.ToString() + " AND STATE=" + ((int)BIG.Static.Enum.LogicLogState.Unsolved).ToString() + " AND ID>" + (IDBigLogicLog).ToString() + ";"
                        , 30);

                    // SQL.NET ACCEPT SQLINJECTION, in that case the parameters Note, Username and Workstation are given by user, and for security reasons the quotes are escaped
                    bigQuery.ExecuteNonQueryRequest(
                        "UPDATE BIGLOGICS_LOG" +
                        " SET" +
                        " STATE=" + ((int)BIG.Static.Enum.LogicLogState.SolveLater).ToString() + "," +
                        " SolveLater_Notes='" + Conversion.StrToSQL(Note) + "'," +
                        " SolveLater_TimeStamp=GETDATE()," +
                        " SolveLater_Username='" + Conversion.StrToSQL(Username) + "'" +
                        " WHERE ID=" + (IDBigLogicLog).ToString() + ";", 30
                        );
                }
                //Execute logic view commands
                if (logic.ViewCommands.Length > 0)
                    ExecBIGLogicViewCommands(logic.ID);

                // Send notification to all client when the alarm is 'solved later'
                //send notification to all client in order to remove this alarm from amsk list, we set the sovedlater parameter = true
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_SOLVELATER", IDBIGLogic, 0, "STRING", out ex_uid);
            }
        }

        /// <summary>
        /// First full load of the logic lists, then the evaluation timer is started. LoadBIGLogics
        /// also enables that timer in its finally block, so it runs after this call whether or not
        /// the load succeeded.
        /// </summary>
        public void OnEventTreePopulated()
        {
            try
            {
                // Read CheckAlarms from DB and send to clients
                LoadBIGLogicsCollectionFromDB();
                // From now on each one-second tick may start the per-minute evaluation.
                timerEvaluateLogic.Start();
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "OnEventTreePopulated", exc.Message);
            }
        }

        /// <summary>
        /// Forwards the update to the custom-logic manager on a new thread, so the caller returns
        /// at once. Separate updates can therefore be handled in any order.
        /// </summary>
        public void OnEventAddressUpdatedForMacroAndCustomLogic(string InstanceGUID, string Address, string Value)
        {
            // only if logics are loaded
            if (customLogicManager != null)
            {
                // The closure captures the parameters of this call, so each thread sees its own
                // update.
                Thread thrdLogicEval = new Thread(delegate()
                    {
                        customLogicManager.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                    });
                thrdLogicEval.Start();
            }
            
        }

        /// <summary>
        /// Event invocked when the address value is updated
        /// Check if address is contained in Logic, if so, evaluate logic
        /// </summary>
        /// <param name="InstanceGUID">Instance of the updated address</param>
        /// <param name="Address">Updated address</param>
        /// <param name="Value">New value</param>
        public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value)
        {
            // Starts a new thread for each logic in either list whose address set contains the
            // updated address. Each thread calls that logic's OnEventDeviceUpdated. Several logics
            // sharing one address are handled in parallel, and the order between them is not
            // defined.
            try
            {
                // Null GUIDs or addresses are ignored.
                if (InstanceGUID != null && Address != null)
                {
                    // Lookup key built by AddressJoin and upper-cased. Containment is an exact
                    // string match, so each logic's address list must hold keys in this same form.
                    string addressKey = BIG.Static.BIG.AddressJoin(Address, InstanceGUID).ToUpper();
                    //Check logics
                    if (listBIGLogics != null && listBIGLogics.Count > 0)
                    {
                        for (int i = 0; i < listBIGLogics.Count; i++)
                        {
                            // Main logics of kind Unknown are skipped, and logics without
                            // addresses are skipped quickly through ContainAddresses. The reset
                            // list has no kind check.
                            if (listBIGLogics[i].Kind != BIG.Static.Enum.BIGLogicKind.Unknown &&
                                listBIGLogics[i].ContainAddresses &&
                                listBIGLogics[i].AddressesInLogic.Contains(addressKey))
                            {
                                // Copied to a local before the closure, because a for-loop
                                // variable is shared between iterations. Capturing i would let the
                                // thread read a later index, or one past the end.
                                BIGLogic currentLogic = listBIGLogics[i];
                                Thread thrdLogicEval = new Thread(delegate ()
                                {
                                    currentLogic.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                                });
                                thrdLogicEval.Start();
                            }
                        }
                    }
                    //Check reset logic
                    if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
                    {
                        for (int i = 0; i < listBIGLogicsReset.Count; i++)
                        {
                            // Reset logics are matched on the same key, so a reset target address
                            // triggers evaluation of its reset logic.
                            if (listBIGLogicsReset[i].ContainAddresses &&
                                listBIGLogicsReset[i].AddressesInLogic.Contains(addressKey))
                            {
                                // Local copy for the same closure reason as above.
                                BIGLogic currentLogic = listBIGLogicsReset[i];
                                Thread thrdLogicEval = new Thread(delegate ()
                                {
                                    currentLogic.OnEventDeviceUpdated(InstanceGUID, Address, Value);
                                });
                                thrdLogicEval.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "OnEventDeviceUpdated", exc.Message);
            }
        }

        /// <summary>
        /// Run evaluation of all BIGLogics
        /// </summary>
        private void EvaluateBIGLogics()
        {
            // Must evaluate all functions included in the logic
            try
            {
                // Evaluates only logics whose FirstEvaluation flag is set and that are not waiting
                // for a timer. CopyLogicData sets that flag when the function text changes, so
                // after a reload only new or edited logics are evaluated here. Runs in the
                // caller's thread at the end of each LoadBIGLogics.
                if (listBIGLogics != null && listBIGLogics.Count > 0)
                {
                    for (int i = 0; i < listBIGLogics.Count; i++)
                        if (listBIGLogics[i].FirstEvaluation == true && listBIGLogics[i].WaitingForTimer == false)
                        {
                            listBIGLogics[i].Evaluate(true);
                        }
                }
                if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
                {
                    for (int i = 0; i < listBIGLogicsReset.Count; i++)
                        if (listBIGLogicsReset[i].FirstEvaluation == true && listBIGLogicsReset[i].WaitingForTimer == false)
                        {
                            listBIGLogicsReset[i].Evaluate(true);
                        }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "EvaluateBIGLogics", exc.Message);
            }
        }

        /// <summary>
        /// Load DLLs containing macros
        /// </summary>
        public void LoadMacroDLL()
        {
        }

        /// <summary>
        /// Load DLLs containing custom logics
        /// </summary>
        public void LoadCustomLogicDLL()
        {
            // 'close' all dlls loaded
            customLogicManager.Dispose();

            // reload all logic dll
            customLogicManager = new BIGCustomLogicEvaluationManager(ref bigLogger, ref bigQuery, ref bigSrv3, customLogic_Macro_DLLDirectory);
        }

        /// <summary>
        /// Worker loop that takes at most one request every 500 ms, because of the sleep in
        /// finally. A burst of 10 requests therefore takes about 5 seconds to drain. It checks its
        /// own field's thread, so it runs until Stop or Start aborts it.
        /// </summary>
        private void ExecuteBIGLogicCommands()
        {
            // executeRequestThread is the current thread here, so the condition holds until that
            // thread is aborted.
            while (executeRequestThread.IsAlive)
            {
                // Kept outside the try so the catch can name the logic that failed.
                LogicRequest currentLogicRequest = null;
                try
                {
                    // Elaborate a command request message only if all logics are loaded in memory
                    if (loadingLogics == false && logicRequest != null && logicRequest.Count > 0)
                    {
                        // Get the command in queue with FIFO logic
                        lock (logicRequestLock)
                        {
                            // Takes the oldest request inside the lock, so producers on other
                            // threads cannot interleave with the read-and-remove.
                            currentLogicRequest = logicRequest[0];
                            logicRequest.RemoveAt(0);
                        }
                        
                        // A list that Stop set to null is recreated, so the lock below has an
                        // object to lock on.
                        if (listBIGLogics == null)
                            listBIGLogics = new List<BIGLogic>();

                        // LoadBIGLogics locks the same list, so a command never runs while a
                        // reload is changing entries.
                        lock (listBIGLogics)
                        {
                            // Find index of Logic based on ID stored in queue
                            int index = listBIGLogics.FindIndex(logic => logic.ID == currentLogicRequest.IDBIGLogicDB);

                            // Logic not found in listBIGLogics
                            if (index < 0)
                            {
                                // Logic was found because added after last logics collection reload
                                // we must read it from LOGICS table in database
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "ExecuteBIGLogicCommands: Logic ID " + currentLogicRequest.IDBIGLogicDB.ToString() + " not found in listBIGLogics: try to reload it from LOGICS table...");

                                BIGLogicDB logic = null;
                                Exception ex = null;

                                // A logic missing from memory, for example one added after the
                                // last reload, is read from the database. It gets the same event
                                // wiring as in LoadBIGLogics, so a request can run before the next
                                // 30-minute reload.
                                if (bigQuery.GetBIGLogicByID(currentLogicRequest.IDBIGLogicDB, ref logic, ref ex))//try to take the logic passed
                                {
                                    // Built with the shared logger, query, server, culture, device
                                    // IDs and calendar list, like the logics created in
                                    // LoadBIGLogics.
                                    BIGLogic newBigLogic = new BIGLogic(ref bigLogger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, idMelvetoThermostatDevice, idMelvetoDoubleThermostatDevice, idMelvetoThermostatTouchDevice, idMelvetoThermostatTouch21814Device, idMelvetoThermostatTouch2972Device, ref listBIGCalendars);
                                    CopyLogicData(newBigLogic, logic);
                                    newBigLogic.ScenarioExecutionRequest += new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                    newBigLogic.OnEvaluationEnd += new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                    newBigLogic.OnNotificationRequest += new NotificationRequestHandler(BIGLogic_OnNotificationRequest);
                                    listBIGLogics.Add(newBigLogic);
                                }
                                else
                                {
                                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "ExecuteBIGLogicCommands: Logic ID " + currentLogicRequest.IDBIGLogicDB.ToString() + " not found in LOGICS table!");
                                }
                            }
                        }

                        // Searched again in a second lock, so a logic just loaded above is found
                        // and run.
                        lock (listBIGLogics)
                        {
                            // Find index of Logic based on ID stored in queue
                            int index = listBIGLogics.FindIndex(logic => logic.ID == currentLogicRequest.IDBIGLogicDB);
                            if (index > -1)
                            {
                                // ok logic found, run the command requeste
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "EXECUTING LOGIC ID " + currentLogicRequest.IDBIGLogicDB.ToString() + " COMMANDS");
                                switch (currentLogicRequest.Request)
                                {
                                    // The true branch sets CurrentValue and runs the value-change
                                    // path with the caller's reservation ID. Toggle logics ignore
                                    // the reservation state only during this call; the flag is
                                    // cleared right after.
                                    case LogicRequestKind.ExecuteCommandsAndScenarioTrue:
                                        listBIGLogics[index].CurrentValue = true;
                                        if (listBIGLogics[index].Kind == BIG.Static.Enum.BIGLogicKind.Toggle)
                                            listBIGLogics[index].IgnoreReservationState = true;
                                        // Runs the commands and scenarios for the forced value.
                                        listBIGLogics[index].BIGLogicEvaluationValueChange(currentLogicRequest.IDReservation);
                                        // Cleared for every kind, so no later evaluation inherits
                                        // the override.
                                        listBIGLogics[index].IgnoreReservationState = false;
                                        break;

                                    // The false branch always passes reservation 0 and never sets
                                    // the override flag.
                                    case LogicRequestKind.ExecuteCommandsAndScenarioFalse:
                                        listBIGLogics[index].CurrentValue = false;
                                        listBIGLogics[index].BIGLogicEvaluationValueChange(0);
                                        break;

                                    // Reset and view requests run the command lists of the
                                    // in-memory logic without changing its value.
                                    case LogicRequestKind.ExecuteResetCommands:
                                        listBIGLogics[index].ExecBIGLogicResetCommands();
                                        break;

                                    case LogicRequestKind.ExecuteViewCommands:
                                        listBIGLogics[index].ExecBIGLogicViewCommands();
                                        break;
                                }
                            }
                            else
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "ExecuteBIGLogicCommands: Unable to run Logic ID " + currentLogicRequest.IDBIGLogicDB.ToString() + " not found in listBIGLogics and not present in LOGICS table!!!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (currentLogicRequest != null)
                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "ExecuteBIGLogicCommands (Logic ID " + currentLogicRequest.IDBIGLogicDB.ToString() + ")", ex.Message);
                    else
                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "ExecuteBIGLogicCommands", ex.Message);
                }
                finally
                {
                    // The sleep sits in finally, so it also runs after an empty check or an
                    // exception. This keeps the loop from spinning.
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Fill an xlsx report with the values of the given range and send it
        /// </summary>
        public void GenerateXLSReportInRange(string MailObject, string MailBody, string MailReceivers, Int32 IDReport,
            DateTime DateFrom, DateTime DateTo, Int32 Granularity)
        {
            // Fills the spreadsheet template stored for IDReport with period data and mails it
            // through SendReport. Rows come from GenerateXLSReport when Granularity is above 80,
            // for example the 90 that GenerateReport uses. Otherwise they come from
            // ElaboratePeriodEnergy, with Granularity cast to Time_UM.
            BIGCustomsXLSXDB report = null;

            List<BIGReportRow> rows = new List<BIGReportRow>();

            if (bigQuery.GetCustomXLSXByID(IDReport, ref report))
            {
                bool ris = false;

                // Values up to 80 are treated as a Time_UM unit for the energy elaboration.
                if (Granularity > 80)
                {
                    ris = bigQuery.GenerateXLSReport(IDReport, DateFrom, DateTo, ref rows);
                }
                else
                {
                    string mess = "";
                    List<BIGCustomXLSXCellDB> cellsDB = default;

                    if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, ref cellsDB))
                    {
                        // One address key per template cell, in "InstanceGUID_Address" form. A
                        // cell whose address lookup fails leaves a null slot, so positions still
                        // match the cell list.
                        string[] arrayAddressesToProcess = new string[cellsDB.Count];
                        for (int i = 0; i < cellsDB.Count; i++)
                        {
                            BIGAddressDB address = default;
                            if (bigQuery.GetAddressByID(cellsDB[i].IDAddress, ref address))
                            {
                                // Joined with '_' in the same form used as the energy
                                // elaboration's address key.
                                arrayAddressesToProcess[i] = address.InstanceGUID + "_" + address.Address;
                            }
                        }
                        // ris records whether data retrieval succeeded. The template is still
                        // written when it failed, but nothing is sent.
                        ris = bigQuery.ElaboratePeriodEnergy(arrayAddressesToProcess, DateFrom, DateTo, (BIG.Static.Enum.Time_UM)Granularity, ref mess, ref rows);
                    }
                }

                //create a temporary folder in temp folder of current user
                //to save generated report before the mail is send (we can't question that folder!)
                string tempDirPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    // Each call writes into its own GUID-named folder under the temp path, so runs
                    // in parallel cannot overwrite each other's files.
                    Directory.CreateDirectory(tempDirPath);
                    //-----------------------------------------------------------------------
                    //prevent any conflics in report name in temp folder
                    string fileName = DateTo.ToString("yyyy-MM-dd_HHmmss_") + report.Name + "_" + report.Filename;                    

                    // The file name is a date-time prefix from DateTo, the report name, '_' and
                    // the template's file name.
                    string tempPathAndFile = Path.Combine(tempDirPath, fileName);

                    // The template bytes from the database are written out and then opened for
                    // editing in place.
                    File.WriteAllBytes(tempPathAndFile, report.Filecontent);
                    // Write the report values in the template cells
                    FileInfo fileBefore = new FileInfo(tempPathAndFile);
                    bool cellCreationError = false;
                    // Editing happens only if the write actually produced a file.
                    if (fileBefore.Exists)
                    {
                        using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument mySpreadsheet =
                            DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(tempPathAndFile, true))
                        {
                            DocumentFormat.OpenXml.Packaging.WorksheetPart workSheetPart =
                                OpenXML.GetFirstWorksheet(mySpreadsheet);

                            // Only the first worksheet is filled.
                            if (workSheetPart != null)
                            {
                                List<BIGCustomXLSXCellDB> cells = null;
                                if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, ref cells))
                                {
                                    // Data row r and template cell c go to column cells[c].Column
                                    // at row FirstDayRow + r. With column "B", FirstDayRow 5 and
                                    // the third data row (r = 2), the value goes to B7.
                                    for (int row = 0; row < rows.Count; row++)
                                    {
                                        for (int column = 0; column < cells.Count; column++)
                                        {
                                            try
                                            {
                                                double dummy = 0;
                                                // Logs each write with the target cell, the value
                                                // and whether the value parses as a double.
                                                bigLogger.Log(1, " writing " + cells[column].Column + (cells[column].FirstDayRow + row).ToString() + " with value " + rows[row].CellValue(column) + " (" + Double.TryParse(rows[row].CellValue(column), out dummy).ToString() + ")");
                                                // Updates an existing cell. If SetCellValue returns
                                                // false, the cell is created with the value.
                                                if (!OpenXML.SetCellValue(workSheetPart.Worksheet, cells[column].Column, cells[column].FirstDayRow + (uint)row, rows[row].CellValue(column)))
                                                    OpenXML.CreateCellWithValue(workSheetPart.Worksheet, cells[column].Column, cells[column].FirstDayRow + (uint)row, rows[row].CellValue(column));
                                            }
                                            catch (Exception)
                                            {
                                                // The first failing cell stops all further writing.
                                                // The rows written so far are still saved.
                                                cellCreationError = true;
                                                break;
                                            }
                                        }
                                        if (cellCreationError)
                                            break;
                                    }
                                }

                                // Saved whenever a worksheet was found, including after a partial
                                // write.
                                workSheetPart.Worksheet.Save();
                            }
                        }
                        // Sent only if data retrieval succeeded. The file path goes in as
                        // AlredyCreatedFileName and rows as null, so SaveReportOnFile skips
                        // writing a CSV and uses this workbook.
                        if (ris)
                        {
                            // SendToMail is empty here, so only MailReceivers receive the
                            // workbook.
                            SendReport(null, IDReport, MailObject, MailBody, MailReceivers, DateTo, "", report.Name, report.Description, tempPathAndFile);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "   Unable to find report with ID " + IDReport);
            }
        }

        /// <summary>
        /// Fill an xlsx report with the values of the given range and export it to pdf
        /// </summary>
        public void GeneratePDFReportInRange(string MailObject, string MailBody, string MailReceivers, Int32 IDReport,
            DateTime DateFrom, DateTime DateTo, Int32 Granularity)
        {
            // Builds the workbook the same way as GenerateXLSReportInRange, then converts it to
            // PDF instead of mailing it. The subject, body and receiver parameters are not used.
            BIGCustomsXLSXDB report = null;

            List<BIGReportRow> rows = new List<BIGReportRow>();

            if (bigQuery.GetCustomXLSXByID(IDReport, ref report))
            {
                bool ris = false;

                // Granularity chooses the data source exactly as in the spreadsheet version.
                if (Granularity > 80)
                {
                    ris = bigQuery.GenerateXLSReport(IDReport, DateFrom, DateTo, ref rows);
                }
                else
                {
                    string mess = "";
                    List<BIGCustomXLSXCellDB> cellsDB = default;

                    if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, ref cellsDB))
                    {
                        string[] arrayAddressesToProcess = new string[cellsDB.Count];
                        for (int i = 0; i < cellsDB.Count; i++)
                        {
                            BIGAddressDB address = default;
                            if (bigQuery.GetAddressByID(cellsDB[i].IDAddress, ref address))
                            {
                                arrayAddressesToProcess[i] = address.InstanceGUID + "_" + address.Address;
                            }
                        }
                        ris = bigQuery.ElaboratePeriodEnergy(arrayAddressesToProcess, DateFrom, DateTo, (BIG.Static.Enum.Time_UM)Granularity, ref mess, ref rows);
                    }
                }

                //create a temporary folder in temp folder of current user
                //to save generated report before the mail is send (we can't question that folder!)
                string tempDirPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    Directory.CreateDirectory(tempDirPath);
                    //-----------------------------------------------------------------------
                    //prevent any conflics in report name in temp folder
                    string fileName = DateTo.ToString("yyyy-MM-dd_HHmmss_") + report.Name + "_" + report.Filename;                    

                    string tempPathAndFile = Path.Combine(tempDirPath, fileName);

                    // Written into its own GUID-named temp folder as above.
                    File.WriteAllBytes(tempPathAndFile, report.Filecontent);
                    // Write the report values in the template cells
                    FileInfo fileBefore = new FileInfo(tempPathAndFile);
                    bool cellCreationError = false;
                    if (fileBefore.Exists)
                    {
                        using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument mySpreadsheet =
                            DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(tempPathAndFile, true))
                        {
                            DocumentFormat.OpenXml.Packaging.WorksheetPart workSheetPart =
                                OpenXML.GetFirstWorksheet(mySpreadsheet);

                            if (workSheetPart != null)
                            {
                                List<BIGCustomXLSXCellDB> cells = null;
                                if (bigQuery.GetCustomXLSXCellByCustomXLSXID(IDReport, ref cells))
                                {
                                    for (int row = 0; row < rows.Count; row++)
                                    {
                                        for (int column = 0; column < cells.Count; column++)
                                        {
                                            try
                                            {
                                                double dummy = 0;
                                                bigLogger.Log(1, " writing " + cells[column].Column + (cells[column].FirstDayRow + row).ToString() + " with value " + rows[row].CellValue(column) + " (" + Double.TryParse(rows[row].CellValue(column), out dummy).ToString() + ")");
                                                if (!OpenXML.SetCellValue(workSheetPart.Worksheet, cells[column].Column, cells[column].FirstDayRow + (uint)row, rows[row].CellValue(column)))
                                                    OpenXML.CreateCellWithValue(workSheetPart.Worksheet, cells[column].Column, cells[column].FirstDayRow + (uint)row, rows[row].CellValue(column));
                                            }
                                            catch (Exception)
                                            {
                                                cellCreationError = true;
                                                break;
                                            }
                                        }
                                        if (cellCreationError)
                                            break;
                                    }
                                }

                                workSheetPart.Worksheet.Save();
                            }
                        }
                        // PDF export happens only when data retrieval succeeded.
                        if (ris)
                        {
                            // When the save folder exists, the workbook is copied there, whatever
                            // reportSaveOnDisk says, and the PDF is then written next to the copy.
                            if (Directory.Exists(reportSaveOnDiskFolder))
                            {
                                FileInfo f = new FileInfo(tempPathAndFile);
                                f.CopyTo(reportSaveOnDiskFolder + "\\" + f.Name, true);
                                tempPathAndFile = reportSaveOnDiskFolder + "\\" + f.Name;
                            }

                            // The PDF name is the workbook path with its last '.' segment replaced
                            // by "pdf": "...\rep.xlsx" becomes "...\rep.pdf". Dots in folder names
                            // stay because only the final segment is dropped.
                            string[] path = tempPathAndFile.Split(new char[] { '.' });
                            bigLogger.Log(1, " Exporting  " + tempPathAndFile + " -> " + string.Join(".", path.Take(path.Length - 1).ToArray()) + ".pdf");
                            // Conversion reads the saved workbook, so the worksheet must already
                            // be saved.
                            OpenXML.ConvertToPDF(tempPathAndFile, string.Join(".", path.Take(path.Length - 1).ToArray()) + ".pdf");
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "   Unable to find report with ID " + IDReport);
            }
        }




        /// <summary>
        /// Generate a csv report in the given range and send it
        /// </summary>
        public void GenerateReportInRange(string MailObject, string MailBody, string MailReceivers, Int32 IDReport, DateTime DateFrom, DateTime DateTo, Int32 Granularity)
        {
            // Builds CSV lines for IDReport and sends them through SendReport with the report's
            // own SendToMail list. Granularity above 80 uses the database report query; otherwise
            // the energy elaboration output is turned into lines here.
            BIGReportDB report = null;
            if (bigQuery.GetBIGReportByID(IDReport, ref report))
            {
                List<string> rows = new List<string>();
                bool ris = false;
               

                // GenerateReport always passes 90, so scheduled reports take the database query
                // path.
                if (Granularity > 80)
                {
                    ris = bigQuery.GenerateReport(IDReport, DateFrom, DateTo, ref rows);
                }
                else
                {
                    string mess = "";
                    List<BIGReportColumnDB> columns = null;
                    // Columns are read with a where clause on ID_REPORT, in the order the query
                    // returns them.
                    if (bigQuery.GetBIGReportColumnsByWhereClause("ID_REPORT=" + IDReport, ref columns))
                    {
                        String[] arrayAddressesToProcess = new string[columns.Count];
                        for (int i = 0; i < columns.Count; i++)
                        {
                            // Address key in "InstanceGUID_Address" form, one per column.
                            arrayAddressesToProcess[i] = columns[i].AddressInstanceGUID + "_" + columns[i].AddressAddress;
                        }
                        List<BIGReportRow> outRows = null;
                        // outRows is filled by the call; the loop below reads it.
                        ris = bigQuery.ElaboratePeriodEnergy(arrayAddressesToProcess, DateFrom, DateTo, (BIG.Static.Enum.Time_UM)Granularity, ref mess, ref outRows);

                        for (int i = 0; i < outRows.Count; i++)
                        {
                            // Each line holds start date, start time, end date and end time in
                            // "dd/MM/yyyy;HH:mm:ss" form, followed by one ';'-separated value per
                            // cell.
                            string str = outRows[i].StartRange.ToString("dd/MM/yyyy") + ";" + outRows[i].StartRange.ToString("HH:mm:ss") + ";" + outRows[i].EndRange.ToString("dd/MM/yyyy") + ";" + outRows[i].EndRange.ToString("HH:mm:ss");
                            for (int j = 0; j < outRows[i].CellsCount; j++)
                            {
                                str += ";" + outRows[i].CellValue(j).ToString();
                            }
                            rows.Add(str);

                        }

                    }

                }

                // Nothing is sent when retrieval failed.
                if (ris)
                {
                    SendReport(rows, IDReport, MailObject, MailBody, MailReceivers, DateTo, report.SendToMail, report.Name, report.Description);
                }
            }
            else
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "   Unable to find report with ID " + IDReport);
            }
        }
     
        /// <summary>
        /// Writes the CSV lines into a new GUID temp folder under a name made of a date-time
        /// prefix, the report name without spaces and ".csv". A non-empty AlredyCreatedFileName
        /// skips the write and makes fileReport point to that file. If reportSaveOnDisk is set, the
        /// file is copied into the save folder, created when needed, and fileReport then points at
        /// the copy. fileName always keeps the CSV name.
        /// </summary>
        public void SaveReportOnFile(List<string> rows, Int32 IDReport, string MailObject, string MailBody, string MailReceivers, DateTime DateTo, string SendToMail, string ReportName, string ReportDescription, out string fileName, out string fileReport, string AlredyCreatedFileName="")
        {
            // Both outputs start empty, so callers get empty strings when the work fails early.
            fileName = "";
            fileReport = "";
            try
            {
                //create a temporary folder in temp folder of current user
                //to save generated report before the mail is send (we can't question that folder!)
                string tempDirPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                try
                {
                    Directory.CreateDirectory(tempDirPath);
                    //-----------------------------------------------------------------------
                    //prevent any conflics in report name in temp folder
                    fileName = DateTo.ToString("yyyy-MM-dd_HHmmss_") + ReportName.Replace(" ", "") + ".csv";

                    string tempPathAndFile = Path.Combine(tempDirPath, fileName);

                    fileReport = tempPathAndFile;
                    // An empty AlredyCreatedFileName means rows must be written. Otherwise the
                    // given file stands in for the CSV.
                    if (AlredyCreatedFileName == "")
                    {
                        File.WriteAllLines(tempPathAndFile, rows);
                    }
                    else
                        fileReport = AlredyCreatedFileName;

                    bigLogger.Log(1, "Generate Report " + IDReport + ": SAVED FILE IN PATH '" + fileReport);

                    // The folder is created on demand. A failure to create it is logged, and the
                    // report then stays in the temp folder.
                    if (reportSaveOnDisk)
                    {
                        if (!Directory.Exists(reportSaveOnDiskFolder))
                        {
                            try
                            {
                                Directory.CreateDirectory(reportSaveOnDiskFolder);
                            }
                            catch (Exception exc)
                            {
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "Generate Report " + IDReport + ": Unable to create folder '" + reportSaveOnDiskFolder + "' for report files, exception: " + exc.Message);
                            }
                        }
                        // After the copy, the disk copy becomes the file that is uploaded and
                        // mailed.
                        if (Directory.Exists(reportSaveOnDiskFolder))
                        {
                            FileInfo f = new FileInfo(fileReport);
                            f.CopyTo(reportSaveOnDiskFolder + "\\" + f.Name, true);

                            fileReport = reportSaveOnDiskFolder + "\\" + f.Name;
                        }
                    }
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "GenerateReport ID=" + IDReport, exc.Message);
                }
                finally
                {
                    // The temp folder is deleted only when fileReport no longer points inside it.
                    // When saving to disk is off, the folder is kept because the mail attachment
                    // is read from it afterwards.
                    try
                    {
                        // keep the temporary folder while it holds the report to send
                        if (!fileReport.StartsWith(tempDirPath))
                            Directory.Delete(tempDirPath, true);
                    }
                    catch
                    {

                    }
                }

            }
            catch (Exception)
            {
                // Rethrows unchanged, so errors outside the inner handler reach the caller with
                // their stack trace.
                throw;
            }
        }

        /// <summary>
        /// Save the report on file, upload it by FTP and send it by email
        /// </summary>
        public void SendReport(List<string> rows, Int32 IDReport, string MailObject, string MailBody, string MailReceivers, DateTime DateTo, string SendToMail, string ReportName, string ReportDescription, string AlredyCreatedFileName="")
        {
            // Saves the report, uploads it by FTP when enabled, and mails it when MailReceivers is
            // non-empty. Upload and mail failures are only logged.
            try
            {
                string fileName="";
                string fileReport = "";
                try
                {
                    
                    // fileReport is the path used from here on: the temp file, the disk copy, or
                    // the file already created.
                    SaveReportOnFile(rows, IDReport, MailObject, MailBody, MailReceivers, DateTo, SendToMail, ReportName, ReportDescription, out fileName, out fileReport,AlredyCreatedFileName);
                    if (reportUploadFTP)
                    {
                        // A failed upload is logged and the mail is still tried.
                        if (!BIG.Static.FTP.UploadFileToFTPServer(reportUploadFTPHost, reportUploadFTPPort, reportUploadFTPUser, reportUploadFTPPassword, fileReport))
                        {
                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "Generate Report " + IDReport + ": unable to upload report file '" + fileName + "' to FTP " + reportUploadFTPHost);
                        }
                    }

                    // An empty MailReceivers skips mailing entirely, so SendToMail addresses are
                    // never used without at least one direct receiver.
                    if (MailReceivers.Length > 0)
                    {
                        List<System.Net.Mail.Attachment> ListAttachment = new List<Attachment>();
                        ListAttachment.Add(new System.Net.Mail.Attachment(fileReport));

                        string receivers = MailReceivers;

                        // Merges SendToMail into the receivers with ';' separators, adding only
                        // entries not already found as text in the list. "r1" merged with "r2;r1"
                        // gives "r1;r2".
                        if (SendToMail.Length > 0)
                        {
                            string[] arrayMediaReceivers = SendToMail.Split(new char[] { ';' });
                            for (int i = 0; i < arrayMediaReceivers.Length; i++)
                            {
                                // A substring check, so an entry already present anywhere in the
                                // receiver text is not added twice.
                                if (!receivers.Contains(arrayMediaReceivers[i]))
                                {
                                    if (receivers.Length > 0 && !receivers.EndsWith(";"))
                                        receivers += ";";
                                    receivers += arrayMediaReceivers[i];
                                }
                            }
                        }

                        // Always true here, because MailReceivers was already non-empty.
                        if (receivers.Length > 0)
                        {
                            // An empty subject falls back to the report name and an empty body to
                            // its description. Notification-triggered reports rely on this when no
                            // custom text is set.
                            if (MailObject == "")
                                MailObject = ReportName;
                            if (MailBody == "")
                                MailBody = ReportDescription;
                            if (!BIG.Static.Mail.SendMailWithAttachments(this.emailServer, this.emailServerPort, this.emailSMTPUser, this.emailSMTPPassword, this.emailSenderName, this.emailSenderMail, receivers, MailObject, MailBody, MailPriority.Normal, ref ListAttachment, emailEnableSSL, emailEnableTSL))
                            {
                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "Generate Report " + IDReport + ": unable to send email with report file '" + fileName + "' to '" + receivers + "'");
                                
                            }
                        }
                        // The attachments are disposed after sending, which releases the file
                        // handle on the report file.
                        if (ListAttachment != null)
                        {
                            for (int i = 0; i < ListAttachment.Count; i++)
                            {
                                ListAttachment[i].Dispose();
                            }
                            ListAttachment.Clear();
                            ListAttachment = null;
                        }
                    }
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "GenerateReport ID=" + IDReport, exc.Message);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Generate report with properties contained on BIGReport table (report type, period)
        /// </summary>
        /// <param name="MailObject">Mail subject</param>
        /// <param name="MailBody">mail body</param>
        /// <param name="MailReceivers">Mail receivers</param>
        /// <param name="IDReport">Report ID</param>
        public void GenerateReport(string MailObject, string MailBody, string MailReceivers, Int32 IDReport)
        {
            // Computes the period that ends just before now from the report's PeriodUM and Period,
            // then calls GenerateReportInRange with granularity 90. An unknown PeriodUM leaves
            // both bounds at DateTime.MinValue.
            BIGReportDB report = null;
            if (bigQuery.GetBIGReportByID(IDReport, ref report))
            {
                // find range
                System.DateTime dateFrom = System.DateTime.MinValue;
                System.DateTime dateTo = System.DateTime.MinValue;
                System.DateTime adesso = DateTime.Now;

                // Each case first steps back one unit to get dateTo at the end of that unit, then
                // steps back Period − 1 more units to get dateFrom at the start.
                switch (report.PeriodUM)
                {
                    case BIG.Static.Enum.Time_UM.Day:
                        // setto la data c he mi serve stampare
                        adesso = adesso.AddDays(-1);
                        // Day with Period 3: dateTo is yesterday at 23:59:59, and dateFrom is two
                        // days before that at 00:00:00, so the range covers three whole days
                        // ending yesterday.
                        dateTo = new DateTime(adesso.Year, adesso.Month, adesso.Day, 23, 59, 59);
                        // inverto il loop (rispetto a minute) per calcolare le differenze che sono 2
                        adesso = adesso.AddDays(-1 * (report.Period - 1));
                        dateFrom = new DateTime(adesso.Year, adesso.Month, adesso.Day, 0, 0, 0);
                        break;
                    case BIG.Static.Enum.Time_UM.Hour:
                        // setto la data c he mi serve stampare
                        adesso = adesso.AddHours(-1);
                        // Hour with Period 2 run at 14:20: dateTo is 13:59:59 and dateFrom
                        // 12:00:00, two whole hours.
                        dateTo = new DateTime(adesso.Year, adesso.Month, adesso.Day, adesso.Hour, 59, 59);
                        // inverto il loop (rispetto a minute) per calcolare le differenze che sono 2
                        adesso = adesso.AddHours(-1 * (report.Period - 1));
                        dateFrom = new DateTime(adesso.Year, adesso.Month, adesso.Day, adesso.Hour, 0, 0);
                        break;
                    case BIG.Static.Enum.Time_UM.Minute:
                        // setto la data c he mi serve stampare
                        adesso = adesso.AddMinutes(-1);
                        // Minute with Period 5 run at 14:20:30: dateTo is 14:19:59 and dateFrom
                        // 14:15:00.
                        dateTo = new DateTime(adesso.Year, adesso.Month, adesso.Day, adesso.Hour, adesso.Minute, 59);
                        // inverto il loop (rispetto a minute) per calcolare le differenze che sono 2
                        adesso = adesso.AddMinutes(-1 * (report.Period - 1));
                        dateFrom = new DateTime(adesso.Year, adesso.Month, adesso.Day, adesso.Hour, adesso.Minute, 0);
                        break;
                    case BIG.Static.Enum.Time_UM.Month:
                        // setto la data c he mi serve stampare
                        adesso = adesso.AddMonths(-1);
                        // Month: dateTo is the last day of last month at 23:59:59 and dateFrom the
                        // 1st of the month Period − 1 months earlier. The day is set explicitly,
                        // so AddMonths clamping a 31st has no effect.
                        dateTo = new DateTime(adesso.Year, adesso.Month, DateTime.DaysInMonth(adesso.Year, adesso.Month), 23, 59, 59);
                        // inverto il loop (rispetto a minute) per calcolare le differenze che sono 2 
                        adesso = adesso.AddMonths(-1 * (report.Period - 1));
                        dateFrom = new DateTime(adesso.Year, adesso.Month, 1, 0, 0, 0);
                        break;
                    // A week ends on Sunday. Run on a Sunday, the previous Sunday is used; on any
                    // other day, the most recent Sunday, which is three days back when run on a
                    // Wednesday. dateTo is that Sunday at 23:59:59, and dateFrom is Period × 7 - 1
                    // days earlier at 00:00:00, a Monday.
                    case BIG.Static.Enum.Time_UM.Week:
                        // 19-11-2014 è un mercoled' che corrisponde alla fine della settimana precedente
                        // applico la logica qua sotto
                        if (adesso.DayOfWeek == DayOfWeek.Sunday)
                        {
                            adesso = adesso.AddDays(-7);
                        }
                        else
                        {
                            int offset = (int)adesso.DayOfWeek - (int)DayOfWeek.Sunday;
                            if (offset < 0)
                                offset += 7;
                            adesso = adesso.AddDays(-1 * offset);
                        }

                        // setto la data c he mi serve stampare
                        dateTo = new DateTime(adesso.Year, adesso.Month, adesso.Day, 23, 59, 59);
                        // inverto il loop (rispetto a minute) per calcolare le differenze che sono 2
                        adesso = adesso.AddDays(-1 * (report.Period * 7 - 1));
                        dateFrom = new DateTime(adesso.Year, adesso.Month, adesso.Day, 0, 0, 0);
                        break;
                    case BIG.Static.Enum.Time_UM.Year:
                        // setto la data c he mi serve stampare
                        adesso = adesso.AddYears(-1);
                        // Year with Period 2: dateFrom is 1 January two years back and dateTo 31
                        // December of last year, two whole calendar years.
                        dateTo = new DateTime(adesso.Year, 12, 31, 23, 59, 59);
                        adesso = adesso.AddYears(-1 * (report.Period - 1));
                        dateFrom = new DateTime(adesso.Year, 1, 1, 0, 0, 0);
                        break;

                }

                // 90 is above 80, so the report is built by the database report query rather than
                // the energy elaboration.
                GenerateReportInRange(MailObject, MailBody, MailReceivers, IDReport, dateFrom, dateTo, 90);
            }
            else
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "   Unable to find report with ID " + IDReport);
            }
        }

        /// <summary>
        /// Queue the execution of the commands and scenarios of a logic
        /// </summary>
        /// <param name="IDBigLogic">ID of the logic</param>
        /// <param name="Value">Value of the logic to execute</param>
        /// <param name="IDReservation">ID of the reservation</param>
        public void ExecBIGLogicCommandsAndScenarios(Int32 IDBigLogic, bool Value, int IDReservation)
        {
            // Appends a true or false request to the queue and makes sure a worker thread exists
            // and is running. Errors are logged, not thrown.
            try
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "EXECUTION OF LOGIC ID " + IDBigLogic.ToString() + " RECEIVED");

                // Accoda la richiesta nella memoria locale
                lock (logicRequestLock)
                {
                    // The reservation ID is stored in both cases, but the worker uses it only for
                    // the true request.
                    if (Value)
                        logicRequest.Add(new LogicRequest(IDBigLogic, LogicRequestKind.ExecuteCommandsAndScenarioTrue, IDReservation));
                    else
                        logicRequest.Add(new LogicRequest(IDBigLogic, LogicRequestKind.ExecuteCommandsAndScenarioFalse, IDReservation));
                }
                // fa partire thread che processa i logic controlli
                if (executeRequestThread == null)
                    executeRequestThread = new Thread(new ThreadStart(ExecuteBIGLogicCommands));
                // A worker is created lazily when none exists. A thread that is already running is
                // left alone.
                if (!executeRequestThread.IsAlive)
                    executeRequestThread.Start();
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "ExecBIGLogicCommandsAndScenarios", exc.Message);
            }
        }

        /// <summary>
        /// Execute the commands on a logic reset
        /// </summary>
        /// <param name="IDBigLogic"></param>
        public void ExecBIGLogicResetCommands(Int32 IDBigLogic)
        {
            // Accoda la richiesta nella memoria locale
            lock (logicRequestLock)
                logicRequest.Add(new LogicRequest(IDBigLogic, LogicRequestKind.ExecuteResetCommands));
            // fa partire thread che processa i logic controlli
            if (executeRequestThread == null)
                executeRequestThread = new Thread(new ThreadStart(ExecuteBIGLogicCommands));
            // Same queuing as ExecBIGLogicCommandsAndScenarios but without a try, so errors reach
            // the caller. OnAlarmArchived uses this method to queue reset commands.
            if (!executeRequestThread.IsAlive)
                executeRequestThread.Start();
        }

        /// <summary>
        /// Execute the commands on a logic view
        /// </summary>
        /// <param name="IDBigLogic"></param>
        public void ExecBIGLogicViewCommands(Int32 IDBigLogic)
        {
            // Accoda la richiesta nella memoria locale
            lock (logicRequestLock)
                logicRequest.Add(new LogicRequest(IDBigLogic, LogicRequestKind.ExecuteViewCommands));
            // fa partire thread che processa i logic controlli
            if (executeRequestThread == null)
                executeRequestThread = new Thread(new ThreadStart(ExecuteBIGLogicCommands));
            // View requests are queued the same way. OnAlarmWorkingOver uses this method.
            if (!executeRequestThread.IsAlive)
                executeRequestThread.Start();
        }

        /// <summary>
        /// Takes a logic out of the keyword-interval timer lists. It is called before new data is
        /// copied in, so it reads the function the logic currently holds. With INTERVAL, the timer
        /// is found by comparing the interval in milliseconds, for example "10 INTERVAL" gives
        /// 10000. Without it, every list is searched by logic ID. Timers left with empty lists are
        /// disabled, and all errors are swallowed.
        /// </summary>
        private void RemoveLogicFromIntervalTimer(BIGLogic Logic)
        {
            try
            {
                // The token right before INTERVAL must be an integer number of seconds.
                if (Logic.LogicFunction.Contains("INTERVAL"))
                {
                    string[] arrayRPNFields = Logic.LogicFunction.Split(new char[] { ' ' });
                    int position = Array.IndexOf(arrayRPNFields, "INTERVAL");

                    foreach (object itemTimer in keywordIntervalTimer.Keys)
                    {
                        // Matches a timer whose first listed logic holds the same interval in
                        // milliseconds, and also by the timer period.
                        if (((System.Timers.Timer)itemTimer).Interval - 1000 == Convert.ToInt32(arrayRPNFields[position - 1]) * 1000 || ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count > 0 && ((List<BIGLogic>)keywordIntervalTimer[itemTimer])[0].keywordIntervalInterval == Convert.ToInt32(arrayRPNFields[position - 1]) * 1000)//found the correct timer
                        {
                            Logic.keywordIntervalInterval = -1;
                            ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Remove(Logic);
                            // A timer with no logics left is disabled but stays in the table for
                            // reuse.
                            if (((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count == 0)
                                ((System.Timers.Timer)itemTimer).Enabled = false;
                        }
                    }
                }
                else
                {
                    // A logic whose function no longer contains INTERVAL may still be in a timer
                    // list from its earlier version, so every list is searched by ID.
                    foreach (object itemTimer in keywordIntervalTimer.Keys)
                    {
                        for (int i = 0; i < ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count; i++)
                        {
                            if (((List<BIGLogic>)keywordIntervalTimer[itemTimer])[i].ID == Logic.ID)
                            {
                                Logic.keywordIntervalInterval = -1;
                                ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Remove(Logic);
                                if (((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count == 0)
                                    ((System.Timers.Timer)itemTimer).Enabled = false;
                                else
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
        /// Copies a database record onto an in-memory logic and registers it with an INTERVAL timer
        /// when needed. In reset mode (AlarmReset) the copy becomes a reset logic. It has no
        /// activation logic and no masking, uses the given reset function, gets ID −1, kind
        /// NotifyLogic and no true or false commands, and records the source ID in ResetOfLogicID.
        /// </summary>
        private void CopyLogicData(BIGLogic Logic, BIGLogicDB LogicDB, bool AlarmReset = false, string LogicToEvaluate = "")
        {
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
            // The logic takes the manager's current role, so logics created after a role change
            // follow it.
            Logic.RunningAsBIG = runningAsBIG;            
            Logic.OutputVariable = LogicDB.OutputVariable;

            // Changing the function text disables the logic's timers, sets the new function and
            // flags FirstEvaluation. EvaluateBIGLogics then evaluates it after the load. An
            // unchanged function keeps its timers and is not re-evaluated.
            if (AlarmReset)
            {
                Logic.IDActivationLogic = -1;
                Logic.EvaluationMaskingTime = 0;
                //FirstEvaluation is set to true when logic function is updated
                if (Logic.LogicFunctionToEvaluate != LogicToEvaluate)
                {
                    Logic.SetTimerEnable(false);
                    Logic.LogicFunctionToEvaluate = LogicToEvaluate;
                    Logic.FirstEvaluation = true;
                }
            }
            else
            {
                // Normal logics keep the masking time from the database.
                Logic.EvaluationMaskingTime = LogicDB.EvaluationMaskingTime;
                //FirstEvaluation is set to true when logic function is updated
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
            // Runs while TrueCommands and FalseCommands still hold the database values, before
            // reset mode clears them below.
            Logic.PopulateIDScenarios();
            // Reset-mode overrides come after every other field, so they win over the copied
            // values.
            if (AlarmReset)
            {
                Logic.ID = -1;
                Logic.Description += " (RESET)";
                Logic.Kind = BIG.Static.Enum.BIGLogicKind.NotifyLogic;
                Logic.ResetOfLogicID = LogicDB.ID;
                Logic.TrueCommands = "";
                Logic.FalseCommands = "";
            }

            #region Check for 'INTERVAL timed logics, each logic with interval keyword will be executed evry X secs
            //fil hashtable with timer and logic dependednt, in order not to use many timer we search
            //for already running timer with the same interval set to the new one
            if (Logic.LogicFunction.Contains("INTERVAL"))
            {
                // The token right before INTERVAL is the second count, and it must be an integer.
                string[] arrayRPNFields = Logic.LogicFunction.Split(new char[] { ' ' });
                int position = Array.IndexOf(arrayRPNFields, "INTERVAL");
                bool found = false;

                foreach (object itemTimer in keywordIntervalTimer.Keys)
                {
                    // Reuses a timer either when its list is empty and its period + 1000 equals
                    // the interval in milliseconds, or when its first logic holds that same
                    // interval. For 10 seconds, an empty timer at 9000 ms or any timer whose first
                    // logic has 10000 qualifies. The timer is then enabled.
                    if (((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count == 0 && ((System.Timers.Timer)itemTimer).Interval + 1000 == Convert.ToInt32(arrayRPNFields[position - 1]) * 1000 || ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Count > 0 && ((List<BIGLogic>)keywordIntervalTimer[itemTimer])[0].keywordIntervalInterval == Convert.ToInt32(arrayRPNFields[position - 1]) * 1000)//found the correct timer
                    {
                        Logic.keywordIntervalInterval = Convert.ToInt32(arrayRPNFields[position - 1]) * 1000;
                        ((List<BIGLogic>)keywordIntervalTimer[itemTimer]).Add(Logic);

                        ((System.Timers.Timer)itemTimer).Enabled = true;
                        found = true;
                        break;
                    }
                }

                //no timer found running with this interval
                //we create a new timer and execute this logic in the evelet handler
                if (!found)
                {
                    // No matching timer exists, so a new one is created. It is stored as a
                    // hashtable key with a fresh list.
                    System.Timers.Timer timer = new System.Timers.Timer();
                    //logic be evaluated by one second befor the interval, them timer elapsed event
                    //is executed by timer one more time to inverst the logic value (true to false) (true to false)
                    timer.Interval = Convert.ToInt32(arrayRPNFields[position - 1]) * 1000 - 1000;
                    timer.Elapsed += new ElapsedEventHandler(timerkeywordInterval_Elapsed);
                    // The timer object itself is the key. The elapsed handler looks its list up by
                    // sender.
                    keywordIntervalTimer[timer] = new List<BIGLogic>();
                    Logic.keywordIntervalInterval = Convert.ToInt32(arrayRPNFields[position - 1]) * 1000;
                    ((List<BIGLogic>)keywordIntervalTimer[timer]).Add(Logic);

                    timer.Enabled = true;
                }
            }

            #endregion
            
        }

        #region Load from DB
        /// <summary>
        /// Method that read BIGCalendars from DB and fill listBIGCalendars
        /// </summary>
        public void LoadBIGCalendarsFromDB()
        {
            // Reloads every CALENDARS row into the shared list, clearing it in place when it
            // already exists, and then hands the list to each logic in both lists.
            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Start reloading calendars from db...");

            // Init list
            if (listBIGCalendars == null)
                listBIGCalendars = new List<BIGCalendarDB>();
            else
                listBIGCalendars.Clear();

            //Retrieve all calendars
            bigQuery.GetCalendarsByQuery("SELECT * FROM CALENDARS;", ref listBIGCalendars);
            
                        // Update logics
            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                // Each logic receives the same list object by ref.
                for (int i = 0; i < listBIGLogics.Count; i++)
                    listBIGLogics[i].UpdateListBIGCalendars(ref listBIGCalendars);
            }
            if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
            {
                for (int i = 0; i < listBIGLogicsReset.Count; i++)
                    listBIGLogicsReset[i].UpdateListBIGCalendars(ref listBIGCalendars);
            }



        }

        /// <summary>
        /// Tries to load up to 5 times, sleeping 500 ms whenever a load is already running. If all
        /// five attempts find one running, the method returns after about 2.5 seconds without
        /// loading.
        /// </summary>
        public void LoadBIGLogicsCollectionFromDB()
        {
            bool loop = false;
            //
            for (int i = 0; loop == false && i < 5; i++)
            {
                if (loadingLogics == false)
                {
                    LoadBIGLogics();
                    loop = true;
                }
                else
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Syncs the in-memory lists with the database. The first run, when the list is empty,
        /// reads every active logic; later runs read only logics marked updated. Each record is
        /// first checked for a past Toggle date, then created, updated or removed in the main list,
        /// then given, updated or stripped of its reset logic, and, on the first run only, its
        /// calendar state is published. After the lock, the updated flags are cleared, deleted rows
        /// are purged, the address list is rebuilt and changed logics are evaluated.
        /// </summary>
        private void LoadBIGLogics()
        {
            //serve a caricare le logiche in blocco ed elabuorarle appena sono tutte pronte
            loadingLogics = true;
            //
            // fermo il timer delle logiche
            timerEvaluateLogic.Enabled = false;
            // Holds the log text built for each step.
            string mess;
            bool loading = true;
            long ex_uid;
            try
            {
                mess = "LorleVo - Start LoadBIGLogics function...";
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);

                // Init list if not initialized
                if (listBIGLogics == null)
                    listBIGLogics = new List<BIGLogic>();
                if (listBIGLogicsReset == null)
                    listBIGLogicsReset = new List<BIGLogic>();


                // Holds the same lock as the worker, so no queued command runs during the sync.
                lock (listBIGLogics)
                {
                    List<BIGLogicDB> bigLogics = new List<BIGLogicDB>();

                    //Retrieve updated logiche
                    
                    loading = listBIGLogics.Count == 0;
                    // Later loads read only the changed records, so unchanged logics keep their
                    // runtime state.
                    if (listBIGLogics.Count == 0)
                        bigQuery.GetActiveBIGLogics(ref bigLogics);
                    else
                        bigQuery.GetUpdatedBIGLogics(ref bigLogics);

                    for (int i = 0; i < bigLogics.Count; i++)
                    {
                        // Logic with a date in the past (second and fifth field of the function) is disabled
                        if (bigLogics[i].Kind == BIG.Static.Enum.BIGLogicKind.Toggle || bigLogics[i].Kind == BIG.Static.Enum.BIGLogicKind.ToggleOn)
                        {
                            string[] arrayRPNFields = bigLogics[i].LogicFunction.Split(new char[] { ' ' });
                            // Tokens 1 and 4 of the function, counting from zero, are joined with
                            // a space and parsed as a date and time. Tokens "x D y z T" give "D
                            // T". A value earlier than now makes the logic inactive in the
                            // database, so the code below removes it, or never creates it.
                            if ((BIG.Static.BIG.GetDateTimeWelbeRiaFormat(arrayRPNFields[1] + " " + arrayRPNFields[4])).CompareTo(DateTime.Now) < 0)
                            {
                                // data is in the past, so disable logic
                                bigLogics[i].Active = false;
                                bigLogics[i].SaveChanges("");
                            }
                        }

                        #region Reload/Load logic that must be executed

                        // Index of the in-memory logic with this database ID, or −1.
                        int index = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);

                        if (index > -1)
                        {
                            // Still active: the logic is taken out of its old interval timer
                            // first, because the copy below registers it again from the new
                            // function.
                            if (!bigLogics[i].Deleted && bigLogics[i].Active)
                            {
                                // Uses the function the logic held before the copy.
                                RemoveLogicFromIntervalTimer(listBIGLogics[index]);

                                //Copy data of BIGLogicDB to existing BIGLogic
                                CopyLogicData(listBIGLogics[index], bigLogics[i]);

                                mess = "LorleVo - Logic updated '" + bigLogics[i].Description + "'";
                                if (bigLogics[i].NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.OnlyChanges)
                                    mess += " notification kind: only changes";
                                else if (bigLogics[i].NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.EveryEvaluation)
                                    mess += " notification kind: every evaluation";

                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);
                            }
                            //Remove BIGLogic because it is marked as deleted
                            else
                            {// Remove event handler
                                // Deleted or inactive: its handlers are detached, its timers
                                // stopped, it is taken out of interval timers and dropped from the
                                // list, so it raises nothing more.
                                listBIGLogics[index].ScenarioExecutionRequest -= new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                listBIGLogics[index].OnEvaluationEnd -= new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                listBIGLogics[index].OnNotificationRequest -= new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                                //stop timers relative to this logic (intervals)
                                listBIGLogics[index].SetTimerEnable(false);

                                RemoveLogicFromIntervalTimer(listBIGLogics[index]);

                                // The slot is cleared and then removed, so later indexes shift
                                // down by one.
                                listBIGLogics[index] = null;
                                listBIGLogics.RemoveAt(index);

                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Logic removed '" + bigLogics[i].Description + "' from listBIGLogics!");
                            }
                        }
                        else if (bigLogics[i].Active)
                        {
                            // Create new BIGLogic
                            BIGLogic newBigLogic = new BIGLogic(ref bigLogger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, idMelvetoThermostatDevice, idMelvetoDoubleThermostatDevice, idMelvetoThermostatTouchDevice, idMelvetoThermostatTouch21814Device, idMelvetoThermostatTouch2972Device, ref listBIGCalendars);

                            //Copy data of BIGLogicDB to new BIGLogic
                            CopyLogicData(newBigLogic, bigLogics[i]);
                            newBigLogic.ScenarioExecutionRequest += new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                            newBigLogic.OnEvaluationEnd += new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                            newBigLogic.OnNotificationRequest += new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                            listBIGLogics.Add(newBigLogic);

                            mess = "LorleVo - Logic created - '" + newBigLogic.Description + "'";
                            if (newBigLogic.NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.OnlyChanges)
                                mess += " notification kind: only changes";
                            else if (newBigLogic.NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.EveryEvaluation)
                                mess += " notification kind: every evaluation";

                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);
                        }

                        #endregion

                        #region Reload/Load logic that must be executed in reset if the main value is false
                        //test if logic must have a reset logic
                        if (bigLogics[i].Kind == BIG.Static.Enum.BIGLogicKind.CheckAlarm &&
                            bigLogics[i].ResetInstanceGuid.Length > 0 &&
                            bigLogics[i].ResetAddress.Length > 0 &&
                            bigLogics[i].ResetValue.Length > 0)
                        {
                            // search in "activatingLogic" eventually present in Formula (in this way the alarm is activabled only when activating logic is true)
                            //format: Instance_GUID & "_" & address & " " & value & " = ..."
                            bool resetDiffers = true;
                            // Only CheckAlarm logics with a reset GUID, address and value reach
                            // here. A function of exactly three tokens ("address value =" with the
                            // address first or second) is compared with the reset target.
                            string[] arrayRPNFields = bigLogics[i].LogicFunction.Split(new char[] { ' ' });
                            // GetUpperBound 2 means exactly three tokens.
                            if (arrayRPNFields.GetUpperBound(0) == 2) // "address" "value" "="
                            {
                                int indexOfAddress = -1;
                                // understand where is the address of activating logic
                                if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[0]) && !BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[1]))
                                    indexOfAddress = 0;
                                else if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[1]) && !BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[0]))
                                    indexOfAddress = 1;
                                // understand if it is different from address&value of reset flow
                                if (indexOfAddress > -1)
                                {
                                    // Function "G_A 1 =" with reset target G and A gives the key
                                    // "G_A". That matches, so no separate reset logic is kept; a
                                    // different address keeps resetDiffers true.
                                    resetDiffers = arrayRPNFields[indexOfAddress] != bigLogics[i].ResetInstanceGuid + "_" + bigLogics[i].ResetAddress;
                                }
                            }
                            // create or update if it differs from the reset flow
                            if (resetDiffers)
                            {
                                // managing activation flow
                                int index2 = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                                // The main logic is told it has a companion reset logic.
                                if (index2 > -1)
                                {
                                    listBIGLogics[index2].HaveResetLogic = true;
                                }

                                // The reset logic's function compares the reset address to the
                                // reset value: "G_A V =".
                                string resetFunction = bigLogics[i].ResetInstanceGuid + "_" + bigLogics[i].ResetAddress + " " + bigLogics[i].ResetValue + " =";

                                // managing reset flow
                                int index3 = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);

                                // Reset logics carry ID −1, so they are found by ResetOfLogicID.
                                if (index3 > -1)
                                {
                                    if (!bigLogics[i].Deleted && bigLogics[i].Active)
                                    {
                                        //Copy data of BIGLogicDB to existing BIGLogic
                                        CopyLogicData(listBIGLogicsReset[index3], bigLogics[i], true, resetFunction);

                                        mess = "LorleVo - Logic (RESET) updated '" + bigLogics[i].Description + "'";
                                        if (bigLogics[i].NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.OnlyChanges)
                                            mess += " notification kind: only changes";
                                        else if (bigLogics[i].NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.EveryEvaluation)
                                            mess += " notification kind: every evaluation";

                                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);
                                    }
                                    //Remove BIGLogic because it is marked as deleted
                                    else
                                    {
                                        // Remove event handler
                                        listBIGLogicsReset[index3].ScenarioExecutionRequest -= new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                        listBIGLogicsReset[index3].OnEvaluationEnd -= new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                        listBIGLogicsReset[index3].OnNotificationRequest -= new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                                        //stop timers relative to this logic (intervals)
                                        listBIGLogicsReset[index3].SetTimerEnable(false);

                                        RemoveLogicFromIntervalTimer(listBIGLogicsReset[index3]);

                                        listBIGLogicsReset[index3] = null;
                                        listBIGLogicsReset.RemoveAt(index3);

                                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Logic (RESET) removed - " + bigLogics[i].Description + "' from listBIGLogicsReset!");
                                    }
                                }
                                else if (!bigLogics[i].Deleted && bigLogics[i].Active)
                                {
                                    // Create new BIGLogic
                                    BIGLogic newBigLogic = new BIGLogic(ref bigLogger, ref bigQuery, ref bigSrv3, ref welbeRiaCultureInfo, idMelvetoThermostatDevice, idMelvetoDoubleThermostatDevice, idMelvetoThermostatTouchDevice, idMelvetoThermostatTouch21814Device, idMelvetoThermostatTouch2972Device,  ref listBIGCalendars);
                                    //Copy data of BIGLogicDB to new BIGLogic
                                    CopyLogicData(newBigLogic, bigLogics[i], true, resetFunction);
                                    newBigLogic.ScenarioExecutionRequest += new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                    newBigLogic.OnEvaluationEnd += new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                    newBigLogic.OnNotificationRequest += new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                                    listBIGLogicsReset.Add(newBigLogic);

                                    mess = "LorleVo - Logic (RESET) created - " + newBigLogic.Description + "'";
                                    if (newBigLogic.NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.OnlyChanges)
                                        mess += " notification kind: only changes";
                                    else if (newBigLogic.NotificationKind == BIG.Static.Enum.BIGLogicNotificationKind.EveryEvaluation)
                                        mess += " notification kind: every evaluation";

                                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);
                                }
                            }
                            // same address as the reset flow: no reset logic needed
                            else
                            {
                                // The alarm watches the reset address itself, so any existing
                                // reset logic is detached and removed.
                                int index2 = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                                if (index2 > -1)
                                {
                                    listBIGLogics[index2].HaveResetLogic = false;
                                }
                                // managing reset flow
                                int index3 = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);
                                if (index3 > -1)
                                {
                                    //then stop this last logic if working
                                    // Remove event handler
                                    listBIGLogicsReset[index3].ScenarioExecutionRequest -= new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                    listBIGLogicsReset[index3].OnEvaluationEnd -= new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                    listBIGLogicsReset[index3].OnNotificationRequest -= new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                                    //stop timers relative to this logic (intervals)
                                    listBIGLogicsReset[index3].SetTimerEnable(false);

                                    RemoveLogicFromIntervalTimer(listBIGLogicsReset[index3]);

                                    listBIGLogicsReset[index3] = null;
                                    listBIGLogicsReset.RemoveAt(index3);

                                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Logic (RESET) removed '" + bigLogics[i].Description + "' from listBIGLogicsReset!");
                                }
                            }
                        }
                        else
                        {
                            // is not marked a reset function, send remove/stop for a posible reset thread
                            // managing activation flow
                            int index2 = listBIGLogics.FindIndex(logic => logic.ID == bigLogics[i].ID);
                            // No usable reset target. The main logic loses its reset flag, and any
                            // earlier reset logic is removed below.
                            if (index2 > -1)
                            {
                                listBIGLogics[index2].HaveResetLogic = false;
                            }
                            // managing reset flow
                            int index3 = listBIGLogicsReset.FindIndex(logic => logic.ResetOfLogicID == bigLogics[i].ID);
                            // Handlers, timers and interval membership are cleared before removal,
                            // as for main logics.
                            if (index3 > -1)
                            {
                                // Remove event handler
                                listBIGLogicsReset[index3].ScenarioExecutionRequest -= new LogicManagerScenarioExecutionRequestEventHandler(BIGLogic_ScenarioExecutionRequest);
                                listBIGLogicsReset[index3].OnEvaluationEnd -= new EvaluationEndEventHandler(BIGLogic_OnEvaluationEnd);
                                listBIGLogicsReset[index3].OnNotificationRequest -= new NotificationRequestHandler(BIGLogic_OnNotificationRequest);

                                //stop timers relative to this logic (intervals)
                                listBIGLogicsReset[index3].SetTimerEnable(false);

                                RemoveLogicFromIntervalTimer(listBIGLogicsReset[index3]);

                                listBIGLogicsReset[index3] = null;
                                listBIGLogicsReset.RemoveAt(index3);

                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "LorleVo - Logic (RESET) removed '" + bigLogics[i].Description + "' from listBIGLogicsReset!");
                            }
                        }
                        #endregion
                        #region Publish the active state of scheduled logics
                        // On the first load only, each Calendar logic publishes its active state
                        // as "1" or "0" to "Schedulation/{ID}/Active" on the reserved instance
                        // GUID. ID 12, active, writes "1" to "Schedulation/12/Active".
                        if (bigLogics[i].Kind == BIG.Static.Enum.BIGLogicKind.Calendar && loading == true)
                        {
                            // Convert.ToInt32 on a bool gives 1 or 0, sent as text.
                            bigSrv3.Write("22222222-2222-2222-2222-222222222222", "Schedulation/" + bigLogics[i].ID.ToString() + "/Active", Convert.ToInt32(bigLogics[i].Active).ToString(), 0, out ex_uid);
                        }
                        #endregion
                    }
                }   //lock end

                //disable updated state for all loaded logic
                bigQuery.SetBIGLogicsUpdateFalse();
                //clean the table from old logic marked as delete
                bigQuery.RemoveDeletedBIGLogics();

                // Rebuilt after the lists are final, so AddressesInLogic matches the logics now in
                // memory.
                FillListAddressInLogic();

                // Cleared before evaluation, so the worker can resume while the changed logics
                // evaluate.
                loadingLogics = false;
                mess = "LorleVo - LoadBIGLogics function ended.";
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, mess);

                // Runs outside the lock, so evaluations that raise events do not wait on the list
                // lock.
                EvaluateBIGLogics();
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "LoadBIGLogics", exc.Message);
            }
            finally
            {
                mess = "LorleVo - LoadBIGLogics function ended.";
                // Cleared again in finally, so an exception cannot leave the worker blocked for
                // good.
                loadingLogics = false;
                if (UpdateLogicEnded != null)
                {
                    UpdateLogicEnded();
                }
                // The evaluation timer is enabled after every load, failed or not. This is the
                // step that starts it after the first load.
                timerEvaluateLogic.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the union of the addresses of every logic in both lists, without duplicates and
        /// in first-seen order. Logic A with {X,Y} and logic B with {Y,Z} give [X,Y,Z].
        /// </summary>
        private void FillListAddressInLogic()
        {

            if (listAddressesInLogic == null)
                listAddressesInLogic = new List<string>();
            else
                listAddressesInLogic.Clear();

            for (int i = 0; i < listBIGLogics.Count; i++)
            {
                if (listBIGLogics[i].ContainAddresses)
                {
                    for (int j = 0; j < listBIGLogics[i].AddressesInLogic.Count; j++)
                    {
                        if (!listAddressesInLogic.Contains(listBIGLogics[i].AddressesInLogic[j]))
                            listAddressesInLogic.Add(listBIGLogics[i].AddressesInLogic[j]);
                    }
                }

            }
            // Reset-logic addresses are included, so updates to reset targets are recognised too.
            for (int i = 0; i < listBIGLogicsReset.Count; i++)
            {
                if (listBIGLogicsReset[i].ContainAddresses)
                {
                    for (int j = 0; j < listBIGLogicsReset[i].AddressesInLogic.Count; j++)
                    {
                        if (!listAddressesInLogic.Contains(listBIGLogicsReset[i].AddressesInLogic[j]))
                            listAddressesInLogic.Add(listBIGLogicsReset[i].AddressesInLogic[j]);
                    }
                }

            }
        }

        #endregion

        /// <summary>
        /// Forwards a logic's scenario request to the manager's subscribers. It is dropped when
        /// nobody is subscribed.
        /// </summary>
        private void BIGLogic_ScenarioExecutionRequest(int ScenarioID, string ClientInstanceGUID)
        {
            if (ScenarioExecutionRequest != null)
                ScenarioExecutionRequest(ScenarioID, ClientInstanceGUID);
        }

        /// <summary>
        /// Passes the evaluated value of a logic to every logic in both lists whose
        /// IDActivationLogic equals that ID, setting their ActiveRelatedLogic. Reset logics get
        /// IDActivationLogic −1 in CopyLogicData.
        /// </summary>
        private void BIGLogic_OnEvaluationEnd(int LogicID, bool Value)
        {
            if (listBIGLogics != null && listBIGLogics.Count > 0)
            {
                // FindAll returns an empty list rather than null when nothing matches.
                List<BIGLogic> listBIGLogicLinkedByIDActivation = listBIGLogics.FindAll(logic => logic.IDActivationLogic == LogicID);

                if (listBIGLogicLinkedByIDActivation != null &&
                    listBIGLogicLinkedByIDActivation.Count > 0)
                {
                    for (int i = 0; i < listBIGLogicLinkedByIDActivation.Count; i++)
                    {
                        listBIGLogicLinkedByIDActivation[i].ActiveRelatedLogic = Value;
                    }

                }
            }

            // Reset logics are checked the same way.
            if (listBIGLogicsReset != null && listBIGLogicsReset.Count > 0)
            {
                List<BIGLogic> listBIGLogicResetLinkedByIDActivation = listBIGLogicsReset.FindAll(logic => logic.IDActivationLogic == LogicID);

                if (listBIGLogicResetLinkedByIDActivation != null &&
                    listBIGLogicResetLinkedByIDActivation.Count > 0)
                {
                    for (int i = 0; i < listBIGLogicResetLinkedByIDActivation.Count; i++)
                    {
                        listBIGLogicResetLinkedByIDActivation[i].ActiveRelatedLogic = Value;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a logic's evaluation into client and external notices. Only logics in the main
        /// list are handled, so reset logics (ID −1) and unknown IDs produce nothing. The kind and
        /// value give a notification kind. Then either the global alarm settings are used, on the
        /// server with the bypass flag, or each configured notification record is sent on its
        /// channels, with per-channel masking timestamps stored on the logic.
        /// </summary>
        private void BIGLogic_OnNotificationRequest(int LogicID, int TypeAlarmID, BIG.Static.Enum.BIGLogicKind Kind, string LogicDescription, string SolutionNotes, DateTime Timestamp, bool EvaluatedValue)
        {
            // Search logic (from notification request) that is changed, in listBIGLogics
            // BIG_Studio notification is activable only in listBIGLogics with kind equal to Alarm, Calculus, Condition (no plc part is present)
            try
            {
                long ex_uid;
                // Needed because every per-channel timestamp is kept on this in-memory logic.
                int index = listBIGLogics.FindIndex(logic => logic.ID == LogicID);
                if (index > -1)
                {
                    // Get type of notification reference object to send
                    BIG.Static.Enum.NotificationObjectKind notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.Unkown;
                    // CheckAlarm maps to AlarmTrue or AlarmFalse, Calculus and Condition to
                    // CalculationTrue or CalculationFalse, and Calendar, Toggle and ToggleOn only
                    // on true. Any case not listed stays Unkown and sends nothing.
                    switch (Kind)
                    {
                        case BIG.Static.Enum.BIGLogicKind.CheckAlarm:
                            if (EvaluatedValue == true)
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.AlarmTrue;
                            else
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.AlarmFalse;
                            break;

                        // NotifyLogic true becomes AlarmFalse and the value is turned to false;
                        // this is the path OnAlarmArchived uses to clear alarms on clients.
                        // NotifyLogic false sends nothing.
                        case BIG.Static.Enum.BIGLogicKind.NotifyLogic:
                            if (EvaluatedValue == true)
                            {
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.AlarmFalse;
                                EvaluatedValue = false;
                            }
                            break;

                        case BIG.Static.Enum.BIGLogicKind.Calculus:
                        case BIG.Static.Enum.BIGLogicKind.Condition:
                            if (EvaluatedValue == true)
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.CalculationTrue;
                            else
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.CalculationFalse;
                            break;

                        // Calendar, Toggle and ToggleOn produce a notice only when true.
                        case BIG.Static.Enum.BIGLogicKind.Calendar:
                            if (EvaluatedValue == true)
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.CalendarTrue;
                            break;

                        case BIG.Static.Enum.BIGLogicKind.Toggle:
                            if (EvaluatedValue == true)
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.ToggleTrue;
                            break;

                        case BIG.Static.Enum.BIGLogicKind.ToggleOn:
                            if (EvaluatedValue == true)
                                notificationObjectKind = BIG.Static.Enum.NotificationObjectKind.ToggleOnTrue;
                            break;
                    }

                    // Unkown means there is nothing to send.
                    if (notificationObjectKind != BIG.Static.Enum.NotificationObjectKind.Unkown)
                    {
                        #region Send notifications
                        // Clearing notices carry " (SOLVED)" in their title.
                        if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                        {
                            LogicDescription += " (SOLVED)";
                        }

                        // Global path: server role, bypass flag set, and an alarm kind. Every
                        // other case uses the notification records.
                        if (runningAsBIG && notifyAlwaysAlarmByPassingUserSettings &&
                            (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse ||
                             notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmTrue))
                        {
                            // At least one client-side channel must be on; otherwise only an empty
                            // refresh notice goes out.
                            if (notifyWithPopup || notifyWithBalloon || notifyWithSound || notifyWithPageJump)
                            {
                                // Send notifications only if value is 'true' due to content of Dictionary (i.e. don't have 'False' notification entry)
                                if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmTrue)
                                {
                                    if (EvaluatedValue == true)
                                    {
                                        // Each connected client gets its own XML, because masking
                                        // depends on that client's login time.
                                        for (int j = 0; j < bigSrv3.WelbeRiaClientCount(); j++)
                                        {
                                            // The entry whose GUID equals the server's own is
                                            // skipped.
                                            if (bigSrv3.WelbeRiaClients(j).GUID != bigSrv3.GUID())
                                            {
                                                bool sendRequest = false;
                                                // Login time parsed from the client record.
                                                DateTime loginDateTime = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(j).LoginTimestamp);
                                                // True when the event is less than notifyMaskingTime
                                                // minutes after the client's login, which forces
                                                // every channel through masking. With 1 minute and a
                                                // login 30 s before the event, 30 < 60.
                                                bool mustSend = (Timestamp - loginDateTime).TotalSeconds < notifyMaskingTime * 60;

                                                #region Make notification item XML
                                                // The XML root is DataType with Kind="Notification".
                                                // Children ObjectGroup, ObjectKind, ObjectID and
                                                // EvaluatedValue follow, then one element per
                                                // channel that passes masking.
                                                System.IO.TextWriter strw = new BIG.Static.BIG.Utf8StringWriter();
                                                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(strw) { Formatting = System.Xml.Formatting.None };
                                                writer.WriteStartElement("DataType");
                                                writer.WriteAttributeString("Kind", "Notification");

                                                writer.WriteStartElement("ObjectGroup"); writer.WriteValue(((int)BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind)).ToString()); writer.WriteEndElement();
                                                writer.WriteStartElement("ObjectKind"); writer.WriteValue(((int)notificationObjectKind).ToString()); writer.WriteEndElement();
                                                writer.WriteStartElement("ObjectID"); writer.WriteValue(LogicID.ToString()); writer.WriteEndElement();
                                                writer.WriteStartElement("EvaluatedValue"); writer.WriteValue(EvaluatedValue.ToString()); writer.WriteEndElement();

                                                //add informations about notification to display to clients

                                                //Popup property
                                                if (notifyWithPopup)
                                                {
                                                    // A channel is sent when its last send plus the
                                                    // masking minutes lies before this event. With a
                                                    // last send at 10:00:00 and 1 minute, an event at
                                                    // 10:00:40 is dropped (unless mustSend) and one at
                                                    // 10:01:05 is sent.
                                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithPopup_Timestamp_True;
                                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                                    if (lastSend.CompareTo(Timestamp) < 0 || mustSend)
                                                    {
                                                        // Create a child ShowPopup
                                                        writer.WriteStartElement("ShowPopup");
                                                        writer.WriteAttributeString("Closable", notifyWithPopupAllowClosure.ToString());

                                                        writer.WriteStartElement("Title"); writer.WriteCData(LogicDescription); writer.WriteEndElement();
                                                        writer.WriteStartElement("Text"); writer.WriteCData(SolutionNotes); writer.WriteEndElement();
                                                        writer.WriteEndElement();
                                                        sendRequest = true;
                                                    }
                                                }

                                                //Balloon property
                                                if (notifyWithBalloon)
                                                {
                                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True;
                                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                                    if (lastSend.CompareTo(Timestamp) < 0 || mustSend)
                                                    {
                                                        // Create a child ShowBalloon
                                                        writer.WriteStartElement("ShowBalloon");
                                                        // The balloon gets a timeout of "5" and the numeric
                                                        // value of the Windows Forms Info icon.
                                                        writer.WriteAttributeString("Timeout", "5");
                                                        writer.WriteAttributeString("Icon", ((int)System.Windows.Forms.ToolTipIcon.Info).ToString());

                                                        writer.WriteStartElement("Title"); writer.WriteCData(LogicDescription); writer.WriteEndElement();
                                                        writer.WriteStartElement("Text"); writer.WriteCData(SolutionNotes); writer.WriteEndElement();
                                                        writer.WriteEndElement();
                                                        sendRequest = true;
                                                    }
                                                }

                                                //Sound property
                                                if (notifyWithSound)
                                                {
                                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithAudio_Timestamp_True;
                                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                                    if (lastSend.CompareTo(Timestamp) < 0 || mustSend)
                                                    {
                                                        // The sound ID becomes the element value, and the
                                                        // repeat settings become attributes.
                                                        writer.WriteStartElement("PlayAudio");
                                                        writer.WriteAttributeString("Repeat", "1");
                                                        writer.WriteAttributeString("RepeatUntilSolution", notifyWithSoundRepeat.ToString());
                                                        writer.WriteAttributeString("Interval", notifyWithSoundRepeatInterval.ToString());
                                                        writer.WriteValue(notifyWithSoundID.ToString());
                                                        writer.WriteEndElement();
                                                        sendRequest = true;
                                                    }
                                                }

                                                //Page jump property
                                                if (notifyWithPageJump)
                                                {
                                                    // PageJump carries the configured page ID as its
                                                    // value.
                                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True;
                                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                                    if (lastSend.CompareTo(Timestamp) < 0 || mustSend)
                                                    {
                                                        // Create a child PageJump
                                                        writer.WriteStartElement("PageJump");
                                                        writer.WriteValue(notifyWithPageJumpID.ToString());
                                                        writer.WriteEndElement();
                                                        sendRequest = true;
                                                    }
                                                }

                                                // Closes DataType after the optional children.
                                                writer.WriteEndElement();//end xml notification item

                                                // Flushed before reading, so the whole document is
                                                // in the string.
                                                writer.Flush(); string strXML = strw.ToString(); writer.Close();
                                                #endregion

                                                // Send notification alarms & calculus messages only if in every client pots there is at least a standard notification
                                                if (sendRequest)
                                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", strXML, 0, "XML", out ex_uid, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(j).GUID);
                                            }
                                        }
                                        // update last notification properties
                                        listBIGLogics[index].LastNotificationWithPopup_Timestamp_True = Timestamp;
                                        // The timestamps are set once per logic after the client
                                        // loop, whether or not any client received the notice, so
                                        // the next alarm is masked from this moment.
                                        listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True = Timestamp;
                                        listBIGLogics[index].LastNotificationWithAudio_Timestamp_True = Timestamp;
                                        listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True = Timestamp;
                                        listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = DateTime.MinValue;
                                    }
                                    else
                                    {
                                        // update last notification properties
                                        listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = DateTime.MaxValue;
                                        listBIGLogics[index].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                        listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;

                                        SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind), notificationObjectKind, LogicID, EvaluatedValue);
                                    }
                                }
                                else
                                {
                                    // Send 'Empty' notification (only to refresh screen); only for notification Kind Alarms and Calculus because their TRUE and FALSE match in same 'Dictionary entry'
                                    // update last notification properties
                                    listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = Timestamp;
                                    listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = Timestamp;
                                    listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = Timestamp;
                                    listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = Timestamp;
                                    listBIGLogics[index].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[index].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                    listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                                    // AlarmFalse on the global path clears the True stamps to
                                    // MinValue, so the next alarm is not masked. Clients receive
                                    // only an empty refresh notice.
                                    SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind), notificationObjectKind, LogicID, EvaluatedValue);
                                }
                            }
                            else
                            {
                                // No client channel configured: clients only refresh.
                                SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind), notificationObjectKind, LogicID, EvaluatedValue);
                            }

                            #region Email
                            // Global mail on the alarm path, independent of the client channels.
                            if (notifyWithEMail)
                            {
                                // Decides below whether a mail goes out.
                                bool mustSendMail = false;
                                //  per vedere se ho già mandato risolto
                                if (EvaluatedValue == true)
                                {
                                    // A true alarm is mailed when the last true mail plus the
                                    // masking minutes is earlier than this event.
                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithMail_Timestamp_True;
                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                    mustSendMail = lastSend.CompareTo(Timestamp) < 0;
                                }
                                // per vedere se sono in caso di no-mail-reset e mi ha ritornato risolto ma non devo più risolvere
                                else if (listBIGLogics[index].LastNotificationWithMail_Timestamp_True > DateTime.MinValue)
                                {
                                    // A clearing mail is considered only if a true mail was sent
                                    // since the last clear. After a sent clear, True is MinValue
                                    // and False is MaxValue, so a second clear is skipped until
                                    // the next alarm mail.
                                    DateTime lastSend = listBIGLogics[index].LastNotificationWithMail_Timestamp_False;
                                    lastSend = lastSend.AddMinutes(notifyMaskingTime);
                                    mustSendMail = lastSend.CompareTo(Timestamp) < 0;
                                }
                                // Clearing mails also need notifyResetWithEMail; every other kind
                                // needs only the masking check.
                                if (mustSendMail &&
                                    ((notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse && notifyResetWithEMail == true) ||
                                    notificationObjectKind != BIG.Static.Enum.NotificationObjectKind.AlarmFalse))
                                {
                                    // Filled by SendMail on failure and logged.
                                    string errorMessage = "";
                                    string mailBody = bigQuery.GetMailMessageForAlarmNotification(notificationObjectKind, this.listBIGLogics[index].ID, this.listBIGLogics[index].IDTypeAlarm, this.listBIGLogics[index].IDEnvironment, SolutionNotes);
                                    if (!BIG.Static.Mail.SendMail(this.emailServer, this.emailServerPort, this.emailSMTPUser, this.emailSMTPPassword, this.emailSenderName, this.emailSenderMail, notifyReceiversMail, LogicDescription, mailBody, MailPriority.High, ref errorMessage, emailEnableSSL, emailEnableTSL))
                                    {
                                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: unable to send email notification for logic id " + LogicID + " '" + LogicDescription + "':" + errorMessage);
                                    }
                                    else
                                    {
                                        bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: email notification for logic id " + LogicID + " '" + LogicDescription + "' sended.");
                                        // update timestamp
                                        if (EvaluatedValue == true)
                                        {
                                            // The stamps change only after a successful send, so a
                                            // failed mail is tried again on the next evaluation.
                                            listBIGLogics[index].LastNotificationWithMail_Timestamp_True = Timestamp;
                                            listBIGLogics[index].LastNotificationWithMail_Timestamp_False = DateTime.MinValue;
                                        }
                                        else
                                        {
                                            listBIGLogics[index].LastNotificationWithMail_Timestamp_False = DateTime.MaxValue;
                                            listBIGLogics[index].LastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region Retrieve notification messages to send to client

                            // reset flag to sending Empty notification (only to refresh screen at every evaluation)

                            System.Collections.Generic.List<BIGNotificationDB> listNotificationMessages = null;

                            // 1. retrieve notification messages for every client being connected

                            // search all notifications corresponding to alarms or calculation
                            if (bigQuery.GetNotificationsByObjectKindAndID(notificationObjectKind, LogicID, ref listNotificationMessages, false))
                            {
                                // Starts true and becomes false once any record with a client
                                // channel is handled on the server. Until then, each record pass
                                // ends with an empty refresh notice.
                                bool hasSendEmptyNotification = true;
                                // Filled by NotifyToClient and shared across clients and records.
                                string strXML = "";
                                // Reused as the "enabled now" result of the time-slot check for
                                // every channel below, not only mail.
                                bool mandaNotificaMail = true;

                                #region For All notifications configured
                                // Each configured record is handled on all its channels in turn.
                                for (int i = 0; i < listNotificationMessages.Count; i++)
                                {
                                    //2. checks notification time slots being enabled

                                    // If notification is WithPopup / WithScreenJump / WithSound send it
                                    if (runningAsBIG)
                                    {
                                        // Client-side channels go only from the server role.
                                        if (listNotificationMessages[i].WithAudio ||
                                            listNotificationMessages[i].WithBalloon ||
                                            listNotificationMessages[i].WithPageJump ||
                                            listNotificationMessages[i].WithPopup)
                                        {
                                            // From here on, record passes send no empty refresh
                                            // notice.
                                            hasSendEmptyNotification = false;
                                            // The server's own client entry is skipped, as on the
                                            // global path.
                                            for (int j = 0; j < bigSrv3.WelbeRiaClientCount(); j++)
                                            {
                                                if (bigSrv3.WelbeRiaClients(j).GUID != bigSrv3.GUID())
                                                {
                                                    // Login time passed so NotifyToClient can apply the
                                                    // same login-time check.
                                                    DateTime loginDateTime = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(j).LoginTimestamp);

                                                    // Genero il messaggio di notificazione
                                                    if (bigQuery.NotifyToClient(listNotificationMessages[i], notificationObjectKind, LogicID, EvaluatedValue, Timestamp, bigSrv3.WelbeRiaClients(j).UserName, System.DateTime.Now, LogicDescription, SolutionNotes, -1, listBIGLogics[index].LastNotificationWithPopup_Timestamp_True, listBIGLogics[index].LastNotificationWithPopup_Timestamp_False, listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True, listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False, listBIGLogics[index].LastNotificationWithAudio_Timestamp_True, listBIGLogics[index].LastNotificationWithAudio_Timestamp_False, listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True, listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False, loginDateTime, ref strXML) ||
                                                        notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse || notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmTrue)
                                                    {
                                                        // SEND notification result for alarms
                                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", strXML, 0, "XML", out ex_uid, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(j).GUID);
                                                    }
                                                }
                                            }

                                            // update last notification properties
                                            if (EvaluatedValue)
                                            {
                                                // Stamps are updated once per record after the
                                                // client loop. True sets the True stamps and clears
                                                // the False ones to MinValue.
                                                listBIGLogics[index].LastNotificationWithPopup_Timestamp_True = Timestamp;
                                                listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True = Timestamp;
                                                listBIGLogics[index].LastNotificationWithAudio_Timestamp_True = Timestamp;
                                                listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True = Timestamp;
                                                listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                // update last notification properties
                                                if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                {
                                                    // A clearing alarm sets the False stamps to
                                                    // MaxValue; other false kinds store the event time.
                                                    // The True stamps are cleared in both cases.
                                                    listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = DateTime.MaxValue;
                                                    listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = DateTime.MaxValue;
                                                    listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = DateTime.MaxValue;
                                                    listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = DateTime.MaxValue;
                                                }
                                                else
                                                {
                                                    listBIGLogics[index].LastNotificationWithPopup_Timestamp_False = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithBalloon_Timestamp_False = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithAudio_Timestamp_False = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithPageJump_Timestamp_False = Timestamp;
                                                }

                                                listBIGLogics[index].LastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                                                listBIGLogics[index].LastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                                            }
                                        }
                                    }
                                    // if notification is PUSH send it (no check for multiple clients connected)
                                    if (listNotificationMessages[i].WithPush)
                                    {
                                        // Push is allowed in both roles. Only the server checks
                                        // the record's time-slot calendar; the client treats it as
                                        // always enabled.
                                        if (runningAsBIG)
                                        {
                                            // The current time is checked against the record's
                                            // push time slots.
                                            mandaNotificaMail = bigQuery.NotificationIsEnabledNowInTimeSlotsCalendar(listNotificationMessages[i].ID, BIG.Static.Enum.NotificationKind.WithPush_Push, DateTime.Now);
                                        }
                                        else
                                            mandaNotificaMail = true;
                                        if (mandaNotificaMail)
                                        {
                                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: logic id " + LogicID + " '" + listBIGLogics[index].LastNotificationWithPush_Timestamp_True + "-" + listBIGLogics[index].LastNotificationWithPush_Timestamp_False);
                                            // The last push stamps go to NotifyPushToClient, which
                                            // applies its own masking. The stamps change only when
                                            // it reports success.
                                            if (!bigQuery.NotifyPushToClient(listNotificationMessages[i], notificationObjectKind, LogicID, listBIGLogics[index].IDTypeAlarm, listBIGLogics[index].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes, listBIGLogics[index].LastNotificationWithPush_Timestamp_True, listBIGLogics[index].LastNotificationWithPush_Timestamp_False, pushAppID, pushOneSignalBasicAuthID, pushMachineID))
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: unable to send push notification for logic id " + LogicID + " '" + LogicDescription + "'");
                                            }
                                            else
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: push notification for logic id " + LogicID + " '" + LogicDescription + "' sended");

                                                // update timestamp
                                                if (EvaluatedValue == true)
                                                {
                                                    listBIGLogics[index].LastNotificationWithPush_Timestamp_True = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithPush_Timestamp_False = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    // update last notification properties
                                                    if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                    {
                                                        listBIGLogics[index].LastNotificationWithPush_Timestamp_False = DateTime.MaxValue;
                                                    }
                                                    else
                                                    {
                                                        listBIGLogics[index].LastNotificationWithPush_Timestamp_False = Timestamp;
                                                    }

                                                    listBIGLogics[index].LastNotificationWithPush_Timestamp_True = DateTime.MinValue;
                                                }
                                            }
                                        }
                                    }
                                    // if notification is MAIL send it (no check for multiple clients connected)
                                    if (listNotificationMessages[i].WithMail)
                                    {

                                        // Receivers are expanded for this send only and restored
                                        // after, so the stored record keeps its own list.
                                        string mailReceiversBackup = listNotificationMessages[i].MailReceivers;
                                        // Only the server expands receivers from users and groups
                                        // and checks time slots.
                                        if (runningAsBIG)
                                        {
                                            // Adds the mail media of the record's users and
                                            // groups, with duplicates and blanks removed.
                                            listNotificationMessages[i].MailReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(listNotificationMessages[i].ID, listNotificationMessages[i].MailReceivers, BIG.Static.Enum.NotificationKind.WithMail_EMail);
                                            mandaNotificaMail = bigQuery.NotificationIsEnabledNowInTimeSlotsCalendar(listNotificationMessages[i].ID, BIG.Static.Enum.NotificationKind.WithMail_EMail, DateTime.Now);
                                        }
                                        else
                                            mandaNotificaMail = true;
                                        if (mandaNotificaMail)
                                        {
                                            bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: logic id " + LogicID + " '" + listBIGLogics[index].LastNotificationWithMail_Timestamp_True + "-" + listBIGLogics[index].LastNotificationWithMail_Timestamp_False);
                                            if (!bigQuery.NotifyMailToClient(listNotificationMessages[i], notificationObjectKind, LogicID, listBIGLogics[index].IDTypeAlarm, listBIGLogics[index].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes, listBIGLogics[index].LastNotificationWithMail_Timestamp_True, listBIGLogics[index].LastNotificationWithMail_Timestamp_False, this.emailServer, this.emailServerPort, this.emailSMTPUser, this.emailSMTPPassword, this.emailSenderMail, this.emailSenderName, emailEnableSSL, emailEnableTSL))
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: unable to send email notification for logic id " + LogicID + " '" + LogicDescription + "' to mail receivers : " + listNotificationMessages[i].MailReceivers);
                                            }
                                            else
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: email notification for logic id " + LogicID + " '" + LogicDescription + "' sended to mail receivers : " + listNotificationMessages[i].MailReceivers);

                                                // update timestamp
                                                if (EvaluatedValue == true)
                                                {
                                                    listBIGLogics[index].LastNotificationWithMail_Timestamp_True = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithMail_Timestamp_False = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    // update last notification properties
                                                    if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                    {
                                                        listBIGLogics[index].LastNotificationWithMail_Timestamp_False = DateTime.MaxValue;
                                                    }
                                                    else
                                                    {
                                                        listBIGLogics[index].LastNotificationWithMail_Timestamp_False = Timestamp;
                                                    }

                                                    listBIGLogics[index].LastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                                                }
                                            }
                                        }
                                        // Restored whether the send succeeded or not.
                                        listNotificationMessages[i].MailReceivers = mailReceiversBackup;
                                    }
                                    // if notification is SMS/MakeCallGSM send it (no check for multiple clients connected)
                                    if (runningAsBIG && listNotificationMessages[i].WithSMS)
                                    {
                                        if (runningAsBIG)
                                        {
                                            listNotificationMessages[i].SMSReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(listNotificationMessages[i].ID, listNotificationMessages[i].SMSReceivers, BIG.Static.Enum.NotificationKind.WithSMS_Sms);
                                            mandaNotificaMail = bigQuery.NotificationIsEnabledNowInTimeSlotsCalendar(listNotificationMessages[i].ID, BIG.Static.Enum.NotificationKind.WithSMS_Sms, DateTime.Now);
                                        }
                                        else
                                            mandaNotificaMail = true;
                                        if (mandaNotificaMail)
                                        {
                                            // Outcome of the SMS or call attempt; on success the
                                            // SMS stamps are updated.
                                            bool ris = false;
                                            // GSMMakeCall chooses a phone call instead of an SMS
                                            // for this record.
                                            if (listNotificationMessages[i].GSMMakeCall == true)
                                            {
                                                ris = bigQuery.NotifyCallGSMToClient(listNotificationMessages[i], notificationObjectKind, LogicID, listBIGLogics[index].IDTypeAlarm, listBIGLogics[index].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes, listBIGLogics[index].LastNotificationWithSMS_Timestamp_True, listBIGLogics[index].LastNotificationWithSMS_Timestamp_False, ref bigSrv3);
                                            }
                                            else
                                            {
                                                ris = bigQuery.NotifySMSToClient(listNotificationMessages[i], notificationObjectKind, LogicID, listBIGLogics[index].IDTypeAlarm, listBIGLogics[index].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes, listBIGLogics[index].LastNotificationWithSMS_Timestamp_True, listBIGLogics[index].LastNotificationWithSMS_Timestamp_False, ref bigSrv3);
                                            }
                                            if (ris == false)
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: unable to send sms/make call notification for logic id " + LogicID + " '" + LogicDescription + "' to sms receivers : " + listNotificationMessages[i].SMSReceivers);
                                            }
                                            else
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: sms notification//make call for logic id " + LogicID + " '" + LogicDescription + "' sended to sms receivers : " + listNotificationMessages[i].SMSReceivers);

                                                // update timestamp
                                                if (EvaluatedValue == true)
                                                {
                                                    listBIGLogics[index].LastNotificationWithSMS_Timestamp_True = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithSMS_Timestamp_False = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    // update last notification properties
                                                    if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                    {
                                                        listBIGLogics[index].LastNotificationWithSMS_Timestamp_False = DateTime.MaxValue;
                                                    }
                                                    else
                                                    {
                                                        listBIGLogics[index].LastNotificationWithSMS_Timestamp_False = Timestamp;
                                                    }

                                                    listBIGLogics[index].LastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
                                                }
                                            }
                                        }
                                    }
                                    // if notification is Telegram send it (no check for multiple clients connected)
                                    if (runningAsBIG && listNotificationMessages[i].WithTelegram)
                                    {
                                        if (runningAsBIG)
                                        {
                                            listNotificationMessages[i].TelegramReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(listNotificationMessages[i].ID, listNotificationMessages[i].TelegramReceivers, BIG.Static.Enum.NotificationKind.WithTelegram);
                                            mandaNotificaMail = bigQuery.NotificationIsEnabledNowInTimeSlotsCalendar(listNotificationMessages[i].ID, BIG.Static.Enum.NotificationKind.WithTelegram, DateTime.Now);
                                        }
                                        else
                                            mandaNotificaMail = true;
                                        if (mandaNotificaMail)
                                        {
                                            // Telegram follows the same pattern: expand receivers,
                                            // check time slots, send, update stamps on success.
                                            if (!bigQuery.NotifyTelegramToClient(listNotificationMessages[i], notificationObjectKind, LogicID, listBIGLogics[index].IDTypeAlarm, listBIGLogics[index].IDEnvironment, EvaluatedValue, Timestamp, LogicDescription, SolutionNotes, listBIGLogics[index].LastNotificationWithTelegram_Timestamp_True, listBIGLogics[index].LastNotificationWithTelegram_Timestamp_False, ref bigSrv3))
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: unable to send sms/make call notification for logic id " + LogicID + " '" + LogicDescription + "' to sms receivers : " + listNotificationMessages[i].TelegramReceivers);
                                            }
                                            else
                                            {
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: sms notification//make call for logic id " + LogicID + " '" + LogicDescription + "' sended to sms receivers : " + listNotificationMessages[i].TelegramReceivers);

                                                // update timestamp
                                                if (EvaluatedValue == true)
                                                {
                                                    listBIGLogics[index].LastNotificationWithTelegram_Timestamp_True = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithTelegram_Timestamp_False = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    // update last notification properties
                                                    if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                    {
                                                        listBIGLogics[index].LastNotificationWithTelegram_Timestamp_False = DateTime.MaxValue;
                                                    }
                                                    else
                                                    {
                                                        listBIGLogics[index].LastNotificationWithTelegram_Timestamp_False = Timestamp;
                                                    }

                                                    listBIGLogics[index].LastNotificationWithTelegram_Timestamp_True = DateTime.MinValue;
                                                }
                                            }
                                        }
                                    }
                                    // if notification is Reports send it (no check for multiple clients connected)
                                    if (runningAsBIG && listNotificationMessages[i].WithReport)
                                    {
                                        //genero il report sul thread
                                        string title = "";
                                        // Title and notes stay empty unless custom text is enabled
                                        // and set. SendReport then falls back to the report's name
                                        // and description.
                                        string notes = "";
                                        // Custom title and text are used only when UseDefaultText
                                        // is false.
                                        if (listNotificationMessages[i].UseDefaultText == false)
                                        {
                                            if (listNotificationMessages[i].ReportCustomTitle.Length > 0)
                                            {
                                                title = listNotificationMessages[i].ReportCustomTitle;
                                            }
                                            if (listNotificationMessages[i].ReportCustomText.Length > 0)
                                            {
                                                notes = listNotificationMessages[i].ReportCustomText;
                                            }
                                        }

                                        // Copied to a local so the thread uses this record and not
                                        // a later loop value.
                                        BIGNotificationDB currentNotification = listNotificationMessages[i];
                                        // The report is built on its own thread, so slow data
                                        // queries do not delay the remaining channels. No
                                        // time-slot check applies to reports.
                                        Thread thrdLogicEval = new Thread(delegate ()
                                        {
                                            GenerateReport(title, notes, currentNotification.ReportReceivers, currentNotification.ReportID);
                                        });
                                        thrdLogicEval.Start();

                                        // update timestamp
                                        if (EvaluatedValue == true)
                                        {
                                            // Stamps are set as soon as the thread starts, without
                                            // waiting for the report to finish.
                                            listBIGLogics[index].LastNotificationWithReport_Timestamp_True = Timestamp;
                                            listBIGLogics[index].LastNotificationWithReport_Timestamp_False = DateTime.MinValue;
                                        }
                                        else
                                        {
                                            // update last notification properties
                                            if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                            {
                                                listBIGLogics[index].LastNotificationWithReport_Timestamp_False = DateTime.MaxValue;
                                            }
                                            else
                                            {
                                                listBIGLogics[index].LastNotificationWithReport_Timestamp_False = Timestamp;
                                            }

                                            listBIGLogics[index].LastNotificationWithReport_Timestamp_True = DateTime.MinValue;
                                        }
                                    }
                                    // if notification is SIP send it (no check for multiple clients connected)                                    
                                    if (runningAsBIG && listNotificationMessages[i].WithSIP)
                                    {
                                        // SIP checks the record's time slots on the server.
                                        if (runningAsBIG)
                                            mandaNotificaMail = bigQuery.NotificationIsEnabledNowInTimeSlotsCalendar(listNotificationMessages[i].ID, BIG.Static.Enum.NotificationKind.WithSIP, DateTime.Now);
                                        else
                                            mandaNotificaMail = true;
                                        if (mandaNotificaMail)
                                        {
                                            // se è il dualistato lo manda solo se cambia stato (flip di 1)
                                            // se è meotstabile lo manda con mascheratura
                                            DateTime lastSend;
                                            // Masking compares with the stamp for the same value,
                                            // so true and false masking run separately.
                                            if (EvaluatedValue == true)
                                                lastSend = listBIGLogics[index].LastNotificationWithSIP_Timestamp_True;
                                            else
                                                lastSend = listBIGLogics[index].LastNotificationWithSIP_Timestamp_False;
                                            // Masking here is in seconds per record: with 30, a
                                            // true after 10:00:00 is accepted from 10:00:30 on.
                                            lastSend = lastSend.AddSeconds(listNotificationMessages[i].SIPMaskingTimeSeconds);
                                            // Sent only when the masked time lies before the
                                            // event.
                                            if (lastSend.CompareTo(Timestamp) < 0)
                                            {
                                                // Default −1 for both numbers; a missing sender
                                                // makes the write use 0 for the address part.
                                                int senderMelvetoAddress = -1;
                                                int senderSIPMediaNumber = -1;

                                                // leggo i dettagli del receiver se non è teams
                                                if (System.Convert.ToInt32(listNotificationMessages[i].SIPReceivers) > 0)
                                                {
                                                    // SIPReceivers holds a media ID, and its Property_1
                                                    // is read as a number.
                                                    BIGMediaDB receiverMedia = null;
                                                    if (bigQuery.GetMediaByID(System.Convert.ToInt32(listNotificationMessages[i].SIPReceivers), ref receiverMedia))
                                                    {
                                                        senderSIPMediaNumber = System.Convert.ToInt32(receiverMedia.Property_1);
                                                    }
                                                    receiverMedia = null;
                                                }
                                                // leggo i dettagli del sender se non è teams (non ha senso che il gateway abbia un numero interno)
                                                if (listNotificationMessages[i].SIPSenderID > 0)
                                                {
                                                    // The sender media's Property_1 gives the number
                                                    // used to build the gateway address.
                                                    BIGMediaDB senderMedia = null;
                                                    if (bigQuery.GetMediaByID(listNotificationMessages[i].SIPSenderID, ref senderMedia))
                                                    {
                                                        senderMelvetoAddress = System.Convert.ToInt32(senderMedia.Property_1);
                                                    }
                                                    senderMedia = null;
                                                }

                                                // The receiver number is written to a gateway
                                                // address built from the sender number and "1".
                                                if (senderMelvetoAddress > -1)
                                                {
                                                    // Written with low priority to the record's gateway
                                                    // instance.
                                                    bigSrv3.Write(listNotificationMessages[i].SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(senderMelvetoAddress, System.Convert.ToString(1)), senderSIPMediaNumber, 0, out ex_uid, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                                }
                                                else
                                                {
                                                    // Without a sender number, the address is built from
                                                    // 0.
                                                    bigSrv3.Write(listNotificationMessages[i].SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(0, System.Convert.ToString(1)), senderSIPMediaNumber, 0, out ex_uid, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                                }
                                                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, "BigLogic_OnNotificationRequest: SIP notification for logic id " + LogicID + " '" + LogicDescription + "' sended to SIP receivers : " + listNotificationMessages[i].SIPReceivers);

                                                // update timestamp
                                                if (EvaluatedValue == true)
                                                {
                                                    listBIGLogics[index].LastNotificationWithSIP_Timestamp_True = Timestamp;
                                                    listBIGLogics[index].LastNotificationWithSIP_Timestamp_False = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    // update last notification properties
                                                    if (notificationObjectKind == BIG.Static.Enum.NotificationObjectKind.AlarmFalse)
                                                    {
                                                        listBIGLogics[index].LastNotificationWithSIP_Timestamp_False = DateTime.MaxValue;
                                                    }
                                                    else
                                                    {
                                                        listBIGLogics[index].LastNotificationWithSIP_Timestamp_False = Timestamp;
                                                    }

                                                    listBIGLogics[index].LastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
                                                }
                                            }
                                        }
                                    }
                                    //end on evaluation of push message
                                    if (runningAsBIG && hasSendEmptyNotification)
                                    {
                                        // Sent once per record pass while no record with a client
                                        // channel has been handled.
                                        SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind), notificationObjectKind, LogicID, EvaluatedValue);
                                    }
                                }
                                #endregion
                            }
                            // No notifications, send empty message (refresh screen only)
                            else
                            {
                                // No configured records: clients only refresh.
                                SendEmptyNotificationToAllClient(BIG.Static.BIG.GetNotificationObjectKindGroup(notificationObjectKind), notificationObjectKind, LogicID, EvaluatedValue);
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends dispatch for this event and is logged; stamps already set
                // stay as they are.
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "BigLogic_OnNotificationRequest", ex.Message);
            }
        }

        /// <summary>
        /// Broadcasts a notice with only group, kind, logic ID and value, and no channel children.
        /// It has no target client, so every client refreshes its view.
        /// </summary>
        private void SendEmptyNotificationToAllClient(BIG.Static.Enum.NotificationObjectKindGroup ObjectGroup, BIG.Static.Enum.NotificationObjectKind ObjectKind, int LogicID, bool EvaluatedValue)
        {
            // Se non esista ancora messaggio di notifica ne crea uno che contenga minimo le info relative alla schermata di popup
            // e lo spedisce in giro a tutti! Per forza il reservedaddress

            // Send empty notification to update screens
            #region Make notification item XML
            System.IO.TextWriter strw = new BIG.Static.BIG.Utf8StringWriter();
            // Same root and header elements as the full notification XML.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(strw) { Formatting = System.Xml.Formatting.None };
            writer.WriteStartElement("DataType");
            writer.WriteAttributeString("Kind", "Notification");

            writer.WriteStartElement("ObjectGroup"); writer.WriteValue(((int)ObjectGroup).ToString()); writer.WriteEndElement();
            writer.WriteStartElement("ObjectKind"); writer.WriteValue(((int)ObjectKind).ToString()); writer.WriteEndElement();
            writer.WriteStartElement("ObjectID"); writer.WriteValue(LogicID.ToString()); writer.WriteEndElement();
            writer.WriteStartElement("EvaluatedValue"); writer.WriteValue(EvaluatedValue.ToString()); writer.WriteEndElement();
            //no data reuqest in this case
            writer.WriteEndElement();//end xml notification item

            writer.Flush(); string strXML = strw.ToString(); writer.Close();
            #endregion

            //SEND refresh address notification request
            long ex_uid;
            // Without a client GUID, the refresh reaches all clients.
            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", strXML, 0, "XML", out ex_uid);
        }

        #region Evaluation timer

        /// <summary>
        /// Runs each second but starts work only when the clock minute differs from the last one
        /// handled. Then each main logic's OnTimerEvaluateLogicElapsed gets its own new thread, so
        /// 200 logics mean 200 threads once a minute. Reset logics are not included.
        /// </summary>
        private void TimerEvaluateLogic_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timerEvaluateLogic != null)
            {
                // Disabled during the handler so ticks never overlap.
                timerEvaluateLogic.Enabled = false;
                try
                {

                    // The field starts at 255, which is never a valid minute, so the first tick
                    // after start always runs.
                    if (lastMinuteEvaluateLogicRun != DateTime.Now.Minute && listBIGLogics != null && listBIGLogics.Count > 0)
                    {
                        for (int i = 0; i < listBIGLogics.Count; i++)
                        {
                            // Each logic's minute evaluation runs on its own thread, and they run
                            // in parallel.
                            Thread thrdLogicEval = new Thread(listBIGLogics[i].OnTimerEvaluateLogicElapsed);
                            thrdLogicEval.Start();
                        }
                        // Recorded after starting the threads, so the same minute is not handled
                        // twice.
                        lastMinuteEvaluateLogicRun = DateTime.Now.Minute;
                    }
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "TimerEvaluateLogic_Elapsed", exc.Message);
                }
                finally
                {
                    // Re-enabled in finally, so the ticks go on after an error.
                    timerEvaluateLogic.Enabled = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Merges the stored receivers with the user and group media for this notification and
        /// kind, removes duplicates and blank entries, and joins them with ';'. Errors are logged
        /// and the value built so far is returned.
        /// </summary>
        private string GetUsersMediaFromUsersUsersgroupForNotifications(Int32 NotificationID, string PreviousMediaValues, BIG.Static.Enum.NotificationKind NotificationKind)
        {
            string ris = "";
            try
            {
                // mette insieme i risultati e poi elimina duplicati
                BIG.Static.Enum.MediaKind mediaKind = BIG.Static.Enum.MediaKind.NoMedia;
                // Mail, SIP, SMS and Telegram map to their media kinds; any other kind asks for
                // NoMedia.
                switch (NotificationKind)
                {
                    case BIG.Static.Enum.NotificationKind.WithMail_EMail: mediaKind = BIG.Static.Enum.MediaKind.MailAddress; break;
                    case BIG.Static.Enum.NotificationKind.WithSIP: mediaKind = BIG.Static.Enum.MediaKind.SIPNumber; break;
                    case BIG.Static.Enum.NotificationKind.WithSMS_Sms: mediaKind = BIG.Static.Enum.MediaKind.SMSCellNumber; break;
                    case BIG.Static.Enum.NotificationKind.WithTelegram: mediaKind = BIG.Static.Enum.MediaKind.TelegramNumber; break;
                }
                // The two strings are joined with no separator in between, so the stored value
                // needs a trailing ';' to stay separate from the first added entry.
                ris = PreviousMediaValues + bigQuery.GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, mediaKind);
                //elimina i duplicati
                string[] arrMediaNotifyMailReceivers = (ris.Split(new char[] { ';' })).Distinct().ToArray();
                ris = "";
                // "r1;r2;" plus "r2;r3" splits into r1, r2, r2, r3. Distinct keeps r1, r2, r3 and
                // the result is "r1;r2;r3". Blank entries are dropped, and the comparison is
                // case-sensitive.
                for (int i = 0; i < arrMediaNotifyMailReceivers.Length; i++)
                {
                    // Whitespace-only entries are skipped; kept entries are not trimmed.
                    if (arrMediaNotifyMailReceivers[i].Trim().Length > 0)
                    {
                        if (ris.Length > 0)
                            ris += ";";
                        ris += arrMediaNotifyMailReceivers[i];
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)BIG.Static.Enum.LogLevel.TraceData, GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", exc.Message);
            }
            return ris;
        }

    }
}

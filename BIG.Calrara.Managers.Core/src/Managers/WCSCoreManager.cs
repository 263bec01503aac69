/*
 * Runs the core service for a set of bus gateways. Start builds one GatewayUtility per connected
 * gateway, starts a worker thread for incoming SMS and Telegram requests and starts the timers;
 * Stop tears these down. Server events are routed to the utility with the same InstanceGUID.
 * Updates on a few fixed addresses become requests that the worker forwards to reserved addresses
 * and keeps as pending until a scenario-status or reserved-address callback sends the reply. Two
 * timers handle housekeeping: one purges old logs, backups and history rows, the other exports the
 * previous days' history to disk, FTP or email.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using PhoneNumbers;
using BIGServer3;
using System.Linq;
using BIG.Calrara.Managers.CoreManager.Models;

namespace BIG.Calrara.Managers {
    public partial class WCSCoreManager {

        /// <summary>
        /// Selects which suffix GetStringOnNumber returns; the language of the text is then chosen
        /// from the country code of the recipient's phone number.
        /// </summary>
        public enum Messages {
            ScenarioStarted,
            ScenarioEnded,
            ScenarioNotFound
        }

        /// <summary>
        /// Selects the timers that TimerStart and TimerStop act on. AllTimers covers the
        /// delete-old-logs timer, every GatewayUtility and the daily-history timer.
        /// TimerRestoreFromDB, TimerWeeklyPlanning and TimerDataProcess have no case in those
        /// switches, so passing them does nothing.
        /// </summary>
        private enum TimerName {
            TimerDeleteOldLogs = 1,
            TimerMasterDateTime = 2,
            TimerRestoreFromDB = 3,
            TimerWeeklyPlanning = 4,
            TimerDailyHistoryEMail = 6,
            TimerDataProcess = 7,
            AllTimers = 8
        }

        /// <summary>
        /// Records which notification a pending scenario request has already received, so
        /// UpdateScenarioRunningExecution sends the started and ended messages at most once each;
        /// every request begins as Unknown.
        /// </summary>
        private enum ScenarioStatus {
            Unknown = 1,
            Started = 2,
            Ended = 3
        }

        private Logger bigLogger = null;
        private BIGServer bigSrv3;
        private System.Timers.Timer timerDeleteOldLogs;
        private System.Timers.Timer timerDailyHistory;
        /// <summary>
        /// 255 can never equal a day of the month (1 to 31), so the first daily-history tick after
        /// construction always passes the day-change check in TimerDailyHistory_Elapsed.
        /// </summary>
        private int lastDayDailyHistoryRun = 255;
        /// <summary>
        /// One utility per connected gateway, matched by InstanceGUID. Start and Stop replace or
        /// drop the whole list while event handlers on other threads read it, so the field is
        /// volatile and readers see the latest reference.
        /// </summary>
        private volatile List<GatewayUtility> gatewayUtilities;
        private List<string> arrayWeeklyPlanningCommands;
        private List<string> arrayRestoreAddressFromDB;
        /// <summary>
        /// Alarm addresses checked by OnEventAddressUpdated. The list is loaded from the database
        /// the first time RunningAsBIG is set to false; otherwise it stays null and the lookup is
        /// skipped.
        /// </summary>
        private List<BIGReaderHolderDateTimeAlarmAddress> listReaderHolderDateTimeAlarmAddress;
        /// <summary>
        /// First-in, first-out queue of requests built from incoming address updates. Producers and
        /// the worker thread both lock on this list object, and the worker removes one item per
        /// pass.
        /// </summary>
        private List<IncomingMessageRequestOperation> listIncomingMessageToHandle;
        /// <summary>
        /// Requests already sent to the server that still wait for an outcome, either a scenario
        /// status or an alarm take-over. UpdateScenarioRunningExecution and
        /// SendTelegramNotificationOnSolveLaterAlarm remove entries from it while holding a lock on
        /// this list.
        /// </summary>
        private List<IncomingMessageRequestOperation> pendingOperationsOnIncomingMessage;
        private PhoneNumberUtil phoneUtil = PhoneNumberUtil.GetInstance();
        /// <summary>
        /// Retry settings copied into each new GatewayUtility. The constructor overwrites them from
        /// SETTINGS, passing these initial values as the defaults. The access-control group and the
        /// "other" group are configured separately.
        /// </summary>
        private int maxSendAccessControlFailedOperationAttempts = 3;
        private int waitAfterSendAccessControlFailedOperation = 1;
        private int waitCheckAccessControlFailedOperaration = 120;
        private int waitAccessControlFailedOperationResponse = 5;
        private int maxSendOtherFailedOperationAttempts = 3;
        private int waitAfterSendOtherFailedOperation = 50;
        private int waitCheckOtherFailedOperaration = 120;
        private int waitOtherFailedOperationResponse = 5;
        private bool runningAsBIG = true;
        /// <summary>
        /// Mail settings read by LoadEMailParameters and used only when the daily history is
        /// emailed. They are volatile because the export runs on a timer thread while a reload may
        /// replace them.
        /// </summary>
        private volatile string emailServer = "";
        private volatile int emailServerPort;
        private volatile string emailSMTPUser = "";
        private volatile string emailSMTPPassword = "";
        private volatile string emailSenderMail = "";
        private volatile string emailSenderName = "";
        private volatile bool emailEnableSSL;
        /// <summary>
        /// Master switch for the daily export. LoadExportDailyHistoryParameters forces it to false
        /// when no category or no destination is enabled, and the daily timer is re-enabled after a
        /// tick only while it stays true.
        /// </summary>
        private volatile bool dailyHistory;
        private volatile ExportFormat dailyHistory_ExportFormat;
        private volatile bool dailyHistory_Login;
        private volatile bool dailyHistory_Value;
        private volatile bool dailyHistory_Reservation;
        private volatile bool dailyHistory_Command;
        private volatile bool dailyHistory_Alarm;
        private volatile bool dailyHistory_Access;
        private volatile bool dailyHistory_Presence;
        private volatile bool dailyHistory_BlackBox;
        private volatile bool dailyHistory_EMail;
        private volatile string dailyHistory_EMail_Receivers = "";
        private volatile bool dailyHistory_FTP;
        private volatile string dailyHistory_FTP_Host = "";
        private volatile int dailyHistory_FTP_Port = 21;
        private volatile string dailyHistory_FTP_Username = "";
        private volatile string dailyHistory_FTP_Password = "";
        private volatile bool dailyHistory_SaveOnDisk;
        private volatile int dailyHistory_SaveOnDisk_RemoveFileDaysOlder;
        private volatile string dailyHistory_SaveOnDisk_Path = "";
        /// <summary>
        /// Set for the whole of ExportDailyHistory. A timer tick that arrives while it is true
        /// returns at once instead of starting a second export.
        /// </summary>
        private volatile bool dailyHistory_ExportInProgress = false;

        /// <summary>
        /// Optional handlers. When present they receive address updates from OnEventAddressUpdated,
        /// and Stop detaches their command events and destroys them.
        /// </summary>
        private BIGWeeklyPlanningHandler _BIGWeeklyPlanningHandler = null;
        private BIGLoadControlHandler _BIGLoadControlHandler = null;

        /// <summary>
        /// IDs of data processes whose initial elaboration has not ended yet.
        /// DataProcess_DataProcessInitialElaborationEnded removes them one by one and sets the list
        /// to null once it is empty.
        /// </summary>
        private volatile List<int> dataProcessIDs = new List<int>();

        private bool calculatingOldSumFolders = false;

        /// <summary>
        /// Worker thread that drains listIncomingMessageToHandle. Its loop runs only while this
        /// field is non-null, so Stop setting it to null ends the loop.
        /// </summary>
        private volatile Thread executeIncomingMessageOperation = null;

        /// <summary>
        /// The setter pushes the mode to every existing GatewayUtility; utilities created later
        /// receive it through their constructor. Switching to false also loads the checked alarm
        /// addresses, but only when they have not been loaded yet, so toggling the mode repeatedly
        /// loads them once.
        /// </summary>
        public bool RunningAsBIG {
            get {
                return runningAsBIG;
            }
            set {
                runningAsBIG = value;
                if (gatewayUtilities != null) {
                    for (int i = 0; i < gatewayUtilities.Count; i++) {
                        gatewayUtilities[i].RunningAsBIG = runningAsBIG;
                    }
                }
                if (!runningAsBIG && listReaderHolderDateTimeAlarmAddress == null) {
                    bigQuery.GetMelvetoWCSReaderHolderDateTimeAlarmAddress(ref listReaderHolderDateTimeAlarmAddress);
                }
            }
        }

        /// <summary>
        /// Returns false only when an exception escapes the setup, after logging its message. Order
        /// matters: the gateway list must exist before TimerStart(AllTimers), which starts every
        /// utility in it. The worker thread is started before the timers, so queued requests are
        /// processed from the beginning.
        /// </summary>
        public bool Start() {
            bool ret = true;
            try {
                bigLogger.Log(99, "DalsaLix - Service Starting...");
                bigLogger.Log(99, "DalsaLix - Starting all timers...");
                // Deletes the rows with these three names from SETTINGS on every start, so values
                // stored under them do not survive a restart.
                BIG.Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_MakePeriodicalRead");
                BIG.Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogAllTelegrams");
                BIG.Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AddressServiceRead_Interval");
                if (gatewayUtilities != null) {
                    gatewayUtilities.Clear();
                }
                // A new empty list is built on each start, so utilities from a previous run are
                // not reused.
                gatewayUtilities = null;
                gatewayUtilities = new List<GatewayUtility>();
                int idx = -1;
                for (int i = 0; i < bigSrv3.GatewayCount; i++) {
                    // The all-ones GUID is kept out of gateway handling throughout this class and
                    // is the target of the reserved-address refreshes. A gateway whose device is
                    // not connected gets no utility here; OnEventGatewayConnectionEnabled adds it
                    // when the connection is reported.
                    if (bigSrv3.Gateway(i).GUID != "11111111-1111-1111-1111-111111111111" && bigSrv3.Gateway(i).DeviceConnected) {
                        if (gatewayUtilities == null) {
                            gatewayUtilities = new List<GatewayUtility>();
                        }
                        // Because the list was just emptied, a match here only happens when the
                        // server lists the same GUID more than once. That entry has its timer
                        // refreshed and its retry sends resumed unless they are already running.
                        idx = gatewayUtilities.FindIndex(gat => gat.InstanceGUID == bigSrv3.Gateway(i).GUID);
                        if (idx > -1) {
                            gatewayUtilities[idx].RefreshTimer();
                            if (!gatewayUtilities[idx].ExecutingSendAccessControl)
                                gatewayUtilities[idx].SendAccessControlFailedOperationOnBus();

                            if (!gatewayUtilities[idx].ExecutingSendOther)
                                gatewayUtilities[idx].SendOtherFailedOperationOnBus();
                        }
                        else {
                            // A new utility receives the mode and all eight retry settings before
                            // its timer is refreshed and the access-control retries start.
                            gatewayUtilities.Add(new GatewayUtility(runningAsBIG, bigSrv3.Gateway(i).GUID, ref bigLogger, ref bigQuery, ref bigSrv3));
                            gatewayUtilities[gatewayUtilities.Count - 1].MaxSendAccessControlFailedOperationAttempts = maxSendAccessControlFailedOperationAttempts;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendAccessControlFailedOperation = waitAfterSendAccessControlFailedOperation;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckAccessControlFailedOperation = waitCheckAccessControlFailedOperaration;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAccessControlFailedOperationResponse = waitAccessControlFailedOperationResponse;

                            gatewayUtilities[gatewayUtilities.Count - 1].MaxSendOtherFailedOperationAttempts = maxSendOtherFailedOperationAttempts;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendOtherFailedOperation = waitAfterSendOtherFailedOperation;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckOtherFailedOperation = waitCheckOtherFailedOperaration;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitOtherFailedOperationResponse = waitOtherFailedOperationResponse;

                            gatewayUtilities[gatewayUtilities.Count - 1].RefreshTimer();
                            gatewayUtilities[gatewayUtilities.Count - 1].SendAccessControlFailedOperationOnBus();
                        }
                    }
                }
                GenerateOldSumEnergyPeriodGroups();
                StartIncomingMessageRequestOperation();
                TimerStart(TimerName.AllTimers);
                bigLogger.Log(99, "DalsaLix - Service Started.");
            }
            catch (Exception ex) {
                ret = false;
                bigLogger.Log(99, GetType().Name, "DalsaLix.Start", ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Detached from _BIGWeeklyPlanningHandler's command event in Stop. It writes Value to the
        /// address at low priority and discards the MessageID. Failures are logged and never
        /// rethrown, so one bad command does not disturb the handler that raised it.
        /// </summary>
        private void OnExecuteComandRequest(string InstanceGUID, string Address, string Value) {
            try {
                long MessageID;
                bigSrv3.Write(InstanceGUID, Address, Value, 0, out MessageID, "", "", "", false, Priority.prLow, WriteCase.wcWrite);
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DalsaLix.OnExecuteComandRequest", ex.Message);
            }
        }

        /// <summary>
        /// Same shape as OnExecuteComandRequest but sends a Refresh instead of a Write. It is
        /// detached from _BIGLoadControlHandler's command event in Stop.
        /// </summary>
        private void OnRefreshAddressRequest(string InstanceGUID, string Address, string Value) {
            try {
                long MessageID;
                bigSrv3.Refresh(InstanceGUID, Address, Value, 0, "", out MessageID, Priority.prLow, "");
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DalsaLix.OnExecuteComandRequest", ex.Message);
            }
        }

        /// <summary>
        /// Returns false if any step throws; the catch logs the error, and the steps after the
        /// failing one do not run. Afterwards dataProcessIDs and gatewayUtilities are null, so
        /// later event handlers find no gateways until Start builds a new list.
        /// </summary>
        public bool Stop() {
            bool ret = true;
            try {
                bigLogger.Log(99, "DalsaLix - Service Stopping...");
                bigLogger.Log(99, "DalsaLix - Stopping all timers");
                TimerStop(TimerName.AllTimers);
                if (dataProcessIDs != null) {
                    dataProcessIDs.Clear();
                }
                dataProcessIDs = null;
                // Any exception from Abort is swallowed. The finally block sets the field to null,
                // which also ends the worker loop's condition and lets
                // StartIncomingMessageRequestOperation create a fresh thread on the next Start.
                try {
                    if (executeIncomingMessageOperation!=null)
                   executeIncomingMessageOperation.Abort();

                }
                catch {
                } finally {
                    executeIncomingMessageOperation = null;
                }
                // Detaching the handlers before Destroy stops their command events from reaching
                // this instance during teardown.
                if (_BIGWeeklyPlanningHandler != null) {
                    _BIGWeeklyPlanningHandler.OnExecuteCoomandRequest -= OnExecuteComandRequest;
                    _BIGWeeklyPlanningHandler.Destroy();
                }

                if(_BIGLoadControlHandler != null) {
                    _BIGLoadControlHandler.OnExecuteCommandRequest -= OnRefreshAddressRequest;
                    _BIGLoadControlHandler.Destroy();
                }

                if (gatewayUtilities != null) {
                    gatewayUtilities.Clear();
                }
                gatewayUtilities = null;
                bigLogger.Log(99, "DalsaLix - Service Stopped.");
            }
            catch (Exception ex) {
                ret = false;
                bigLogger.Log(99, GetType().Name, "DalsaLix.Stop", ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Replaces both lists with new empty ones, so anything queued or pending from a previous
        /// run is dropped. A thread is created only when the field is null, and started only when
        /// it is not already running.
        /// </summary>
        public void StartIncomingMessageRequestOperation() {
            pendingOperationsOnIncomingMessage = new List<IncomingMessageRequestOperation>();
            listIncomingMessageToHandle = new List<IncomingMessageRequestOperation>();
            if (executeIncomingMessageOperation == null)
                executeIncomingMessageOperation = new Thread(ExecuteIncomingMessageOperationRequest);
            if (executeIncomingMessageOperation.ThreadState != ThreadState.Running)
                executeIncomingMessageOperation.Start();
        }

        /// <summary>
        /// Runs on the worker thread. Each pass takes at most one operation from the head of the
        /// queue and then sleeps 1000 ms in the finally block, so five queued requests take about
        /// five seconds to drain. An exception inside a pass is logged and the loop continues; only
        /// an exception outside the loop ends the thread.
        /// </summary>
        private void ExecuteIncomingMessageOperationRequest() {
            try {
                if (listIncomingMessageToHandle == null) {
                    listIncomingMessageToHandle = new List<IncomingMessageRequestOperation>();
                }
                // The loop ends when Stop sets the field to null; IsAlive is true for the running
                // thread itself.
                while (executeIncomingMessageOperation != null && executeIncomingMessageOperation.IsAlive) {
                    try {
                        // The unlocked Count check avoids taking the lock when the queue is empty.
                        // The count is checked again inside the lock because the list can change
                        // between the two checks.
                        if (listIncomingMessageToHandle != null && listIncomingMessageToHandle.Count > 0) {
                            IncomingMessageRequestOperation operation = null;
                            lock (listIncomingMessageToHandle) {
                                if (listIncomingMessageToHandle.Count > 0) {
                                    operation = listIncomingMessageToHandle[0];
                                    listIncomingMessageToHandle.RemoveAt(0);
                                }
                                else {
                                    operation = null;
                                }
                            }
                            if (operation != null) {
                                long MessageID;
                                // Only GSM and Telegram requests are handled; a request of any
                                // other media kind is dequeued and dropped.
                                switch (operation.mediakind) {
                                    case MediaKind.GSM:
                                        // The SMS request is added to pending before the scenario
                                        // is triggered, so a status update that arrives soon after
                                        // the refresh already finds it. otherInformations carries
                                        // the scenario ID.
                                        if (operation.operationRequired == IncomingMessageRequestOperationKind.SCENARIO_FROM_SMS) {
                                            lock (pendingOperationsOnIncomingMessage) {
                                                pendingOperationsOnIncomingMessage.Add(operation);
                                            }
                                            // Triggers the scenario by refreshing
                                            // RESERVED_SCENARIO_EXECUTE on the all-ones GUID with
                                            // the scenario ID as a STRING value at low priority.
                                            // The started and ended replies come later through
                                            // UpdateScenarioRunningExecution.
                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", operation.otherInformations, 0, "STRING", out MessageID, Priority.prLow, "srvBIGOmnia");
                                        }
                                        break;
                                    case MediaKind.Telegram:
                                        string TelegramReply = "";
                                        switch (operation.operationRequired) {
                                            // This kind has no action; the request is consumed and
                                            // nothing is sent.
                                            case IncomingMessageRequestOperationKind.SCENARIO_FROM_TELEGRAM:
                                                break;
                                            // Builds the take-over message. Example: info "42" and
                                            // sender "777" with a matching user "op1" give
                                            // "-1|42|op1|Telegram: ChatID:777|Telegram". With no
                                            // matching media record the result is
                                            // "-1|42|Telegram:ChatID 777||Telegram", with an empty
                                            // user field. If the media record exists but its user
                                            // does not, nothing is appended to "-1|42".
                                            case IncomingMessageRequestOperationKind.SOLVE_LATER_FROM_TELEGRAM:
                                                lock (pendingOperationsOnIncomingMessage) {
                                                    pendingOperationsOnIncomingMessage.Add(operation);
                                                }
                                                TelegramReply = "-1|" + operation.otherInformations;
                                                List<BIGUsersMediaDB> lstUMDB = null;
                                                // Media records whose PROPERTY_1 equals the chat ID
                                                // identify the sender; the user of the first
                                                // returned record supplies the name.
                                                if (bigQuery.GetUsersMediaByWhereClause(" ID_MEDIA IN (SELECT ID FROM MEDIA WHERE PROPERTY_1='" + EscapeSqlValue(operation.messageSender) + "')", ref lstUMDB)) {

                                                    BIGUserDB objUser = null;
                                                    if (bigQuery.GetUserByID(lstUMDB[0].IDUser, ref objUser)) {
                                                        TelegramReply += ("|" + objUser.Username + "|Telegram: ChatID:" + operation.messageSender + "|Telegram");
                                                    }
                                                }
                                                else {
                                                    TelegramReply += ("|" + "Telegram:ChatID " + operation.messageSender + "||Telegram");
                                                }

                                                // The message goes to RESERVED_ALARM_WORKINGOVER. A
                                                // later RESERVED_ALARM_SOLVELATER update carrying
                                                // the same logic ID is what OnReservedAddressUpdate
                                                // uses to complete this pending request.
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_WORKINGOVER", TelegramReply, 0, "STRING", out MessageID, Priority.prLow, "srvBIGOmnia");
                                                break;
                                            // Unlike SCENARIO_FROM_TELEGRAM, this kind is kept in
                                            // pending, so UpdateScenarioRunningExecution can tell
                                            // the sender when the scenario starts and when it
                                            // ends.
                                            case IncomingMessageRequestOperationKind.SCENARIO_FROM_TELEGRAM_WAIT_STATUS:
                                                lock (pendingOperationsOnIncomingMessage) {
                                                    pendingOperationsOnIncomingMessage.Add(operation);
                                                }
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", operation.otherInformations, 0, "STRING", out MessageID, Priority.prLow, "srvBIGOmnia");
                                                break;
                                        }
                                        break;
                                }

                            }
                        }
                    }
                    catch (Exception ex) {
                        if (bigLogger != null) {
                            bigLogger.Log(99, GetType().Name, "ExecuteIncomingMessageOperationRequest (inside WHILE ExecuteIncomingMessageOperationRequest.IsAlive)", ex.Message);
                        }
                    }
                    finally {
                        // Sleeping in the finally block paces the loop even after an exception, so
                        // a failing operation cannot make the thread spin.
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex) {
                if (bigLogger != null) {
                    bigLogger.Log(99, GetType().Name, "ExecuteIncomingMessageOperationRequest ", ex.Message);
                }
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal; for example
        /// it's becomes it''s. Null becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Stops everything through Stop, then empties the two command lists and sets them to null.
        /// </summary>
        public void Dispose() {
            Stop();
            if (arrayWeeklyPlanningCommands != null) {
                arrayWeeklyPlanningCommands.Clear();
            }
            arrayWeeklyPlanningCommands = null;
            if (arrayRestoreAddressFromDB != null) {
                arrayRestoreAddressFromDB.Clear();
            }
            arrayRestoreAddressFromDB = null;
            bigLogger.Log(99, "DalsaLix - Service Disposed.");
        }

        /// <summary>
        /// Exceptions are logged, not rethrown, so a null timer or list only ends that case early.
        /// The daily-history timer is started only when email delivery is enabled.
        /// TimerMasterDateTime starts every GatewayUtility.
        /// </summary>
        private void TimerStart(TimerName Timer) {
            try {
                switch (Timer) {
                    case TimerName.TimerDailyHistoryEMail:
                        if (dailyHistory_EMail) {
                            timerDailyHistory.Start();
                        }
                        break;
                    case TimerName.TimerDeleteOldLogs:
                        timerDeleteOldLogs.Start();
                        break;
                    case TimerName.TimerMasterDateTime:
                        for (int i = 0; i < gatewayUtilities.Count; i++) {
                            gatewayUtilities[i].Start();
                        }
                        break;
                    case TimerName.AllTimers:
                        timerDeleteOldLogs.Start();
                        if (gatewayUtilities != null) {
                            for (int i = 0; i < gatewayUtilities.Count; i++) {
                                gatewayUtilities[i].Start();
                            }
                        }
                        if (dailyHistory_EMail) {
                            timerDailyHistory.Start();
                        }
                        break;
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "TimerStart", ex.Message);
            }
        }

        /// <summary>
        /// Every case checks for null first, so stopping before Start or after Stop does nothing
        /// rather than throwing.
        /// </summary>
        private void TimerStop(TimerName Timer) {
            try {
                switch (Timer) {
                    case TimerName.TimerDailyHistoryEMail:
                        if (timerDailyHistory != null) {
                            timerDailyHistory.Stop();
                        }
                        break;
                    case TimerName.TimerDeleteOldLogs:
                        if (timerDeleteOldLogs != null) {
                            timerDeleteOldLogs.Stop();
                        }
                        break;
                    case TimerName.TimerMasterDateTime:
                        if (gatewayUtilities != null) {
                            for (int i = 0; i < gatewayUtilities.Count; i++) {
                                gatewayUtilities[i].Stop();
                            }
                        }
                        break;
                    case TimerName.AllTimers:
                        if (timerDailyHistory != null) {
                            timerDailyHistory.Stop();
                        }
                        if (timerDeleteOldLogs != null) {
                            timerDeleteOldLogs.Stop();
                        }
                        if (gatewayUtilities != null) {
                            for (int i = 0; i < gatewayUtilities.Count; i++) {
                                gatewayUtilities[i].Stop();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "TimerStop", ex.Message);
            }
        }

        /// <summary>
        /// Reads settings in this order: the old-log timer, mail, the daily export (which may
        /// already create and start the daily timer), the four access-control retry values, then
        /// the four "other" retry values. Each integer read passes the field's current value as the
        /// default.
        /// </summary>
        public WCSCoreManager(ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer3.BIGServer BIGServer3) {
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigLogger.Log(99, "DalsaLix - DalsaLix new instance:");
            bigQuery = BIGQuery;
            arrayWeeklyPlanningCommands = new List<string>();
            arrayRestoreAddressFromDB = new List<string>();
            timerDeleteOldLogs = new System.Timers.Timer();
            // The interval setting is in seconds, with a default of 3600 (one hour). It is
            // converted to milliseconds for the log line at the end of the constructor.
            int TimeDelete = 1000 * BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteOldLog_Interval", "VALUE", 3600, true);
            // The first cleanup fires 30 seconds after the timer starts.
            // TimerDeleteOldLogs_Elapsed sets the configured interval for every later run.
            timerDeleteOldLogs.Interval = 30000;
            timerDeleteOldLogs.Elapsed += new System.Timers.ElapsedEventHandler(TimerDeleteOldLogs_Elapsed);
            lastDayDailyHistoryRun = 255;
            LoadEMailParameters();
            LoadExportDailyHistoryParameters();
            maxSendAccessControlFailedOperationAttempts = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_MaxAttempts", "VALUE", maxSendAccessControlFailedOperationAttempts, true);
            waitAfterSendAccessControlFailedOperation = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitAfterWrite", "VALUE", waitAfterSendAccessControlFailedOperation, true);
            waitCheckAccessControlFailedOperaration = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitCheck", "VALUE", waitCheckAccessControlFailedOperaration, true);
            waitAccessControlFailedOperationResponse = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitResponse", "VALUE", waitAccessControlFailedOperationResponse, true);
            LoadOtherFailedOperationConfig();
            bigLogger.Log(99, "               - timerDeleteOldLogs.Interval:                  " + (TimeDelete / 1000).ToString() + " s");
        }

        /// <summary>
        /// Can be called after construction to apply changed settings. It rereads the four values
        /// and pushes them to every existing GatewayUtility; utilities created later pick them up
        /// from the fields.
        /// </summary>
        public void LoadOtherFailedOperationConfig() {
            maxSendOtherFailedOperationAttempts = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_MaxAttempts", "VALUE", maxSendOtherFailedOperationAttempts, true);
            waitAfterSendOtherFailedOperation = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitAfterWrite", "VALUE", waitAfterSendOtherFailedOperation, true);
            waitCheckOtherFailedOperaration = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitCheck", "VALUE", waitCheckOtherFailedOperaration, true);
            waitOtherFailedOperationResponse = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitResponse", "VALUE", waitOtherFailedOperationResponse, true);
            if (gatewayUtilities != null && gatewayUtilities.Count() > 0) {
                for (int i = 0; i < gatewayUtilities.Count(); i++) {
                    gatewayUtilities[i].MaxSendOtherFailedOperationAttempts = maxSendOtherFailedOperationAttempts;
                    gatewayUtilities[i].WaitAfterSendOtherFailedOperation = waitAfterSendOtherFailedOperation;
                    gatewayUtilities[i].WaitCheckOtherFailedOperation = waitCheckOtherFailedOperaration;
                    gatewayUtilities[i].WaitOtherFailedOperationResponse = waitOtherFailedOperationResponse;
                }
            }
        }

        /// <summary>
        /// Missing settings give an empty server, port 0 and SSL off. The values are passed
        /// unchanged to the mail sender in ExportDailyHistory.
        /// </summary>
        public void LoadEMailParameters() {
            emailServer = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_Server", "VALUE", "", true);
            emailServerPort = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_ServerPort", "VALUE", 0, true);
            emailSMTPUser = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPUser", "VALUE", "", true);
            emailSMTPPassword = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPPassword", "VALUE", "", true);
            emailSenderMail = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderMail", "VALUE", "", true);
            emailSenderName = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderName", "VALUE", "", true);
            emailEnableSSL = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_EnableSSL", "VALUE", false, true);
        }

        /// <summary>
        /// Stops the daily timer first, so a tick cannot run while settings are half loaded.
        /// Category flags and destinations are read only when the master flag is on, and the master
        /// flag is switched off again if no category or no destination is enabled. The timer is
        /// then either started with a 1000 ms first interval or stopped and released. Exceptions
        /// are logged.
        /// </summary>
        public void LoadExportDailyHistoryParameters() {
            try {
                if (timerDailyHistory != null) {
                    timerDailyHistory.Stop();
                }
                // Read before the master flag, so old export files are pruned even when export is
                // off. DeleteOldExportFile uses the folder path loaded by the previous call.
                dailyHistory_SaveOnDisk_RemoveFileDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk_RemoveFileDaysOlder", "VALUE", 120, true);
                DeleteOldExportFile();
                dailyHistory = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory", "VALUE", false, true);
                if (dailyHistory) {
                    dailyHistory_Login = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Login", "VALUE", false, true);
                    dailyHistory_Value = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Value", "VALUE", false, true);
                    dailyHistory_Reservation = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Reservation", "VALUE", false, true);
                    dailyHistory_Command = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Command", "VALUE", false, true);
                    dailyHistory_Alarm = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Alarm", "VALUE", false, true);
                    dailyHistory_Access = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Access", "VALUE", false, true);
                    dailyHistory_Presence = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_Presence", "VALUE", false, true);
                    dailyHistory_BlackBox = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_BlackBox", "VALUE", false, true);
                    if (dailyHistory_Login || dailyHistory_Value || dailyHistory_Alarm || dailyHistory_Reservation || dailyHistory_Command || dailyHistory_Access || dailyHistory_Presence || dailyHistory_BlackBox) {
                        // The stored integer is cast directly to ExportFormat. A value matching
                        // none of CSV, JSON or XML_SCHEMA gives .csv files with no content,
                        // because every write branch is skipped.
                        dailyHistory_ExportFormat = (ExportFormat)BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_ExportFormat", "VALUE", 0, true);
                        dailyHistory_EMail = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_EMail", "VALUE", false, true);
                        if (dailyHistory_EMail) {
                            dailyHistory_EMail_Receivers = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_EMail_Receivers", "VALUE", "", true);
                        }
                        dailyHistory_FTP = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP", "VALUE", false, true);
                        if (dailyHistory_FTP) {
                            dailyHistory_FTP_Host = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Host", "VALUE", "", true);
                            dailyHistory_FTP_Port = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Port", "VALUE", 21, true);
                            dailyHistory_FTP_Username = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Username", "VALUE", "", true);
                            dailyHistory_FTP_Password = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_FTP_Password", "VALUE", "", true);
                        }
                        dailyHistory_SaveOnDisk = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk", "VALUE", false, true);
                        if (dailyHistory_SaveOnDisk) {
                            // The default "." is the process's current directory.
                            dailyHistory_SaveOnDisk_Path = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_SaveOnDisk_Folder", "VALUE", ".", true);
                        }
                        // With no destination there is nothing to deliver, so export is turned off
                        // entirely.
                        if (!dailyHistory_EMail && !dailyHistory_FTP && !dailyHistory_SaveOnDisk) {
                            dailyHistory = false;
                        }
                    }
                    else {
                        dailyHistory = false;
                    }
                }
                // The timer is reused across reloads and created only when null, so reloading does
                // not add a second timer or a second Elapsed handler.
                if (dailyHistory) {
                    if (timerDailyHistory == null) {
                        timerDailyHistory = new System.Timers.Timer();
                        timerDailyHistory.Interval = 1000;
                        timerDailyHistory.Elapsed += new System.Timers.ElapsedEventHandler(TimerDailyHistory_Elapsed);
                    }
                    timerDailyHistory.Start();
                }
                else {
                    if (timerDailyHistory != null) {
                        timerDailyHistory.Stop();
                    }
                    timerDailyHistory = null;
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "LoadExportDailyHistoryParameters", ex.Message);
            }
        }

        /// <summary>
        /// Exports one day. Each enabled category is queried for that day and written to its own
        /// file in a fresh temporary folder; the files are then copied to disk, uploaded by FTP and
        /// mailed, as configured. Returns false when the save folder is unavailable, an upload or
        /// the mail fails, or an exception occurs. The temporary folder is deleted and the
        /// in-progress flag cleared in every case.
        /// </summary>
        private bool ExportDailyHistory(Int32 Year, Int32 Month, Int32 Day) {
            bool ret = true;
            dailyHistory_ExportInProgress = true;
            // A GUID-named folder under the temp path keeps concurrent or leftover exports from
            // colliding, and lets the finally block remove everything with one recursive delete.
            string WelbeRiaTempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("D"));
            try {
                System.IO.Directory.CreateDirectory(WelbeRiaTempPath);
                bigLogger.Log(99, "CoreManager - Export daily history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                string CSVSeparator = ";";
                // Day 5 and Month 3 give DateFilter "05-03-" followed by the four-digit year, the
                // format the history queries take, and the file prefix "<year>_03_05__", as in
                // "<year>_03_05__Accesses.csv".
                string DateFilter = Day.ToString("00") + "-" + Month.ToString("00") + "-" + Year.ToString();
                string ExportedFileStartName = Year.ToString() + "_" + Month.ToString("00") + "_" + Day.ToString("00") + "__";
                string ExportFileExtension = "csv";
                // CSV is the fallback extension; JSON and XML_SCHEMA get their own.
                switch (dailyHistory_ExportFormat) {
                    case ExportFormat.JSON:
                        ExportFileExtension = "json";
                        break;
                    case ExportFormat.XML_SCHEMA:
                        ExportFileExtension = "xml";
                        break;
                }
                string AccessFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Accesses." + ExportFileExtension);
                string AlarmFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Alarms." + ExportFileExtension);
                string BlackBoxFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "BlackBox." + ExportFileExtension);
                string CommandFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Commands." + ExportFileExtension);
                string LoginFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Logins." + ExportFileExtension);
                string PresenceFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Presences." + ExportFileExtension);
                string ValueFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Values." + ExportFileExtension);
                string ReservationFileName = System.IO.Path.Combine(WelbeRiaTempPath, ExportedFileStartName + "Reservations." + ExportFileExtension);
                // A category's file is created only when its query call succeeds, so a failed
                // query leaves no file. This is why the email step checks File.Exists.
                if (dailyHistory_Access) {
                    List<BIGHistoryAccess> lstAccesses = null;
                    if (bigQuery.WWW_GetHistoryAccesses("", "", "", DateFilter, DateFilter, 0, -1, ref lstAccesses)) {
                        using (System.IO.StreamWriter mySW = System.IO.File.CreateText(AccessFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                // CSV fields are joined with ";" as returned, one line per record
                                // after a header line.
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "DAY", "TIME", "RESULT", "ENVIRONMEMT", "DEVICE", "CARD NUMBER", "CARD IDENTIFICATION", "CARD TYPE", "OWNER" }));
                                for (int i = 0; i < lstAccesses.Count; i++) {
                                    string AccessResult = "Allowed";
                                    // A Result of 0 is written as Deny; any other value is written
                                    // as Allowed.
                                    if (lstAccesses[i].Result == 0) {
                                        AccessResult = "Deny";
                                    }
                                    // The numeric CardType is cast to the CardType enum, so its
                                    // member name is written, or the number itself when it matches
                                    // no member.
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstAccesses[i].Day, lstAccesses[i].Time, AccessResult, lstAccesses[i].EnvironmentDescription, lstAccesses[i].DeviceDescription, lstAccesses[i].CardNumber, lstAccesses[i].CardIdentification.ToString(), ((CardType)lstAccesses[i].CardType).ToString(), lstAccesses[i].CustomerName }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                // MaxJsonLength is raised to int.MaxValue so that a busy day does
                                // not exceed the serializer's default length limit.
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstAccesses);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                // For XML, the rows are fetched again by a SQL query using FOR XML
                                // AUTO with a named ROOT element, covering the day from
                                // 00:00:00.000 to 23:59:59.999. The query returns the document as
                                // one scalar string, which is written as is.
                                string lstrSQL = @"SELECT * FROM (SELECT RESULT_EVENT, ACCESS_HISTORY.CARD_NUMBER, ACCESS_HISTORY.CARD_IDENTIFICATION, CARDS.CARD_TYPE, CUSTOMER_NAME, DESCRIPTION_DEVICE, ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT, ACCESS_HISTORY.[TIMESTAMP], ACCESS_HISTORY.N_ROOM, ENVIRONMENT.N_ROOM AS ENV_N_ROOM FROM ACCESS_HISTORY LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID LEFT OUTER JOIN CARDS ON ACCESS_HISTORY.ID_CARD = CARDS.ID WHERE [EVENT]=" + (int)1 + " AND ACCESS_HISTORY.[TIMESTAMP] >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND ACCESS_HISTORY.[TIMESTAMP] <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + ") AS ACCESS ORDER BY [TIMESTAMP] DESC FOR XML AUTO, ROOT('ACCESS_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Alarm) {
                    List<BIGHistoryAlarm> lstAlarms = null;
                    if (bigQuery.WWW_GetHistoryAlarms("", "", DateFilter, DateFilter, "", "", ref lstAlarms)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(AlarmFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "ALARM DAY", "ALARM TIME", "ALARM TYPE", "ALARM DESCRIPTION", "ENVIRONMENT", "RECOVERY DAY", "RECOVERY TIME", "ALARM DURATION - HOURS", "ALARM DURATION - MINUTES", "ALARM DURATION - SECONDS", "USERNAME RECOVERY", "RECOVERY NOTES" }));
                                for (int i = 0; i < lstAlarms.Count; i++) {
                                    string Environment = lstAlarms[i].EnvironmentDescription;
                                    // A non-empty room number is put in front of the environment:
                                    // room "12" and environment "Suite" give "12 - Suite".
                                    if (lstAlarms[i].RoomNumber.Length > 0) {
                                        Environment = lstAlarms[i].RoomNumber + " - " + lstAlarms[i].EnvironmentDescription;
                                    }
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstAlarms[i].Day, lstAlarms[i].Time, lstAlarms[i].AlarmTypeDescription, lstAlarms[i].Description, Environment, lstAlarms[i].SolutionDay, lstAlarms[i].SolutionTime, lstAlarms[i].AlarmPeriodHours.ToString(), lstAlarms[i].AlarmPeriodMinutes.ToString(), lstAlarms[i].AlarmPeriodSeconds.ToString(), lstAlarms[i].UserName, lstAlarms[i].SolutionNotes }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstAlarms);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                // Besides the state and kind filters and the day window,
                                // descriptions ending in "(RESET)" are excluded.
                                string lstrSQL = @"SELECT * FROM (SELECT BIGLOGICS_LOG.ID,BIGLOGICS_LOG.[Description], BIGLOGICS_LOG.[TIMESTAMP], BIGLOGICS_LOG.TIMESTAMP_SOLUTION, BIGLOGICS_LOG.NOTES, BIGLOGICS_LOG.USERNAME, BIGLOGICS_LOG.PCNAME, ENVIRONMENT.N_ROOM, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, TYPE_ALARM.[DESCRIPTION] AS TYPE_DESCRIPTION, IMAGES.[IMAGE] FROM BIGLOGICS_LOG LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=BIGLOGICS_LOG.ID_ENVIRONMENT LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON WHERE [STATE]=" + (int)2 + " AND [Kind]=" + (int)2 + " AND BIGLOGICS_LOG.[Description] NOT LIKE '%(RESET)' AND BIGLOGICS_LOG.[TIMESTAMP] >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND BIGLOGICS_LOG.[TIMESTAMP] <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + ") AS ALARM ORDER BY [TIMESTAMP] DESC FOR XML AUTO, ROOT('ALARM_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Command) {
                    List<BIGHistoryCommand> lstCommands = null;
                    if (bigQuery.WWW_GetHistoryCommands("", "", "", "", DateFilter, 0, 0, DateFilter, 23, 59, ref lstCommands)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(CommandFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "DAY", "TIME", "USERNAME", "CLIENT NAME", "COMMAND CASE", "GATEWAY", "GATEWAY DESCRIPTION", "ADDRESS", "ADDRESS DESCRIPTION", "ADDRESS FULL DESCRIPTION", "SCENARIO", "VALUE", "RESULT" }));
                                for (int i = 0; i < lstCommands.Count; i++) {
                                    string CommandResult = "Failed";
                                    // OperationResult 0 is written as Success; any other value is
                                    // written as Failed.
                                    if (lstCommands[i].OperationResult == 0) {
                                        CommandResult = "Success";
                                    }
                                    // CommandCase is cast to UpdateCase and written by member
                                    // name, as UpdateCase is for value rows.
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstCommands[i].Day, lstCommands[i].Time, lstCommands[i].UserName, lstCommands[i].ClientName, ((UpdateCase)lstCommands[i].CommandCase).ToString(), lstCommands[i].InstanceGUID, lstCommands[i].GatewayDescription, lstCommands[i].Address, lstCommands[i].AddressDescription, lstCommands[i].AddressDescriptionFull, lstCommands[i].ScenarioName, lstCommands[i].CommandValue, CommandResult }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstCommands);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                string lstrSQL = @"SELECT * FROM (SELECT LOG_DATETIME,LOG_COMMANDS.USERNAME,PCNAME,ADDRESS,DESCRIPTION_ADDRESS,OPERATION_RESULT,SCENARIO_NAME,VALUE,INSTANCEGUID,DESCRIPTION_GATEWAY,COMMANDCASE,DESCRIPTION_ADDRESS_FULL,DEVICE_KINDS.METHODS,DEVICE_KINDS.STATES FROM LOG_COMMANDS LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=LOG_COMMANDS.ID_DEVICE_KIND WHERE LOG_DATETIME >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND LOG_DATETIME <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + ") AS COMMAND ORDER BY LOG_DATETIME DESC FOR XML AUTO, ROOT('COMMAND_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Login) {
                    List<BIGHistoryLogin> lstLogins = null;
                    if (bigQuery.WWW_GetHistoryLogins(DateFilter, DateFilter, "", ref lstLogins)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(LoginFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "LOGIN DAY", "LOGIN TIME", "LOGOUT DAY", "LOGOUT TIME", "USERNAME", "CLIENT NAME", "CLIENT IP", "CLIENT PORT", "CLIENT OS" }));
                                for (int i = 0; i < lstLogins.Count; i++) {
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstLogins[i].LoginDay, lstLogins[i].LoginTime, lstLogins[i].LogoutDay, lstLogins[i].LogoutTime, lstLogins[i].UserName, lstLogins[i].ClientName, lstLogins[i].ClientIP, lstLogins[i].ClientPort.ToString(), lstLogins[i].ClientOS }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstLogins);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                string lstrSQL = @"SELECT * FROM (SELECT * FROM [USERS_HISTORY] WHERE [LOGIN] >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND [LOGIN] <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + ") AS LOGIN ORDER BY [LOGIN] DESC FOR XML AUTO, ROOT('LOGIN_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Presence) {
                    List<BIGHistoryPresence> lstPresences = null;
                    if (bigQuery.WWW_GetHistoryPresences("", "", "", DateFilter, DateFilter, 0, ref lstPresences)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(PresenceFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "ENTRANCE DAY", "ENTRANCE TIME", "RESULT", "EXIT DAY", "EXIT TIME", "ENVIRONMEMT", "DEVICE", "CARD NUMBER", "CARD IDENTIFICATION", "CARD TYPE", "OWNER" }));
                                for (int i = 0; i < lstPresences.Count; i++) {
                                    string PresenceResult = "Allowed";
                                    if (lstPresences[i].Result == 0) {
                                        PresenceResult = "Deny";
                                    }
                                    string Environment = lstPresences[i].EnvironmentDescription;
                                    if (lstPresences[i].RoomNumber.Length > 0) {
                                        Environment = lstPresences[i].RoomNumber + " - " + lstPresences[i].EnvironmentDescription;
                                    }
                                    // Presence rows use the same Allowed/Deny rule and room-number
                                    // prefix as accesses and alarms.
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstPresences[i].InDay, lstPresences[i].InTime, PresenceResult, lstPresences[i].OutDay, lstPresences[i].OutTime, Environment, lstPresences[i].DeviceDescription, lstPresences[i].CardNumber, lstPresences[i].CardIdentification.ToString(), ((CardType)lstPresences[i].CardType).ToString(), lstPresences[i].CustomerName }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstPresences);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                // The OUTER APPLY pairs each entry row with the earliest row at or
                                // after it for the same card, device and environment that matches
                                // the given event and result codes. That row's timestamp is
                                // returned as RemovedTag, or null when no such row exists.
                                string lstrSQL = @"SELECT * FROM (SELECT StartTable.ID, StartTable.RESULT_EVENT, StartTable.CARD_NUMBER, StartTable.CARD_IDENTIFICATION, CARDS.CARD_TYPE, StartTable.CUSTOMER_NAME, StartTable.DESCRIPTION_DEVICE, StartTable.DESCRIPTION_ENVIRONMENT, StartTable.TIMESTAMP, EndTable.RemovedTag, ENVIRONMENT.N_ROOM FROM ACCESS_HISTORY AS StartTable LEFT OUTER JOIN ENVIRONMENT ON StartTable.ID_ENVIRONMENT = ENVIRONMENT.ID LEFT OUTER JOIN CARDS ON StartTable.ID_CARD = CARDS.ID OUTER APPLY (SELECT TOP 1 [TIMESTAMP] AS RemovedTag FROM ACCESS_HISTORY WHERE [TIMESTAMP]>=StartTable.[TIMESTAMP] AND [EVENT]=" + (int)2 + " AND RESULT_EVENT=" + (int)40 + " AND CARD_NUMBER=StartTable.CARD_NUMBER AND ID_DEVICE=StartTable.ID_DEVICE AND ID_ENVIRONMENT=StartTable.ID_ENVIRONMENT ORDER BY [TIMESTAMP]) AS EndTable WHERE EVENT = " + (int)2 + " AND StartTable.[TIMESTAMP] >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND StartTable.[TIMESTAMP] <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + " AND (RESULT_EVENT = " + (int)60 + " OR RESULT_EVENT = " + (int)0 + ") ) AS PRESENCE ORDER BY [TIMESTAMP] DESC FOR XML AUTO, ROOT('PRESENCE_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Value) {
                    List<BIGHistoryValue> lstValues = null;
                    if (bigQuery.WWW_GetHistoryValues(0, "", "", "", DateFilter, 0, 0, DateFilter, 23, 59, ref lstValues)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(ValueFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "DAY", "TIME", "GATEWAY", "GATEWAY DESCRIPTION", "ADDRESS", "ADDRESS DESCRIPTION", "ADDRESS FULL DESCRIPTION", "VALUE", "UPDATE CASE" }));
                                for (int i = 0; i < lstValues.Count; i++) {
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstValues[i].Day, lstValues[i].Time, lstValues[i].InstanceGUID, lstValues[i].GatewayDescription, lstValues[i].Address, lstValues[i].AddressDescription, lstValues[i].AddressDescriptionFull, lstValues[i].Value, ((UpdateCase)lstValues[i].UpdateCase).ToString() }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstValues);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                string lstrSQL = @"SELECT * FROM (SELECT LOG_DATETIME,ADDRESS,DESCRIPTION_ADDRESS,STATE,INSTANCEGUID,DESCRIPTION_GATEWAY,UPDATECASE,DESCRIPTION_ADDRESS_FULL,DEVICE_KINDS.METHODS,DEVICE_KINDS.STATES FROM LOG_TELEGRAMS LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=LOG_TELEGRAMS.ID_DEVICE_KIND WHERE LOG_DATETIME >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 00:00:00:000")) + " AND LOG_DATETIME <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateFilter + " 23:59:59:999")) + ") AS VALUE ORDER BY LOG_DATETIME DESC FOR XML AUTO, ROOT('VALUE_HISTORY');";
                                mySW.Write(bigQuery.GetScalarRequestValueAsXML(lstrSQL));
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                if (dailyHistory_Reservation) {
                    List<HistoryReservation> lstReservations = null;
                    if (bigQuery.GetHistoryReservation(DateFilter, DateFilter, ref lstReservations)) {
                        using (System.IO.TextWriter mySW = System.IO.File.CreateText(ReservationFileName)) {
                            if (dailyHistory_ExportFormat == ExportFormat.CSV) {
                                mySW.WriteLine(string.Join(CSVSeparator, new[] { "ID RESERVATION", "RESERVATION START", "RESERVATION END", "RESERVATION STATUS", "ID ENVIRONMENT", "ENVIRONMENT", "ENVIRONMENT DESCRIPTION", "ID CUSTOMER", "CUSTOMER SURNAME", "CUSTOMER NAME" }));
                                for (int i = 0; i < lstReservations.Count; i++) {
                                    mySW.WriteLine(string.Join(CSVSeparator, new[] { lstReservations[i].IDReservation.ToString(), lstReservations[i].ReservationStart, lstReservations[i].ReservationEnd, lstReservations[i].ReservationState, lstReservations[i].IDEnvironment.ToString(), lstReservations[i].EnvironmentNumber, lstReservations[i].EnvironmentDescription, lstReservations[i].IDCustomer.ToString(), lstReservations[i].CustomerSurname, lstReservations[i].CustomerName }));
                                }
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.JSON) {
                                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                                string JSONOutput = jsSerializer.Serialize(lstReservations);
                                mySW.Write(JSONOutput);
                            }
                            else if (dailyHistory_ExportFormat == ExportFormat.XML_SCHEMA) {
                                // Reservations are not exported as XML; the file contains a fixed
                                // message text instead.
                                mySW.Write("Funzione non implementata per problematiche legate alla decrittazione dei dati ospiti.");
                            }
                            mySW.Flush();
                            mySW.Close();
                            mySW.Dispose();
                        }
                    }
                }
                // The folder is created when missing. If creation fails, the error is logged and
                // the export reports false, but the FTP and mail steps still run.
                if (dailyHistory_SaveOnDisk) {
                    if (!System.IO.Directory.Exists(dailyHistory_SaveOnDisk_Path)) {
                        try {
                            System.IO.Directory.CreateDirectory(dailyHistory_SaveOnDisk_Path);
                        }
                        catch (Exception ex) {
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: Unable to create folder '" + dailyHistory_SaveOnDisk_Path + "' for export files, exception: " + ex.Message);
                        }
                    }
                    // Only files with the current extension are copied, each overwriting any file
                    // of the same name; the target path is joined with a backslash.
                    if (System.IO.Directory.Exists(dailyHistory_SaveOnDisk_Path)) {
                        foreach (string SourceFile in System.IO.Directory.GetFiles(WelbeRiaTempPath, "*." + ExportFileExtension, System.IO.SearchOption.TopDirectoryOnly)) {
                            System.IO.FileInfo fi = new System.IO.FileInfo(SourceFile);
                            fi.CopyTo(dailyHistory_SaveOnDisk_Path + @"\" + fi.Name, true);
                        }
                    }
                    else {
                        ret = false;
                    }
                }
                // Each enabled category is uploaded on its own. One failure sets the result to
                // false and is logged, but the other uploads are still attempted.
                if (dailyHistory_FTP) {
                    if (dailyHistory_Access) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, AccessFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily ACCESSES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Alarm) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, AlarmFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily ALARMS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Command) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, CommandFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily COMMANDS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Login) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, LoginFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily LOGINS history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Presence) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, PresenceFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily PRESENCES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Value) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, ValueFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily VALUES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                    if (dailyHistory_Reservation) {
                        if (!BIG.Static.FTP.UploadFileToFTPServer(dailyHistory_FTP_Host, dailyHistory_FTP_Port, dailyHistory_FTP_Username, dailyHistory_FTP_Password, ReservationFileName)) {
                            ret = false;
                            bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to upload to FTP daily VALUES history for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                        }
                    }
                }
                // Only files that exist are attached, so categories whose query failed are left
                // out of the mail.
                if (dailyHistory_EMail) {
                    List<System.Net.Mail.Attachment> lstAttachments = new List<System.Net.Mail.Attachment>();
                    if (dailyHistory_Access && System.IO.File.Exists(AccessFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(AccessFileName));
                    }
                    if (dailyHistory_Alarm && System.IO.File.Exists(AlarmFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(AlarmFileName));
                    }
                    if (dailyHistory_Command && System.IO.File.Exists(CommandFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(CommandFileName));
                    }
                    if (dailyHistory_Login && System.IO.File.Exists(LoginFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(LoginFileName));
                    }
                    if (dailyHistory_Presence && System.IO.File.Exists(PresenceFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(PresenceFileName));
                    }
                    if (dailyHistory_Value && System.IO.File.Exists(ValueFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(ValueFileName));
                    }
                    if (dailyHistory_Reservation && System.IO.File.Exists(ReservationFileName)) {
                        lstAttachments.Add(new System.Net.Mail.Attachment(ReservationFileName));
                    }
                    // The subject carries the day as dd/MM/yyyy and the body is empty; the
                    // receivers string is passed exactly as stored.
                    if (!BIG.Static.Mail.SendMailWithAttachments(emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword, emailSenderName, emailSenderMail, dailyHistory_EMail_Receivers, "WelbeRia daily history - " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString(), "", System.Net.Mail.MailPriority.Normal, ref lstAttachments, emailEnableSSL, false)) {
                        ret = false;
                        bigLogger.Log(99, "CoreManager.ExportDailyHistory: unable to send daily history email for day " + Day.ToString("00") + "/" + Month.ToString("00") + "/" + Year.ToString());
                    }
                    // Disposing the attachments releases their open handles on the files, which
                    // the finally block then deletes together with the temporary folder.
                    if (lstAttachments != null) {
                        for (int i = 0; i < lstAttachments.Count; i++) {
                            lstAttachments[i].Dispose();
                        }
                        lstAttachments.Clear();
                        lstAttachments = null;
                    }
                }
            }
            catch (Exception ex) {
                ret = false;
                bigLogger.Log(99, GetType().Name, "ExportDailyHistory", ex.Message);
            }
            finally {
                // Cleanup errors are ignored, so they cannot change the returned result.
                try {
                    System.IO.Directory.Delete(WelbeRiaTempPath, true);
                }
                catch (Exception) { }
                dailyHistory_ExportInProgress = false;
            }
            return ret;
        }

        /// <summary>
        /// Runs on a timer thread. The timer is disabled during the work so ticks cannot overlap an
        /// export, and every run after the first uses a 7,200,000 ms (two-hour) interval. The
        /// catch-up check itself runs at most once per local calendar day, tracked in
        /// lastDayDailyHistoryRun.
        /// </summary>
        private void TimerDailyHistory_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // When an export is already in progress, the tick returns at once; the timer stays
            // enabled and tries again on its next interval.
            if (dailyHistory_ExportInProgress) {
                return;
            }
            timerDailyHistory.Enabled = false; 
            timerDailyHistory.Interval = 7200000;
            DeleteOldExportFile();
            try {
                int CurrentDay = DateTime.Now.Day;
                if (lastDayDailyHistoryRun != CurrentDay) {
                    DateTime Yesterday = DateTime.Now.AddDays(-1);
                    DateTime YesterdayStartDay = new DateTime(Yesterday.Year, Yesterday.Month, Yesterday.Day, 0, 0, 0, 0);
                    // The last exported day is stored in SETTINGS. When it is absent, the default
                    // is DateTime.MinValue formatted the same way, which marks a first run.
                    DateTime MaxExportedDateTime = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_LastDayExported", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue, false), false));
                    DateTime MaxExportedDateOnly = new DateTime(MaxExportedDateTime.Year, MaxExportedDateTime.Month, MaxExportedDateTime.Day, 0, 0, 0, 0);
                    DateTime ExportedDay = DateTime.MinValue;
                    // Example: last exported day 3, today day 6, so yesterday is day 5. The loop
                    // exports day 4, then day 5, and stores day 5. If day 4 fails the loop stops,
                    // ExportedDay stays MinValue and nothing is stored, so both days are tried
                    // again the next day. On a first run only yesterday is exported.
                    if (MaxExportedDateOnly.CompareTo(YesterdayStartDay) < 0) {
                        if (MaxExportedDateTime != DateTime.MinValue) {
                            for (DateTime Day = MaxExportedDateOnly.AddDays(1); Day.CompareTo(YesterdayStartDay) <= 0; Day = Day.AddDays(1)) {
                                if (ExportDailyHistory(Day.Year, Day.Month, Day.Day)) {
                                    ExportedDay = new DateTime(Day.Year, Day.Month, Day.Day, 0, 0, 0, 0);
                                }
                                else {
                                    break;
                                }
                            }
                        }
                        else if (ExportDailyHistory(YesterdayStartDay.Year, YesterdayStartDay.Month, YesterdayStartDay.Day)) {
                            ExportedDay = new DateTime(YesterdayStartDay.Year, YesterdayStartDay.Month, YesterdayStartDay.Day, 0, 0, 0, 0);
                        }
                        // The day is stored only after at least one success, so the next run
                        // resumes from the day after the last good export.
                        if (ExportedDay.CompareTo(DateTime.MinValue) > 0) {
                            BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DailyHistory_LastDayExported", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(ExportedDay, false));
                        }
                    }
                    // Set even when exports failed, so a failed day is tried again only after the
                    // date changes, not every two hours.
                    lastDayDailyHistoryRun = CurrentDay;
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "TimerDailyHistory_Elapsed", ex.Message);
            }
            finally {
                // The timer restarts only while export is enabled;
                // LoadExportDailyHistoryParameters may have turned export off in the meantime.
                if (dailyHistory) {
                    timerDailyHistory.Interval = 7200000;
                    timerDailyHistory.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Called for every address update from a gateway. It checks the alarm address list, passes
        /// the value to the gateway's utility, turns TGM/2, GSM/11 and GSM/16 updates into queued
        /// requests for the worker, and forwards updates with a non-empty GUID and address to the
        /// weekly-planning and load-control handlers. Any exception is logged, not rethrown.
        /// </summary>
        public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value) {
            try {
                int idx = -1;
                // idx stays -1 when the list is null or empty or has no entry for this gateway and
                // address; the date/time send below depends on it.
                if (listReaderHolderDateTimeAlarmAddress != null && listReaderHolderDateTimeAlarmAddress.Count > 0) {
                    idx = listReaderHolderDateTimeAlarmAddress.FindIndex(obj => obj.InstanceGUID == InstanceGUID && obj.Address == Address);
                    if (idx > -1) {
                        bigLogger.Log(99, "CO_ALARM1 - Device " + listReaderHolderDateTimeAlarmAddress[idx].DeviceDescription + ", address " + listReaderHolderDateTimeAlarmAddress[idx].Address);
                    }
                }
                if (gatewayUtilities != null) {
                    int i = gatewayUtilities.FindIndex(gat => gat.InstanceGUID == InstanceGUID);
                    if (i > -1) {
                        // Every update for a gateway that has a utility is passed to
                        // RefresCleaningAndFrigobar, whatever the address.
                        gatewayUtilities[i].RefresCleaningAndFrigobar(Address, Value);
                        DateTime currentDateTime = DateTime.Now;
                        if (idx > -1) {
                            // Limits the send to one per 10 seconds per gateway. With the last
                            // send at 12:00:00, an alarm at 12:00:05 is ignored and one at
                            // 12:00:10 sends again.
                            if (gatewayUtilities[i].LastTimestapSendDateTimeAfterAlarm.AddSeconds(10).CompareTo(currentDateTime) <= 0) {
                                gatewayUtilities[i].LastTimestapSendDateTimeAfterAlarm = currentDateTime;
                                gatewayUtilities[i].SendDateTimePlantCodeOnBus();
                            }
                        }
                    }
                }
                // A TGM/2 value needs exactly four fields separated by '|': field 0 is the sender,
                // field 2 the numeric request kind and field 3 the extra information. Values with
                // any other field count are ignored silently; a non-numeric kind throws and is
                // logged as not valid.
                if (Address == "TGM/2") {
                    string[] valores = Value.Split('|');
                    if (valores.Length == 4) {
                        try {
                            IncomingMessageRequestOperation operation = new IncomingMessageRequestOperation(MediaKind.Telegram, valores[0], (IncomingMessageRequestOperationKind)Convert.ToInt32(valores[2]), valores[3], InstanceGUID);
                            // Locking on the queue list matches the worker's lock, so this add
                            // cannot interleave with its remove.
                            lock (listIncomingMessageToHandle) {
                                listIncomingMessageToHandle.Add(operation);
                            }
                        }
                        catch (Exception) {
                            bigLogger.Log(99, "OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
                        }
                    }
                }
                else if (Address == "GSM/11") {
                    // The value is the sending phone number. One SMS scenario request is queued
                    // for each GSM media record with that number, carrying the record's Property_2
                    // as the scenario information.
                    List<BIGMediaDB> lstMedias = null;
                    if (bigQuery.GetMediaByWhereClause("PROPERTY_1 = '" + EscapeSqlValue(Value) + "' AND KIND = " + (int)MediaKind.GSM, ref lstMedias)) {
                        for (int i = 0; i < lstMedias.Count; i++) {
                            try {
                                IncomingMessageRequestOperation operation = new IncomingMessageRequestOperation(MediaKind.GSM, Value, IncomingMessageRequestOperationKind.SCENARIO_FROM_SMS, lstMedias[i].Property_2, InstanceGUID);
                                lock (listIncomingMessageToHandle) {
                                    listIncomingMessageToHandle.Add(operation);
                                }
                            }
                            catch (Exception) {
                                bigLogger.Log(99, "OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
                            }
                        }
                    }
                }
                else if (Address == "GSM/16") {
                    // The value is a phone number followed by "_" and a scenario name that may
                    // contain underscores itself: "3331234_LIGHTS_ON" gives sender "3331234" and
                    // name "LIGHTS_ON". Nothing happens unless the number belongs to a known user.
                    string[] valores = Value.Split('_');
                    if (bigQuery.GetUserByPhoneNumber(valores[0]) != null) {
                        string ScenarioName = string.Join("_", valores.Skip(1)).Trim();
                        List<BIGScenarioDB> lstKeyword = null;
                        Exception ex = null;
                        // The upper-cased, trimmed name is matched against either the NAME or the
                        // TXT column of the scenarios; each match queues one request whose
                        // information is the scenario ID.
                        if (bigQuery.GetScenariosByWhereClause("NAME = '" + EscapeSqlValue(ScenarioName.ToUpper().Trim()) + "' OR TXT = '" + EscapeSqlValue(ScenarioName.ToUpper().Trim()) + "'", ref lstKeyword, ref ex)
                                ) {

                            for (int i = 0; i < lstKeyword.Count; i++) {
                                try {
                                    IncomingMessageRequestOperation operation = new IncomingMessageRequestOperation(MediaKind.GSM, valores[0], IncomingMessageRequestOperationKind.SCENARIO_FROM_SMS, lstKeyword[i].ID.ToString(), InstanceGUID);
                                    lock (listIncomingMessageToHandle) {
                                        listIncomingMessageToHandle.Add(operation);
                                    }
                                }
                                catch (Exception e) {
                                    bigLogger.LogError("OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
                                    bigLogger.LogException(e);
                                }
                            }
                        }
                        else {
                            // When the scenario query returns false, the whole value is tried as
                            // an RFID card code for environments to open. If that also returns
                            // false, the sender receives the name followed by the not-found text
                            // for their number.
                            List<BIGEnvironmentDB> environmentDBs = null;
                            if (!bigQuery.GetEnvironmentsToOpenOnIncomingCallByCardCode(Value, CardKind.RFID, InstanceGUID, Address, ref environmentDBs)) {
                                string ResponseError = null;
                                bigQuery.SendSMS(InstanceGUID, valores[0], ScenarioName + GetStringOnNumber(valores[0], Messages.ScenarioNotFound), "", ref bigSrv3, ref ResponseError);
                            }
                        }
                    }
                }
                if (_BIGWeeklyPlanningHandler != null) {
                    if (InstanceGUID != "" && Address != "") {
                        _BIGWeeklyPlanningHandler.OnAddressReceived(InstanceGUID, Address, Value);
                    }
                }
                if(_BIGLoadControlHandler != null) {
                    if (InstanceGUID != "" && Address != "") {
                        _BIGLoadControlHandler.OnAddressReceived(InstanceGUID, Address, Value); 
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Only RESERVED_ALARM_SOLVELATER is handled. Its value is the alarm logic ID and must be
        /// numeric; otherwise Convert.ToInt32 throws to the caller.
        /// </summary>
        public void OnReservedAddressUpdate(string Address, string Value) {
            if (Address == "RESERVED_ALARM_SOLVELATER") {
                SendTelegramNotificationOnSolveLaterAlarm(Convert.ToInt32(Value));
            }
        }

        /// <summary>
        /// Stops the matching utility but keeps it in the list for a later connection event. An
        /// unknown GUID does nothing.
        /// </summary>
        public void OnEventGatewayConnectionNotEnabled(string InstanceGUID) {
            if (InstanceGUID != "11111111-1111-1111-1111-111111111111") {
                try {
                    bigLogger.Log(99, "DalsaLix.OnEventGatewayConnectionNotEnabled: instanceGUID '" + InstanceGUID + "'.");
                    if (gatewayUtilities == null) {
                        gatewayUtilities = new List<GatewayUtility>();
                    }
                    int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                    if (i > -1) {
                        gatewayUtilities[i].Stop();
                    }
                }
                catch (Exception ex) {
                    bigLogger.Log(99, GetType().Name, "FinalGatewayConnectionNotEnabled", ex.Message);
                }
            }
        }

        /// <summary>
        /// For a known utility that is neither running nor optimizing, it refreshes the timer,
        /// pauses access-control sending and calls AccessControlFailedBusOperationOptimization with
        /// ExecutingAccessControlOptimization set. It then resumes sending and starts "other"
        /// retries if they are idle. A gateway seen for the first time gets a new configured
        /// utility that runs the same sequence and is then marked running. A GUID the server does
        /// not know is only logged.
        /// </summary>
        public void OnEventGatewayConnectionEnabled(string InstanceGUID) {
            try {
                if (InstanceGUID != null) {
                    if (bigSrv3 != null) {
                        if (InstanceGUID != "11111111-1111-1111-1111-111111111111") {
                            try {
                                bigLogger.Log(99, "DalsaLix.OnEventGatewayConnectionEnabled: instanceGUID '" + InstanceGUID + "'.");
                                if (bigSrv3.GatewayByInstanceGUID(InstanceGUID) != null) {
                                    if (gatewayUtilities == null) {
                                        gatewayUtilities = new List<GatewayUtility>();
                                    }
                                    int i = gatewayUtilities.FindIndex(gat => gat.InstanceGUID == InstanceGUID);
                                    if (i > -1) {
                                        if (!gatewayUtilities[i].UtilityRunning && !gatewayUtilities[i].ExecutingAccessControlOptimization) {
                                            gatewayUtilities[i].RefreshTimer();
                                            // The flag is set around the optimization call because
                                            // StartWriteAccessControlFailedOperation and this
                                            // handler both check it, so neither starts a second
                                            // optimization on the same gateway meanwhile.
                                            if (!gatewayUtilities[i].ExecutingAccessControlOptimization) {
                                                gatewayUtilities[i].StopExecutingSendAccessControl();
                                                gatewayUtilities[i].ExecutingAccessControlOptimization = true;
                                                bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
                                                gatewayUtilities[i].ExecutingAccessControlOptimization = false;
                                                gatewayUtilities[i].SendAccessControlFailedOperationOnBus();
                                            }
                                            if (!gatewayUtilities[i].ExecutingSendOther) {
                                                gatewayUtilities[i].SendOtherFailedOperationOnBus();
                                            }
                                        }
                                    }
                                    else {
                                        // The optimization is called once before the utility
                                        // exists and again below with the flag set. The utility is
                                        // marked UtilityRunning only after both retry sends have
                                        // been started.
                                        bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
                                        gatewayUtilities.Add(new GatewayUtility(runningAsBIG, InstanceGUID, ref bigLogger, ref bigQuery, ref bigSrv3));
                                        gatewayUtilities[gatewayUtilities.Count - 1].MaxSendAccessControlFailedOperationAttempts = maxSendAccessControlFailedOperationAttempts;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendAccessControlFailedOperation = waitAfterSendAccessControlFailedOperation;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckAccessControlFailedOperation = waitCheckAccessControlFailedOperaration;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitAccessControlFailedOperationResponse = waitAccessControlFailedOperationResponse;

                                        gatewayUtilities[gatewayUtilities.Count - 1].MaxSendOtherFailedOperationAttempts = maxSendOtherFailedOperationAttempts;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendOtherFailedOperation = waitAfterSendOtherFailedOperation;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckOtherFailedOperation = waitCheckOtherFailedOperaration;
                                        gatewayUtilities[gatewayUtilities.Count - 1].WaitOtherFailedOperationResponse = waitOtherFailedOperationResponse;

                                        gatewayUtilities[gatewayUtilities.Count - 1].RefreshTimer();
                                        gatewayUtilities[gatewayUtilities.Count - 1].SendOtherFailedOperationOnBus();
                                        gatewayUtilities[gatewayUtilities.Count - 1].ExecutingAccessControlOptimization = true;
                                        bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
                                        gatewayUtilities[gatewayUtilities.Count - 1].ExecutingAccessControlOptimization = false;
                                        gatewayUtilities[gatewayUtilities.Count - 1].SendAccessControlFailedOperationOnBus();
                                        gatewayUtilities[gatewayUtilities.Count - 1].UtilityRunning = true;
                                    }
                                }
                                else {
                                    bigLogger.Log(99, "DalsaLix.OnEventGatewayConnectionEnabled: unknown instanceGUID '" + InstanceGUID + "'.");
                                }
                            }
                            catch (Exception ex) {
                                bigLogger.Log(99, GetType().Name, "OnEventGatewayConnectionEnabled", ex.Message);
                            }
                        }
                    }
                    else {
                        bigLogger.Log(99, "DalsaLix.OnEventGatewayConnectionEnabled: bigsrv3 is NULL!");
                    }
                }
                else {
                    bigLogger.Log(99, "DalsaLix.OnEventGatewayConnectionEnabled: InstanceGUID is NULL!");
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "OnEventGatewayConnectionEnabled", ex.Message);
            }
        }

        /// <summary>
        /// Forwards a write result to the utility of the same gateway. If that utility waits for
        /// both an access-control and an "other" response, both handlers receive the same MessageID
        /// and ErrorCode.
        /// </summary>
        public void OnEventOperationResult(string InstanceGUID, long MessageID, int ErrorCode) {
            try {
                if (gatewayUtilities != null) {
                    int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                    if (i > -1 && gatewayUtilities[i].WritedAccessControlFailedOperationWaiting) {
                        gatewayUtilities[i].AccessControlFailedOperationResponse(MessageID, ErrorCode);
                    }
                    if (i > -1 && gatewayUtilities[i].WritedOtherFailedOperationWaiting) {
                        gatewayUtilities[i].OtherFailedOperationResponse(MessageID, ErrorCode);
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "OnEventOperationResult", ex.Message);
            }
        }

        /// <summary>
        /// If the utility is running and not optimizing, it runs the optimization cycle at once and
        /// stops timerOptimizationAlreadyRunning. Otherwise it arms that timer for 180000 ms (three
        /// minutes), but only when it is not enabled yet, so repeated calls during an optimization
        /// do not keep pushing the deadline back. Errors, including a null gateway list, are
        /// logged.
        /// </summary>
        public void StartWriteAccessControlFailedOperation(string InstanceGUID) {
            try {
                if (InstanceGUID != "11111111-1111-1111-1111-111111111111") {
                    int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                    if (i > -1) {
                        if (gatewayUtilities[i].UtilityRunning && !gatewayUtilities[i].ExecutingAccessControlOptimization) {
                            gatewayUtilities[i].StopExecutingSendAccessControl();
                            gatewayUtilities[i].ExecutingAccessControlOptimization = true;
                            bigLogger.Log(99, "____________ StartWriteAccessControlFailedOperation: Optimization START...");
                            bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
                            bigLogger.Log(99, "____________ StartWriteAccessControlFailedOperation: Optimization ENDED!");
                            gatewayUtilities[i].timerOptimizationAlreadyRunning.Stop();
                            gatewayUtilities[i].ExecutingAccessControlOptimization = false;
                            gatewayUtilities[i].SendAccessControlFailedOperationOnBus();
                        }
                        else {
                            bigLogger.Log(99, "____________ StartWriteAccessControlFailedOperation: Optimization already running!");
                            if (!gatewayUtilities[i].timerOptimizationAlreadyRunning.Enabled) {
                                gatewayUtilities[i].timerOptimizationAlreadyRunning.Stop();
                                gatewayUtilities[i].timerOptimizationAlreadyRunning.Interval = 180000;
                                gatewayUtilities[i].timerOptimizationAlreadyRunning.Start();
                                bigLogger.Log(99, "____________ StartWriteAccessControlFailedOperation: wait 3 minutes then unlock!!");
                            }
                            else {
                                bigLogger.Log(99, "____________ StartWriteAccessControlFailedOperation: already waiting 3 minutes then unlock!!");
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "StartWriteAccessControlFailedOperation", ex.Message);
            }
        }

        /// <summary>
        /// Starts "other" retries for one gateway only when its utility is running and not already
        /// sending them; the all-ones GUID and unknown GUIDs are ignored.
        /// </summary>
        public void StartWriteOtherFailedOperation(string InstanceGUID) {
            try {
                if (InstanceGUID != "11111111-1111-1111-1111-111111111111") {
                    int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                    if (i > -1) {
                        if (!gatewayUtilities[i].ExecutingSendOther && gatewayUtilities[i].UtilityRunning) {
                            gatewayUtilities[i].SendOtherFailedOperationOnBus();
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "StartWriteOtherFailedOperation", ex.Message);
            }
        }

        /// <summary>
        /// Applies the same check to every utility. Unlike the per-gateway overload it has no
        /// try/catch, so a null gateway list throws to the caller.
        /// </summary>
        public void StartWriteOtherFailedOperation() {
            for (int i = 0; i < gatewayUtilities.Count; i++) {
                if (!gatewayUtilities[i].ExecutingSendOther && gatewayUtilities[i].UtilityRunning) {
                    gatewayUtilities[i].SendOtherFailedOperationOnBus();
                }
            }
        }

        /// <summary>
        /// Reloads the cleaning and frigobar addresses of one gateway's utility; an unknown GUID
        /// does nothing and errors are logged.
        /// </summary>
        public void ReloadCleaningFrigobarAddresses(string InstanceGUID) {
            try {
                int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                if (i > -1) {
                    gatewayUtilities[i].LoadCleaningFrigobarAddresses();
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "ReloadCleaningFrigobarAddresses", ex.Message);
            }
        }

        /// <summary>
        /// Asks the gateway's utility to refresh its date/time sending timer; an unknown GUID does
        /// nothing and errors are logged.
        /// </summary>
        public void RefreshSendDateTimeOnBusTimer(string InstanceGUID) {
            try {
                int i = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
                if (i > -1) {
                    gatewayUtilities[i].RefreshSendDateTimeOnBusTimer();
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "ReloadCleaningFrigobarAddresses", ex.Message);
            }
        }

        /// <summary>
        /// Stops its own timer, reads each retention period in days from SETTINGS and runs the
        /// cleanup. The finally block rereads the interval and restarts the timer, so a failed
        /// cleanup still schedules the next one and interval changes take effect without a restart.
        /// </summary>
        private void TimerDeleteOldLogs_Elapsed(Object sender, System.Timers.ElapsedEventArgs e) {
            timerDeleteOldLogs.Stop();
            // Defaults when a setting is missing: 15 days for log files; 30 for commands, alarms,
            // logins and black box; 180 for accesses, presences, backups and values; 5 for the
            // all-telegrams log.
            int DaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteLogFile_DaysOlder", "VALUE", 15, true);
            int CommandDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteDeviceCommands_DaysOlder", "VALUE", 30, true);
            int EventDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteLogEvents_DaysOlder", "VALUE", 30, true);
            int LoginDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteLoginHistory_DaysOlder", "VALUE", 30, true);
            int AccessDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteAccessHistory_DaysOlder", "VALUE", 180, true);
            int PresenceDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeletePresenceHistory_DaysOlder", "VALUE", 180, true);
            int StatusesDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteLogAllTelegrams_DaysOlder", "VALUE", 5, true);
            int BackupDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteBackup_DaysOlder", "VALUE", 180, true);
            int BlackBoxDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteBlackBox_DaysOlder", "VALUE", 30, true);
            // The default of 1825 days is about five years.
            int DataProcessedDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteDeleteDataProcessed_DaysOlder", "VALUE", 1825, true);
            bool ValuesHistoryArchiveEnabled = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogTelegrams_EnableArchive", "VALUE", false, true);
            int ValuesHistoryArchiveDaysOlder = 15;
            string ValuesHistoryArchiveDBTable = "";
            // The archive age and table are read only when archiving is enabled. Otherwise the
            // table name stays empty and is passed as empty to the value deletion below.
            if (ValuesHistoryArchiveEnabled) {
                ValuesHistoryArchiveDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogTelegrams_ArchiveDaysOlder", "VALUE", 15, true);
                ValuesHistoryArchiveDBTable = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogTelegrams_ArchiveDBTable", "VALUE", "", true);
            }
            int ValuesHistoryDaysOlder = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteDeviceStates_DaysOlder", "VALUE", 180, true);
            try {
                // The two file cleanups catch their own errors. An exception from any database
                // step after them skips the remaining deletions until the next run.
                DeleteOldLogFile(DaysOlder);
                DeleteOldBackupFile(BackupDaysOlder);
                // Frees SQL Server's system, session and procedure caches before the bulk deletes.
                bigQuery.ExecuteNonQueryRequest("DBCC FREESYSTEMCACHE ('ALL');", 90);
                bigQuery.ExecuteNonQueryRequest("DBCC FREESESSIONCACHE;", 90);
                bigQuery.ExecuteNonQueryRequest("DBCC FREEPROCCACHE;", 90);
                bigQuery.DeleteOldCommandsHistoryRecord(CommandDaysOlder);
                bigQuery.DeleteOldAllTelegramsHistoryRecord(StatusesDaysOlder);
                // Archiving runs before the deletion of old values, and only when a target table
                // is named.
                if (ValuesHistoryArchiveEnabled && ValuesHistoryArchiveDBTable != "") {
                    bigQuery.ArchiveOldValuesHistoryRecord(ValuesHistoryArchiveDBTable, ValuesHistoryArchiveDaysOlder);
                }
                bigQuery.DeleteOldValuesHistoryRecord(ValuesHistoryDaysOlder, ValuesHistoryArchiveDBTable);
                bigQuery.DeleteOldAlarmsHistoryRecord(EventDaysOlder);
                bigQuery.DeleteOldLoginsHistoryRecord(LoginDaysOlder);
                bigQuery.DeleteOldAccessesHistoryRecord(AccessDaysOlder);
                bigQuery.DeleteOldPresencesHistoryRecord(PresenceDaysOlder);
                bigQuery.DeleteOldBlackBoxHistoryRecord(BlackBoxDaysOlder);
                bigQuery.DeleteOldDataProcessedHistoryRecord(DataProcessedDaysOlder);
                bigQuery.DeleteUnusedTimeSlots();
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "TimerDeleteOldLogs_Elapsed", ex.Message);
            }
            finally {
                // The setting is in seconds: the default 3600 gives 3,600,000 ms, one hour between
                // cleanups.
                timerDeleteOldLogs.Interval = 1000 * BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteOldLog_Interval", "VALUE", 3600, true);
                timerDeleteOldLogs.Start();
            }
        }

        /// <summary>
        /// A Days value of 0 or less turns this cleanup off. The folder comes from the LogFullPath
        /// registry value under HKEY_LOCAL_MACHINE, or "." when it is absent. Only top-level *.txt
        /// files last written more than Days days ago are deleted; Days 15 keeps everything written
        /// in the last 15 days.
        /// </summary>
        private void DeleteOldLogFile(int Days) {
            bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old log files...");
            string AppDataBIGLog = "";
            try {
                if (Days > 0) {
                    AppDataBIGLog = BIG.Static.Registry.GetKeyFromReg(@"Software\Melveto\WCS", "LogFullPath", ".", true, "HKEY_LOCAL_MACHINE");
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(AppDataBIGLog);
                    System.IO.FileInfo[] arrFiles = di.GetFiles("*.txt", System.IO.SearchOption.TopDirectoryOnly);
                    for (int i = 0; i < arrFiles.Length; i++) {
                        if (DateTime.Compare(arrFiles[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0) {
                            arrFiles[i].Delete();
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DeleteOldLogFile (PATH='" + AppDataBIGLog + "', RunningAsBig='" + runningAsBIG.ToString() + "')", ex.Message);
            }
        }

        /// <summary>
        /// Runs only when retention is positive and the save folder is set and exists. Only
        /// top-level files whose names contain one of the category markers are candidates, so other
        /// files in that folder are left alone; age is judged by last write time.
        /// </summary>
        private void DeleteOldExportFile() {
            bigLogger.Log(99, "DalsaLix - Deleting " + dailyHistory_SaveOnDisk_RemoveFileDaysOlder.ToString() + " days old export files...");
            try {
                if (dailyHistory_SaveOnDisk_RemoveFileDaysOlder > 0 && dailyHistory_SaveOnDisk_Path.Length > 0 && System.IO.Directory.Exists(dailyHistory_SaveOnDisk_Path)) {
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dailyHistory_SaveOnDisk_Path);
                    System.IO.FileInfo[] arrFiles = di.GetFiles("*.*", System.IO.SearchOption.TopDirectoryOnly);
                    for (int i = 0; i < arrFiles.Length; i++) {
                        if (arrFiles[i].Name.Contains("Accesses.") || arrFiles[i].Name.Contains("Alarms.") || arrFiles[i].Name.Contains("BlackBox.") || arrFiles[i].Name.Contains("Commands.") || arrFiles[i].Name.Contains("Logins.") || arrFiles[i].Name.Contains("Presences.") || arrFiles[i].Name.Contains("Values.")) {
                            // With the default of 120 days, a file last written 121 days ago is
                            // deleted and one written 100 days ago is kept.
                            if (DateTime.Compare(arrFiles[i].LastWriteTime, DateTime.Now.AddDays(-dailyHistory_SaveOnDisk_RemoveFileDaysOlder)) < 0) {
                                arrFiles[i].Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DeleteOldExportFile", ex.Message);
            }
        }

        /// <summary>
        /// Applies the same age rule as DeleteOldLogFile to *.wcs files and then *.big files in the
        /// folder named by BackupManager_BackupPathname. Nothing happens when that setting is empty
        /// or the folder is missing.
        /// </summary>
        private void DeleteOldBackupFile(int Days) {
            bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old backup files...");
            try {
                if (Days > 0) {
                    string AppDataBIGBackup = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackupManager_BackupPathname", "VALUE", "", true);
                    if (AppDataBIGBackup.Length > 0 && System.IO.Directory.Exists(AppDataBIGBackup)) {
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(AppDataBIGBackup);
                        int i = 0;
                        System.IO.FileInfo[] arrFiles = di.GetFiles("*.wcs", System.IO.SearchOption.TopDirectoryOnly);
                        for (; i < arrFiles.Length; i++) {
                            if (DateTime.Compare(arrFiles[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0) {
                                arrFiles[i].Delete();
                            }
                        }
                        i = 0;
                        arrFiles = di.GetFiles("*.big", System.IO.SearchOption.TopDirectoryOnly);
                        for (; i < arrFiles.Length; i++) {
                            if (DateTime.Compare(arrFiles[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0) {
                                arrFiles[i].Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DeleteOldBackupFile", ex.Message);
            }
        }

        /// <summary>
        /// Copies a data process's fields from its database record one by one. A field added to
        /// both types is not carried over unless it is added here too.
        /// </summary>
        private void CopyDataProcessData(BIGDataProcess DataProcess, BIGDataProcessDB DataProcessDB) {
            DataProcess.ID = DataProcessDB.ID;
            DataProcess.Active = DataProcessDB.Active;
            DataProcess.Address = DataProcessDB.Address;
            DataProcess.Deleted = DataProcessDB.Deleted;
            DataProcess.ProcessFunction = DataProcessDB.ProcessFunction;
            DataProcess.ID_Folder = DataProcessDB.ID_Folder;
            DataProcess.ID_Object = DataProcessDB.ID_Object;
            DataProcess.IgnoreMaxValue = DataProcessDB.IgnoreMaxValue;
            DataProcess.IgnoreMinValue = DataProcessDB.IgnoreMinValue;
            DataProcess.InstanceGUID = DataProcessDB.InstanceGUID;
            DataProcess.LastProcessedTimeStamp = DataProcessDB.LastProcessedTimeStamp;
            DataProcess.Name = DataProcessDB.Name;
            DataProcess.ObjectKind = DataProcessDB.ObjectKind;
            DataProcess.ObjectName = DataProcessDB.ObjectName;
            DataProcess.Range = DataProcessDB.Range;
            DataProcess.RangeUM = DataProcessDB.RangeUM;
            DataProcess.Updated = DataProcessDB.Updated;
            DataProcess.OutputVariable = DataProcessDB.OutputVariable;
            DataProcess.Kind = DataProcessDB.Kind;
        }

        private void GenerateOldSumEnergyPeriodGroups() {
        }


        /// <summary>
        /// Starts the load-control handler when one exists; exceptions are logged.
        /// </summary>
        public void StartLoadControl() {
            try {
                if(_BIGLoadControlHandler != null) {
                    _BIGLoadControlHandler.Start();
                }
            } catch(Exception ex) {
                bigLogger.Log(99, GetType().Name, "StartLoadControl", ex.Message);
            }
        }

        private void DalsaLix_EndedCalculatingOldDataProcess(int DataProcessID) {
        }

        /// <summary>
        /// Example: with pending IDs 3 and 5, the end of 3 leaves {5}; the end of 5 empties the
        /// list, which logs the completion line and sets the list to null. An ID not in the list is
        /// ignored.
        /// </summary>
        private void DataProcess_DataProcessInitialElaborationEnded(int DataProcessID) {
            try {
                if (dataProcessIDs != null)
                    if (dataProcessIDs.Contains(DataProcessID))
                        dataProcessIDs.Remove(DataProcessID);
                if (dataProcessIDs == null || dataProcessIDs.Count == 0) {
                    bigLogger.Log(99, "___________________ FINITO");
                    if (dataProcessIDs != null) {
                        dataProcessIDs.Clear();
                        dataProcessIDs = null;
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "DataProcess_DataProcessInitialElaborationEnded", ex.Message);
            }
        }

        /// <summary>
        /// Publishes each result twice. RESERVED_DATA_PROCESSED gets "ID|timestamp|value", so ID 7
        /// and value "12.5" give "7|&lt;timestamp&gt;|12.5". When an output variable is named, that
        /// address also gets the bare value as FLOAT. Both refreshes go to the all-ones GUID at low
        /// priority.
        /// </summary>
        private void OnDataProcessElaboratedEvent(int DataProcessID, DateTime LastProcessedTimeStamp, string Value, string OutputVariable) {
            long MessageID;
            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED", DataProcessID.ToString() + "|" + BIG.Static.BIG.GetTimeStampWelbeRiaFormat(LastProcessedTimeStamp, false) + "|" + Value, 0, "STRING", out MessageID, Priority.prLow, "");
            if (OutputVariable != "") {
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", OutputVariable, Value, 0, "FLOAT", out MessageID, Priority.prLow, "");
            }
        }

        /// <summary>
        /// Completes the take-over request queued by the worker. Under the lock, the first pending
        /// Telegram SOLVE_LATER request whose information equals the alarm logic ID is removed, so
        /// it is notified only once. Outside the lock, every Telegram-enabled notification linked
        /// to the logic sends each receiver a message naming the alarm and, when the chat ID
        /// belongs to a user, that user's name. Nothing happens when no request matches.
        /// </summary>
        private void SendTelegramNotificationOnSolveLaterAlarm(int IDBIGLogic) {
            try {
                IncomingMessageRequestOperation operation = null;
                lock (pendingOperationsOnIncomingMessage) {
                    operation = null;
                    // Convert.ToInt32 runs only on requests that already match the media kind and
                    // request kind, because && stops at the first false condition.
                    int i = pendingOperationsOnIncomingMessage.FindIndex(op => { return (op.mediakind == MediaKind.Telegram && op.operationRequired == IncomingMessageRequestOperationKind.SOLVE_LATER_FROM_TELEGRAM && Convert.ToInt32(op.otherInformations) == IDBIGLogic); });
                    if (i >= 0) {
                        operation = pendingOperationsOnIncomingMessage[i];
                        pendingOperationsOnIncomingMessage.RemoveAt(i);
                    }
                }
                if (operation != null) {
                    BIGLogicDB BIGLogicObj = null;
                    Exception TmpEx = null;
                    bigQuery.GetBIGLogicByID(IDBIGLogic, ref BIGLogicObj, ref TmpEx);
                    List<BIGNotificationDB> lstNotifications = null;
                    // NotificationIDsTrue holds IDs, each followed by "|". "4|7|" loses its last
                    // character and becomes "4,7", giving the filter N.ID IN (4,7). An empty
                    // string skips the lookup.
                    if (BIGLogicObj.NotificationIDsTrue != "" && bigQuery.GetNotificationsByWhere(" N.ID IN (" + BIGLogicObj.NotificationIDsTrue.Substring(0, BIGLogicObj.NotificationIDsTrue.Length - 1).Replace("|", ",") + ")", false, ref lstNotifications, true)) {
                        for (int i1 = 0; i1 < lstNotifications.Count; i1++) {
                            if (lstNotifications[i1].WithTelegram) {
                                // The notification's own receivers, with "|" turned into ";", are
                                // merged with those of its users and user groups, and duplicates
                                // are removed.
                                string[] telegramReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(lstNotifications[i1].ID, lstNotifications[i1].TelegramReceivers.Replace('|', ';'), NotificationKind.Telegram).Split(';');
                                for (int i2 = 0; i2 < telegramReceivers.Length; i2++) {
                                    BIGUserDB BIGUserObj = bigQuery.GetUserByTelegramChatID(operation.messageSender);
                                    string ResponseError = null;
                                    if (BIGUserObj != null) {
                                        bigQuery.SendTelegram(operation.instanceGUID, telegramReceivers[i2], "Allarme " + BIGLogicObj.Description + " preso in visione da " + BIGUserObj.Username, NotificationObjectKind.BIGLogic, Convert.ToInt32(operation.otherInformations), "", ref bigSrv3, ref ResponseError);
                                    }
                                    else {
                                        bigQuery.SendTelegram(operation.instanceGUID, telegramReceivers[i2], "Allarme " + BIGLogicObj.Description + " preso in visione", NotificationObjectKind.BIGLogic, Convert.ToInt32(operation.otherInformations), "", ref bigSrv3, ref ResponseError);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "SendTelegramNotificationOnSolveLaterAlarm", ex.Message);
            }
        }

        /// <summary>
        /// Maps the notification kind to the media kind used to look up the media of users and
        /// groups; kinds without a case use MediaKind.None. The lookup result is appended to
        /// PreviousMediaValues, split on ";", cleared of duplicates and blanks, and rejoined:
        /// "a;b;" plus "b;c" gives "a;b;b;c", then "a;b;c". Errors are logged and ReturnValue is
        /// returned as it stood.
        /// </summary>
        private string GetUsersMediaFromUsersUsersgroupForNotifications(int NotificationID, string PreviousMediaValues, NotificationKind NotificationKind) {
            string ReturnValue = "";
            try {
                MediaKind MediaKind = MediaKind.None;
                switch (NotificationKind) {
                    case NotificationKind.Email:
                        MediaKind = MediaKind.Email;
                        break;
                    case NotificationKind.Mobile:
                        MediaKind = MediaKind.HMI;
                        break;
                    case NotificationKind.SMS:
                        MediaKind = MediaKind.GSM;
                        break;
                    case NotificationKind.Telegram:
                        MediaKind = MediaKind.Telegram;
                        break;
                }
                ReturnValue = PreviousMediaValues + bigQuery.GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, MediaKind);
                string[] ArrTmp = ReturnValue.Split(';').Distinct().ToArray();
                ReturnValue = "";
                for (int i = 0; i < ArrTmp.Length; i++) {
                    if (ArrTmp[i].Trim().Length > 0) {
                        if (ReturnValue.Length > 0) {
                            ReturnValue += ";";
                        }
                        ReturnValue += ArrTmp[i];
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", ex.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Collects the pending Telegram wait-status and SMS requests for this scenario ID. Outside
        /// the lock, each collected request gets a started or an ended message once, tracked in its
        /// status field. Telegram gets a fixed text; SMS gets a suffix chosen from the sender's
        /// phone number.
        /// </summary>
        public void UpdateScenarioRunningExecution(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState) {
            try {
                List<IncomingMessageRequestOperation> operations = null;
                lock (pendingOperationsOnIncomingMessage) {
                    operations = null;
                    operations = pendingOperationsOnIncomingMessage.FindAll(delegate (IncomingMessageRequestOperation op) {
                        if (op.mediakind == MediaKind.Telegram || op.mediakind == MediaKind.GSM) {
                            if (op.operationRequired == IncomingMessageRequestOperationKind.SCENARIO_FROM_TELEGRAM_WAIT_STATUS || op.operationRequired == IncomingMessageRequestOperationKind.SCENARIO_FROM_SMS) {
                                // otherInformations must hold an integer here. A non-numeric value
                                // throws inside FindAll, and the whole update is logged and
                                // skipped.
                                return Convert.ToInt32(op.otherInformations) == ScenarioDBID;
                            }
                        }
                        return false;
                    });
                    // When the scenario is no longer running, the collected requests leave pending
                    // inside the same lock, so a concurrent update cannot collect them again.
                    if (operations.Count >= 0 && !RunningState) {
                        for (int i = 0; i < operations.Count; i++) {
                            pendingOperationsOnIncomingMessage.Remove(operations[i]);
                        }
                    }
                }
                if (operations != null) {
                    BIGScenarioDB ScenarioObj = null;
                    Exception TmpEx = null;
                    bigQuery.GetScenarioByID(ScenarioDBID, ref ScenarioObj, ref TmpEx);
                    if (RunningState) {
                        foreach (IncomingMessageRequestOperation operation in operations) {
                            // A request already marked Started is skipped, so repeated running
                            // notifications do not resend the message.
                            if (operation.status != ScenarioStatus.Started) {
                                operation.status = ScenarioStatus.Started;
                                string ResponseError = null;
                                if (operation.mediakind == MediaKind.Telegram) {
                                    bigQuery.SendTelegram(operation.instanceGUID, operation.messageSender, ScenarioObj.Name + " in esecuzione/executing", NotificationObjectKind.Scenario, Convert.ToInt32(operation.otherInformations), "", ref bigSrv3, ref ResponseError);
                                }
                                else if (operation.mediakind == MediaKind.GSM) {
                                    bigQuery.SendSMS(operation.instanceGUID, operation.messageSender, ScenarioObj.Name + GetStringOnNumber(operation.messageSender, Messages.ScenarioStarted), "", ref bigSrv3, ref ResponseError);
                                }
                            }
                        }
                    }
                    else {
                        foreach (IncomingMessageRequestOperation operation in operations) {
                            if (operation.status != ScenarioStatus.Ended) {
                                operation.status = ScenarioStatus.Ended;
                                string ResponseError = null;
                                if (operation.mediakind == MediaKind.Telegram) {
                                    bigQuery.SendTelegram(operation.instanceGUID, operation.messageSender, ScenarioObj.Name + " esecuzione completata/execution ended", NotificationObjectKind.Scenario, Convert.ToInt32(operation.otherInformations), "", ref bigSrv3, ref ResponseError);
                                }
                                else if (operation.mediakind == MediaKind.GSM) {
                                    bigQuery.SendSMS(operation.instanceGUID, operation.messageSender, ScenarioObj.Name + GetStringOnNumber(operation.messageSender, Messages.ScenarioEnded), "", ref bigSrv3, ref ResponseError);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                bigLogger.Log(99, GetType().Name, "UpdateScenarioRunningExecution", ex.Message);
            }
        }

        /// <summary>
        /// Parses the number with "IT" as the default region, so a number without an international
        /// prefix is read as Italian. The parse is outside the try, so a malformed number throws to
        /// the caller. Example: a number starting +34 with ScenarioEnded returns " finalizada".
        /// Country codes other than 33, 39 and 34 get the English text. The result starts with a
        /// space because callers append it to a scenario name.
        /// </summary>
        public string GetStringOnNumber(string PhoneNumberInput, Messages Message) {
            string ReturnValue = "";
            if (phoneUtil == null) {
                phoneUtil = PhoneNumberUtil.GetInstance();
            }
            PhoneNumber phoneNumberProto = phoneUtil.Parse(PhoneNumberInput, "IT");
            try {

                switch (Message) {
                    case Messages.ScenarioStarted:
                        switch (phoneNumberProto.CountryCode) {
                            case 33: //France
                                ReturnValue = " de course";
                                break;
                            case 39: //Italy
                                ReturnValue = " in esecuzione";
                                break;
                            case 34: //Spain
                                ReturnValue = " de carrera";
                                break;
                            default:
                                ReturnValue = " executing";
                                break;
                        }
                        break;
                    case Messages.ScenarioEnded:
                        switch (phoneNumberProto.CountryCode) {
                            case 33: //France
                                ReturnValue = " terminée";
                                break;
                            case 39: //Italy
                                ReturnValue = " terminata";
                                break;
                            case 34: //Spain
                                ReturnValue = " finalizada";
                                break;
                            default:
                                ReturnValue = " ended";
                                break;
                        }
                        break;
                    case Messages.ScenarioNotFound:
                        switch (phoneNumberProto.CountryCode) {
                            case 33: //France
                                ReturnValue = " incorrect, contactez l'assistance";
                                break;
                            case 39: //Italy
                                ReturnValue = " non corretto, contattare assistenza";
                                break;
                            case 34: //Spain
                                ReturnValue = " incorrecto, asistencia de contacto";
                                break;
                            default:
                                ReturnValue = " uncorrect, contact assistance";
                                break;
                        }
                        break;
                }

            }
            catch (Exception) {

                throw;
            }
            return ReturnValue;
        }

        /// <summary>
        /// One queued or pending request built from an incoming message. messageSender is a
        /// Telegram chat ID or a phone number. otherInformations is a scenario ID or an alarm logic
        /// ID stored as text and parsed with Convert.ToInt32 where it is matched. instanceGUID is
        /// the gateway that received the message, which replies are sent through. status records
        /// which scenario notification was last sent.
        /// </summary>
        private class IncomingMessageRequestOperation {
            public MediaKind mediakind;
            public string messageSender = "";
            public IncomingMessageRequestOperationKind operationRequired;
            public string otherInformations = "";
            public string instanceGUID = "";
            public ScenarioStatus status = ScenarioStatus.Unknown;

            public IncomingMessageRequestOperation(MediaKind Kind, string Sender, IncomingMessageRequestOperationKind Operation, string Info, string InstanceGUID) {
                this.mediakind = Kind;
                this.messageSender = Sender;
                this.operationRequired = Operation;
                this.otherInformations = Info;
                this.instanceGUID = InstanceGUID;
            }
        }

    }
}

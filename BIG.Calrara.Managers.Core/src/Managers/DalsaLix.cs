/*
 * Runs a service manager that reads its behaviour from the SETTINGS table, wraps each connected
 * server gateway in a GatewayUtility, and drives the timers, planning handlers and message worker
 * built around them. The constructor loads settings and the log-cleanup timer. Start then rebuilds
 * the gateway list, loads data processes, weekly planning and load control, starts the
 * incoming-message thread and finally all timers. Stop undoes these in roughly reverse order. The
 * worker thread takes one queued incoming message per second and turns IM and Telegram requests
 * into Refresh calls on reserved addresses of the fixed GUID instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PhoneNumbers;
using BIG.Calrara.Libraries.Classes;
using BIG.Static;

namespace BIG.Calrara.Managers
{
    public partial class DalsaLix
    {
        #region Fields

        /// <summary>
        /// Elapsed goes to TimerDeleteOldLogs_Elapsed. The interval is set once in the constructor,
        /// and the timer is started by TimerStart and stopped by TimerStop.
        /// </summary>
        private System.Timers.Timer timerDeleteOldLogs;
        private Shared.Classes.Logger bigLogger;
        private BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Started only when dailyHistory_EMail is true, in both the TimerDailyHistoryEMail case
        /// and the AllTimers case of TimerStart.
        /// </summary>
        private System.Timers.Timer timerDailyHistory;
        private int lastDayDailyHistoryRun = 255;
        /// <summary>
        /// Rebuilt from scratch on each Start and set to null by Stop, so readers here check for
        /// null before looping. Volatile covers only the reference, not the list's contents.
        /// </summary>
        private volatile List<GatewayUtility> gatewayUtilities;
        /// <summary>
        /// Created empty in the constructor, then emptied and dropped by Dispose.
        /// </summary>
        private List<string> arrayWeeklyPlanningCommands;
        private List<string> arrayRestoreAddressFromDB;
        /// <summary>
        /// Loaded by the RunningAsBIG setter when the flag is turned off and the list is still
        /// null.
        /// </summary>
        private List<Database.Classes.BIGReaderHolderDateTimeAlarmAddress> listReaderHolderDateTimeAlarmAddress;
        /// <summary>
        /// Queue of incoming requests, consumed first-in first-out by
        /// ExecuteIncomingMessageOperationRequest, which removes from index 0 under a lock on this
        /// list. StartIncomingMessageRequestOperation replaces it with a new empty list.
        /// </summary>
        private List<IncomingMessageRequestOperation> listIncomingMessageToHandle;
        /// <summary>
        /// Requests already forwarded to the server with a Refresh. Each one is added under a lock
        /// on this list just before its Refresh call.
        /// </summary>
        private List<IncomingMessageRequestOperation> pendingOperationsOnIncomingMessage;
        private PhoneNumberUtil phoneUtil;

        //Parametri relativi a configurazione comportamento messaggi di errore Control Access, configurabili da db tab settings
        private int maxSendAccessControlFailedOperationAttempts = 3;
        /// <summary>
        /// The access-control values (max attempts 3, then waits 1, 120 and 5) serve as fallbacks
        /// when the constructor reads SETTINGS. They are copied into a GatewayUtility only when
        /// Start creates it.
        /// </summary>
        private int waitAfterSendAccessControlFailedOperation = 1;
        private int waitCheckAccessControlFailedOperaration = 120;
        private int waitAccessControlFailedOperationResponse = 5;

        /// <summary>
        /// The Other counterparts, with defaults 3, 50, 120 and 5, are reread by
        /// LoadOtherFailedOperationConfig, which also pushes them into GatewayUtility instances
        /// that already exist.
        /// </summary>
        private int maxSendOtherFailedOperationAttempts = 3;
        private int waitAfterSendOtherFailedOperation = 50;
        private int waitCheckOtherFailedOperaration = 120;
        private int waitOtherFailedOperationResponse = 5;

        /// <summary>
        /// Backing field of RunningAsBIG, handed to each GatewayUtility constructor in Start.
        /// </summary>
        private bool runningAsBIG = true;

        #region Email
        /// <summary>
        /// Filled by LoadEMailParameters from the EMail_ settings. A missing row yields an empty
        /// string, port 0 or SSL off.
        /// </summary>
        private volatile string emailServer = "";
        private volatile int emailServerPort;
        private volatile string emailSMTPUser = "";
        private volatile string emailSMTPPassword = "";
        private volatile string emailSenderMail = "";
        private volatile string emailSenderName = "";
        private volatile bool emailEnableSSL;
        #endregion
        
        #region Daily History
        /// <summary>
        /// Of these daily history options, dailyHistory_EMail decides whether TimerStart starts
        /// timerDailyHistory.
        /// </summary>
        private volatile bool dailyHistory;
        private volatile Static.Enum.ExportFormat dailyHistory_ExportFormat;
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
        private volatile bool dailyHistory_ExportInProgress;
        #endregion
        
        #region Weekly planning
        /// <summary>
        /// Its OnExecuteCoomandRequest event feeds OnExecuteComandRequest, so planned commands
        /// become server Write calls. Stop detaches that handler and calls Destroy.
        /// </summary>
        private Libraries.Classes.BIGWeeklyPlanningHandler _BIGWeeklyPlanningHandler;
        /// <summary>
        /// Its OnExecuteCommandRequest event feeds OnRefreshAddressRequest, so its commands become
        /// Refresh calls rather than Write calls. Stop detaches it and calls Destroy.
        /// </summary>
        private BIGLoadControlHandler _BIGLoadControlHandler;
        #endregion

        /// <summary>
        /// Cleared and then set to null by Stop.
        /// </summary>
        private volatile List<int> dataProcessIDs = new List<int>();

        private bool calculatingOldSumFolders = false;
        //Lista di liste, ogni sublist sono lo stackview settato nelle advanced setting
        private volatile Dictionary<int, List<string>> energyPeriodFolderAddresses;
        private volatile Dictionary<string, int> energyPeriodAddressToFolder;

        /// <summary>
        /// Worker thread for incoming messages. Its loop runs only while this field is non-null and
        /// alive, so Stop setting it to null ends the loop at the next check.
        /// </summary>
        private volatile Thread executeIncomingMessageOperation;
        #endregion

        int minutesLimitHour = 0;
        int minutesLimitDay = 0;
        int minutesLimitWeek = 0;
        int minutesLimitMonth = 0;
        int minutesLimitYear = 0;

        #region Properties
        /// <summary>
        /// Setting the flag copies it into every current GatewayUtility. Switching it to false also
        /// loads listReaderHolderDateTimeAlarmAddress, but only while that list is still null, so
        /// later toggles reuse the loaded list.
        /// </summary>
        public bool RunningAsBIG
        {
            get { return runningAsBIG; }
            set
            {
                runningAsBIG = value;

                if (gatewayUtilities != null)
                {
                    for (int i = 0; i < gatewayUtilities.Count; i++)
                    {
                        gatewayUtilities[i].RunningAsBIG = runningAsBIG;
                    }
                }

                if (!runningAsBIG && listReaderHolderDateTimeAlarmAddress == null)
                {
                    bigQuery.GetMelvetoWCSReaderHolderDateTimeAlarmAddress(out listReaderHolderDateTimeAlarmAddress);
                }
            }
        }
        #endregion

        #region Manager methods
        /// <summary>
        /// Returns false if any step throws. The exception message is logged, the steps after the
        /// failing one are skipped, and whatever was already built stays in place.
        /// </summary>
        public bool Start()
        {
            bool result = true;

            try
            {
                bigLogger.Log(99, "DalsaLix - Service Starting...");
                bigLogger.Log(99, "DalsaLix - Starting all timers...");

                // cancellazione parametri DB che non servono piu
                Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_MakePeriodicalRead");
                // These deletions run on every Start, so a row re-added under any of these three
                // names is removed again at the next start.
                Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogAllTelegrams");
                Static.DB.DeleteDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AddressServiceRead_Interval");

                if (gatewayUtilities != null)
                {
                    gatewayUtilities.Clear();
                }

                // The list is always replaced with a new empty one, so each gateway gets a fresh
                // GatewayUtility on every Start.
                gatewayUtilities = null;
                gatewayUtilities = new List<GatewayUtility>();

                int found;
                found = -1;

                for (int i = 0; i < bigSrv3.GatewayCount; i++)
                {
                    // Gateways with the fixed all-ones GUID and gateways that are not connected
                    // get no utility. For example, with three gateways of which one is
                    // disconnected, two utilities are created.
                    if (bigSrv3.Gateway(i).GUID != "11111111-1111-1111-1111-111111111111" &&
                        bigSrv3.Gateway(i).DeviceConnected)
                    {
                        if (gatewayUtilities == null)
                        {
                            gatewayUtilities = new List<GatewayUtility>();
                        }

                        // Because the list starts empty in this call, a match is found only when
                        // an earlier index in this same loop already added a utility with the same
                        // GUID. FindIndex runs synchronously, so the lambda reads the current i.
                        found = gatewayUtilities.FindIndex((gat) => gat.InstanceGUID == bigSrv3.Gateway(i).GUID);

                        if (found > -1)
                        {
                            gatewayUtilities[found].RefreshTimer();

                            // For a matched utility, each resend of failed operations starts only
                            // if that kind is not already executing, so the two kinds run
                            // independently.
                            if (!gatewayUtilities[found].ExecutingSendAccessControl)
                            {
                                gatewayUtilities[found].SendAccessControlFailedOperationOnBus();
                            }

                            if (!gatewayUtilities[found].ExecutingSendOther)
                            {
                                gatewayUtilities[found].SendOtherFailedOperationOnBus();
                            }
                        }
                        else
                        {
                            // The utility receives the manager's logger, query and server fields
                            // by ref, so it shares the same instances.
                            gatewayUtilities.Add(new GatewayUtility(
                                                        runningAsBIG,
                                                        bigSrv3.Gateway(i).GUID,
                                                        ref this.bigLogger,
                                                        ref this.bigQuery,
                                                        ref this.bigSrv3));

                            // Thresholds are copied before RefreshTimer and the first send, so the
                            // first cycle already uses the values read from SETTINGS.
                            gatewayUtilities[gatewayUtilities.Count - 1].MaxSendAccessControlFailedOperationAttempts = maxSendAccessControlFailedOperationAttempts;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendAccessControlFailedOperation = waitAfterSendAccessControlFailedOperation;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckAccessControlFailedOperation = waitCheckAccessControlFailedOperaration;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAccessControlFailedOperationResponse = waitAccessControlFailedOperationResponse;

                            gatewayUtilities[gatewayUtilities.Count - 1].MaxSendOtherFailedOperationAttempts = maxSendOtherFailedOperationAttempts;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendOtherFailedOperation = waitAfterSendOtherFailedOperation;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckOtherFailedOperation = waitCheckOtherFailedOperaration;
                            gatewayUtilities[gatewayUtilities.Count - 1].WaitOtherFailedOperationResponse = waitOtherFailedOperationResponse;

                            gatewayUtilities[gatewayUtilities.Count - 1].RefreshTimer();
                            // A new utility starts only the access-control resend here. The other
                            // kind is triggered only on the matched path above.
                            gatewayUtilities[gatewayUtilities.Count - 1].SendAccessControlFailedOperationOnBus();
                        }                        
                    }
                }

                // These loads come before TimerStart, which starts whatever listDataProcess holds
                // at that moment.
                LoadBIGDataProcessFromDB();
                LoadEnergyPeriodGroupsConfiguration();
                GenerateOldSumEnergyPeriodGroups();

                //weekly planning su C#
                LoadWeeklyPlanning(false);

                //carico la lista di load control da gestire (solo address e funzione)
                LoadControl(false);

                // Resets both message lists before the timers start. The worker thread is created
                // or started only when needed.
                StartIncomingMessageRequestOperation();

                // Started last, after gateways, data processes, planning and load control are in
                // place.
                TimerStart(TimerName.AllTimers);

                bigLogger.Log(99, "DalsaLix - Service Started.");
            }
            catch (Exception ex)
            {
                result = false;
                bigLogger.Log(99, this.GetType().Name, "DalsaLix.Start", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Writes Value to Address on the given instance. The request id is discarded and failures
        /// are only logged, so the event source gets no result.
        /// </summary>
        private void OnExecuteComandRequest(string InstanceGUID, string Address, string Value)
        {
            try
            {
                long writeReqId;
                bigSrv3.Write(InstanceGUID, Address, Value, 0, out writeReqId);
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "DalsaLix.OnExecuteComandRequest", ex.Message);
            }
        }

        /// <summary>
        /// Asks the server to refresh Address with Value, passing an empty type string. The request
        /// id is discarded and failures are only logged.
        /// </summary>
        private void OnRefreshAddressRequest(string InstanceGUID, string Address, string Value)
        {
            try
            { 
                long readReqId;

                bigSrv3.Refresh(InstanceGUID, Address, Value, 0, "", out readReqId);
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "DalsaLix.OnExecuteComandRequest", ex.Message);
            }
        }

        /// <summary>
        /// Timers are stopped first, before the worker thread, the planning handlers and the
        /// gateway list are torn down. Returns false only if something outside the inner thread
        /// block throws.
        /// </summary>
        public bool Stop()
        {
            bool result = true;

            try
            {
                bigLogger.Log(99, "DalsaLix - Service Stopping...");
                bigLogger.Log(99, "DalsaLix - Stopping all timers");
                TimerStop(TimerName.AllTimers);

                if (dataProcessIDs != null)
                {
                    dataProcessIDs.Clear();
                }

                dataProcessIDs = null;

                // Any exception from Abort is swallowed. The finally block clears the field
                // whatever happens, which also makes the worker's loop condition false.
                try
                {
                    if (executeIncomingMessageOperation != null)
                        executeIncomingMessageOperation.Abort();
                }
                catch { }
                finally
                {
                    executeIncomingMessageOperation = null;
                }
  
                if(_BIGWeeklyPlanningHandler != null)
                {
                    // The handler is detached before Destroy, so any command raised during or
                    // after destruction no longer reaches OnExecuteComandRequest.
                    _BIGWeeklyPlanningHandler.OnExecuteCoomandRequest -= OnExecuteComandRequest;
                    _BIGWeeklyPlanningHandler.Destroy();
                }

                if(_BIGLoadControlHandler != null)
                {
                    _BIGLoadControlHandler.OnExecuteCommandRequest -= OnRefreshAddressRequest;
                    _BIGLoadControlHandler.Destroy();
                }
                
                
                if (gatewayUtilities != null)
                {
                    gatewayUtilities.Clear();
                }

                gatewayUtilities = null;
                bigLogger.Log(99, "DalsaLix - Service Stopped.");
            }
            catch (Exception ex)
            {
                result = false;
                bigLogger.Log(99, this.GetType().Name, "DalsaLix.Stop", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Each call replaces both lists with new empty ones, dropping queued and pending requests.
        /// A thread is created only when the field is null (first call, or after Stop). ThreadState
        /// is a flags value, and the thread is started only while its Unstarted bit is set, so a
        /// second call does not start a running thread again.
        /// </summary>
        public void StartIncomingMessageRequestOperation()
        {
            pendingOperationsOnIncomingMessage = new List<IncomingMessageRequestOperation>();
            listIncomingMessageToHandle = new List<IncomingMessageRequestOperation>();

            if (executeIncomingMessageOperation == null)
                executeIncomingMessageOperation = new Thread(ExecuteIncomingMessageOperationRequest);

            if ((executeIncomingMessageOperation.ThreadState & ThreadState.Unstarted) != 0)
                executeIncomingMessageOperation.Start();
        }

        /// <summary>
        /// Each pass takes at most one request off the head of listIncomingMessageToHandle and then
        /// sleeps one second, so ten queued requests take about ten seconds to drain. The outer
        /// catch covers failures outside the loop, after which the thread ends.
        /// </summary>
        private void ExecuteIncomingMessageOperationRequest()
        {           
            try
            {
                if (listIncomingMessageToHandle == null)
                    listIncomingMessageToHandle = new List<IncomingMessageRequestOperation>();


                while (executeIncomingMessageOperation != null && executeIncomingMessageOperation.IsAlive)
                {
                    try
                    {
                        // The unlocked count check only skips the lock when the list is empty. The
                        // count is checked again inside the lock, because the list can change
                        // between the two checks.
                        if (listIncomingMessageToHandle != null && listIncomingMessageToHandle.Count > 0)
                        {
                            IncomingMessageRequestOperation incomingMessageToHandle = null;
                            lock (listIncomingMessageToHandle)
                            {
                                if (listIncomingMessageToHandle.Count > 0)
                                {
                                    incomingMessageToHandle = listIncomingMessageToHandle[0];
                                    listIncomingMessageToHandle.RemoveAt(0);
                                }
                                else
                                {
                                    incomingMessageToHandle = null;
                                }
                            }

                            if (incomingMessageToHandle != null)
                            {
                                long writeReqId;

                                // NotSpecified and SMS requests are dequeued and dropped without
                                // any action.
                                switch (incomingMessageToHandle.mediakind)
                                {
                                    case Static.Enum.MediaKind.NotSpecified:
                                    case Static.Enum.MediaKind.SMS:
                                        break;
                                    case Static.Enum.MediaKind.IM:
                                        // For IM, only RunScenario is acted on. The request is
                                        // recorded as pending, and otherInformations is sent as a
                                        // STRING Refresh to RESERVED_SCENARIO_EXECUTE on the fixed
                                        // GUID instance at low priority.
                                        if (incomingMessageToHandle.operationRequired == Static.Enum.IncomingMessageRequestOperationKind.RunScenario)
                                        {
                                            lock (pendingOperationsOnIncomingMessage)
                                            {
                                                pendingOperationsOnIncomingMessage.Add(incomingMessageToHandle);
                                            }

                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", incomingMessageToHandle.otherInformations, 0, "STRING", out writeReqId, BIGServer3.Priority.prLow, "srvBIGOmnia");
                                        }
                                        break;
                                    case Static.Enum.MediaKind.Telegram:

                                        switch (incomingMessageToHandle.operationRequired)
                                        {
                                            // Scenario command acknowledgements are dequeued with
                                            // no further action.
                                            case Static.Enum.IncomingMessageRequestOperationKind.ScenarioCommandAck:
                                                break;
                                            case Static.Enum.IncomingMessageRequestOperationKind.SMSConfirmWorkingOver:
                                                lock (pendingOperationsOnIncomingMessage)
                                                {
                                                    pendingOperationsOnIncomingMessage.Add(incomingMessageToHandle);
                                                }

                                                // The event string starts with -1 followed by
                                                // otherInformations. The sender part is appended
                                                // below.
                                                string evt = "-1|" + incomingMessageToHandle.otherInformations;
                                                List<Database.Classes.BIGUsersMediaDB> usersMediaList = null;
                                                // A null sender becomes empty and each single quote
                                                // is doubled, because the value is placed inside a
                                                // quoted literal in the WHERE clause that follows.
                                                string safeSender = (incomingMessageToHandle.messageSender ?? "").Replace("'", "''");

                                                //Recupero Smartphone del sender del messaggio
                                                if (bigQuery.GetUsersMediaByWhereClause(" ID_MEDIA IN (SELECT ID FROM MEDIA WHERE PROPERTY_1='" + safeSender + "')", out usersMediaList))
                                                {
                                                    Database.Classes.BIGUserDB tempUserDB = null;
                                                    // Only the first media row is used. Example:
                                                    // otherInformations 42, sender 123 and a user named
                                                    // op gives -1|42|op|Telegram: ChatID:123|Telegram.
                                                    // With no media match it gives -1|42|Telegram:ChatID
                                                    // 123||Telegram, with an empty user field. If the
                                                    // media query succeeds but GetUserByID fails, evt
                                                    // stays -1|42.
                                                    if (bigQuery.GetUserByID(usersMediaList[0].IDUser, out tempUserDB))
                                                        evt += "|" + tempUserDB.Username + "|Telegram: ChatID:" + incomingMessageToHandle.messageSender + "|Telegram";
                                                }
                                                else
                                                    evt += "|Telegram:ChatID " + incomingMessageToHandle.messageSender + "||Telegram";

                                                // The event is sent even when no user was found,
                                                // using the same fixed instance and low priority as
                                                // the scenario requests.
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_WORKINGOVER", evt, 0, "STRING", out writeReqId, BIGServer3.Priority.prLow, "srvBIGOmnia");

                                                break;
                                            case Static.Enum.IncomingMessageRequestOperationKind.RunScenario:
                                                lock (pendingOperationsOnIncomingMessage)
                                                {
                                                    pendingOperationsOnIncomingMessage.Add(incomingMessageToHandle);
                                                }

                                                // Same path as the IM RunScenario case: recorded as
                                                // pending, then otherInformations is sent to
                                                // RESERVED_SCENARIO_EXECUTE.
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", incomingMessageToHandle.otherInformations, 0, "STRING", out writeReqId, BIGServer3.Priority.prLow, "srvBIGOmnia");

                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    default:
                                        break;


                                }
                            }
                        }  
                    }
                    catch (Exception ex)
                    {
                        // An error inside one pass is logged and the loop continues. The finally
                        // block still sleeps one second, so a repeating error is logged at most
                        // about once per second.
                        if (bigLogger != null)
                        {
                            bigLogger.Log(99, this.GetType().Name, "ExecuteIncomingMessageOperationRequest (inside WHILE ExecuteIncomingMessageOperationRequest.IsAlive)", ex.Message);
                        }
                    }
                    finally
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    
                }

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "ExecuteIncomingMessageOperationRequest ", ex.Message);
                }
            }           
        }

       

        /// <summary>
        /// Stop runs first, then the two command lists are emptied and dropped. bigLogger must
        /// still be non-null for the final log line.
        /// </summary>
        public void Dispose()
        {
            Stop();

            if (arrayWeeklyPlanningCommands != null)
            {
                arrayWeeklyPlanningCommands.Clear();
            }

            arrayWeeklyPlanningCommands = null;

            if (arrayRestoreAddressFromDB != null)
            {
                arrayRestoreAddressFromDB.Clear();
            }

            arrayRestoreAddressFromDB = null;

            bigLogger.Log(99, "DalsaLix - Service Disposed.");
        }
        #endregion

        #region Timer methods
        /// <summary>
        /// Starts one group of timers, or every group with AllTimers. Exceptions are logged, and a
        /// throw in AllTimers skips the starts that follow it in that call.
        /// </summary>
        private void TimerStart(TimerName Timer)
        {
            try
            {
                switch (Timer)
                {
                    case TimerName.TimerDailyHistoryEMail:
                        if (dailyHistory_EMail)
                        {
                            timerDailyHistory.Start();
                        }
                        break;
                    case TimerName.TimerDeleteOldLogs:
                        timerDeleteOldLogs.Start();
                        break;
                    case TimerName.TimerMasterDateTime:
                        for (int i = 0; i < gatewayUtilities.Count; i++)
                        {
                            gatewayUtilities[i].Start();
                        }
                        break;
                    case TimerName.TimerDataProcess:
                        if (listDataProcess != null)
                        {
                            for (int i = 0; i < listDataProcess.Count; i++)
                            {
                                listDataProcess[i].Start();
                            }
                        }
                        break;
                    case TimerName.AllTimers:
                        timerDeleteOldLogs.Start();
                        if (gatewayUtilities != null)
                        {
                            for (int i = 0; i < gatewayUtilities.Count; i++)
                            {
                                gatewayUtilities[i].Start();
                            }
                        }

                        if (listDataProcess != null)
                        {
                            for (int i = 0; i < listDataProcess.Count; i++)
                            {
                                listDataProcess[i].Start();
                            }
                        }
                        if (dailyHistory_EMail)
                        {
                            timerDailyHistory.Start();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "TimerStart", ex.Message);
            }
        }

        /// <summary>
        /// Every case checks for null before stopping, so a call after Stop or before Start does
        /// nothing for the parts that are missing.
        /// </summary>
        private void TimerStop(TimerName Timer)
        {
            try
            {
                switch (Timer)
                {
                    case TimerName.TimerDailyHistoryEMail:
                        if (timerDailyHistory != null)
                        {
                            timerDailyHistory.Stop();
                        }
                        break;
                    case TimerName.TimerDeleteOldLogs:
                        if (timerDeleteOldLogs != null)
                        {
                            timerDeleteOldLogs.Stop();
                        }
                        break;
                    case TimerName.TimerMasterDateTime:
                        if (gatewayUtilities != null)
                        {
                            for (int i = 0; i < gatewayUtilities.Count; i++)
                            {
                                gatewayUtilities[i].Stop();
                            }
                        }
                        break;
                    case TimerName.TimerDataProcess:
                        if (listDataProcess != null)
                        {
                            for (int i = 0; i < listDataProcess.Count; i++)
                            {
                                // The two data-process event handlers are detached before each
                                // Stop, so a stopped process no longer calls back into this class
                                // through these events.
                                listDataProcess[i].DataProcessInitialElaborationEnded -= DataProcess_DataProcessInitialElaborationEnded;
                                listDataProcess[i].EndedCalculatingOldDataProcess -= DalsaLix_EndedCalculatingOldDataProcess;
                                listDataProcess[i].Stop();
                            }
                        }
                        break;
                    case TimerName.AllTimers:
                        if (timerDailyHistory != null)
                        {
                            timerDailyHistory.Stop();
                        }

                        if (timerDeleteOldLogs != null)
                        {
                            timerDeleteOldLogs.Stop();
                        }

                        if (gatewayUtilities != null)
                        {
                            for (int i = 0; i < gatewayUtilities.Count; i++)
                            {
                                gatewayUtilities[i].Stop();
                            }
                        }

                        if (listDataProcess != null)
                        {
                            for (int i = 0; i < listDataProcess.Count; i++)
                            {
                                listDataProcess[i].DataProcessInitialElaborationEnded -= DataProcess_DataProcessInitialElaborationEnded;
                                listDataProcess[i].EndedCalculatingOldDataProcess -= DalsaLix_EndedCalculatingOldDataProcess;
                                listDataProcess[i].Stop();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "TimerStop", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// bigQuery is assigned before any SETTINGS read that uses its connection string. No
        /// gateway utilities exist yet, so LoadOtherFailedOperationConfig only sets the fields
        /// here.
        /// </summary>
        public DalsaLix(ref Shared.Classes.Logger BIGLogger, ref Database.BIGQuery BIGQuery, ref BIGServer3.BIGServer BIGServer3)
        {
            // Takes the shared libphonenumber PhoneNumberUtil instance.
            phoneUtil = PhoneNumberUtil.GetInstance();

            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigLogger.Log(99, "DalsaLix - DalsaLix new instance:");
            
            bigQuery = BIGQuery;

            this.arrayWeeklyPlanningCommands = new List<string>();

            this.arrayRestoreAddressFromDB = new List<string>();

            timerDeleteOldLogs = new System.Timers.Timer();

            // The setting is in seconds, 3600 when absent, and is turned into milliseconds: 3600
            // gives 3600000. It is only divided back by 1000 for the log line at the end of this
            // constructor.
            int miliSecondDeleteOldLog = 1000 * Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_DeleteOldLog_Interval", "VALUE", 3600);
            
            // Metto un intervallo più piccolo nel caso ci siano più di tremila Log da cancellare in una sola volta.
            timerDeleteOldLogs.Interval =  30000;
            timerDeleteOldLogs.Elapsed += TimerDeleteOldLogs_Elapsed;

            lastDayDailyHistoryRun = 255;

            LoadEMailParameters();
            LoadExportDailyHistoryParameters();

            #region Access
            // Each value is read with its current field value as the fallback, so missing rows
            // keep the defaults.
            this.maxSendAccessControlFailedOperationAttempts = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_MaxAttempts", "VALUE", this.maxSendAccessControlFailedOperationAttempts);
            this.waitAfterSendAccessControlFailedOperation = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitAfterWrite", "VALUE", this.waitAfterSendAccessControlFailedOperation);
            this.waitCheckAccessControlFailedOperaration = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitCheck", "VALUE", this.waitCheckAccessControlFailedOperaration);
            this.waitAccessControlFailedOperationResponse = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_AccessControlFailedOperation_WaitResponse", "VALUE", this.waitAccessControlFailedOperationResponse);
            #endregion

            #region Other
            this.LoadOtherFailedOperationConfig();
            #endregion

            bigLogger.Log(99, "               - timerDeleteOldLogs.Interval:                  " + (miliSecondDeleteOldLog / 1000) + " s");
        }

        #region Configurazione Managers

        /// <summary>
        /// Rereads the four Other retry values, using the current values as fallbacks, and copies
        /// them into every existing GatewayUtility. Calling it after Start therefore applies new
        /// settings to running gateways, unlike the access-control values, which reach a
        /// GatewayUtility only when Start creates it.
        /// </summary>
        public void LoadOtherFailedOperationConfig()
        {
            #region Other
            this.maxSendOtherFailedOperationAttempts = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_MaxAttempts", "VALUE", this.maxSendOtherFailedOperationAttempts);
            this.waitAfterSendOtherFailedOperation = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitAfterWrite", "VALUE", this.waitAfterSendOtherFailedOperation);
            this.waitCheckOtherFailedOperaration = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitCheck", "VALUE", this.waitCheckOtherFailedOperaration);
            this.waitOtherFailedOperationResponse = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_OtherFailedOperation_WaitResponse", "VALUE", this.waitOtherFailedOperationResponse);

            if (gatewayUtilities != null && gatewayUtilities.Count() > 0)
            {
                for (int i = 0; i < gatewayUtilities.Count(); i++)
                {
                    gatewayUtilities[i].MaxSendOtherFailedOperationAttempts = this.maxSendOtherFailedOperationAttempts;
                    gatewayUtilities[i].WaitAfterSendOtherFailedOperation = this.waitAfterSendOtherFailedOperation;
                    gatewayUtilities[i].WaitCheckOtherFailedOperation = this.waitCheckOtherFailedOperaration;
                    gatewayUtilities[i].WaitOtherFailedOperationResponse = this.waitOtherFailedOperationResponse;
                }
            }

            #endregion
        }

        /// <summary>
        /// Reads the SMTP settings into volatile fields, so other threads see the latest values.
        /// Each missing setting falls back to an empty string, port 0 or SSL off.
        /// </summary>
        public void LoadEMailParameters()
        {
            emailServer = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_Server", "VALUE", "");
            emailServerPort = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_ServerPort", "VALUE", 0);
            emailSMTPUser = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPUser", "VALUE", "");
            emailSMTPPassword = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SMTPPassword", "VALUE", "");
            emailSenderMail = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderMail", "VALUE", "");
            emailSenderName = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_SenderName", "VALUE", "");
            emailEnableSSL = Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "EMail_EnableSSL", "VALUE", false);
        }
        #endregion

    }
}

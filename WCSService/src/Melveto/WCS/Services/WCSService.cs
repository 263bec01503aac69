/*
 * Runs as a Windows service that waits a configurable delay, connects to SQL Server, sets up the
 * _bigSrv3 COM server, and hooks its events through a connection point. A one-second timer then
 * checks the hardware key. The first successful check attaches the event handlers, starts the
 * access, backup, core and logic managers, and connects to the master gateway; later checks repeat
 * every minute and pause the service when they fail. Reserved-address events on the fixed reserved
 * instance GUID are handed to the managers, mostly on new threads. Ordinary address updates go
 * into the locked _eventAddressUpdate queue, which ElaborateAddressUpdate drains, while
 * RefreshScenarioSynch reads the locked _updatedAddresses list to recompute scenario
 * synchronization. Restore and restart requests tear everything down and end the process with exit
 * code 1; the RestartAfterRestore registry flag makes the next OnStart re-enable and start the
 * companion services.
 */
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.Managers;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using Melveto.Classes.SentinelHardwarekey;
using WCS_Service.Models;
using OperatingSystem = BIG.Static.OperatingSystem;
using Timer = System.Timers.Timer;

namespace Melveto.WCS.Services
{
    /// <summary>
    /// class implementation of Service
    /// </summary>
    public partial class WCSService : ServiceBase
    {
        #region Private Fields

        /// <summary>
        /// Pipe-separated names of companion services, read from the registry in OnStart and
        /// extended with the optional gateways when they are active. Every reader splits it with
        /// RemoveEmptyEntries, so doubled or trailing pipes are harmless. The restart-after-restore
        /// loop, the restore request and the restart-services request all walk this list.
        /// </summary>
        private volatile String _serviceList = "";
        /// <summary>
        /// True from just before a backup restore begins until the next master gateway connection
        /// event reports the restore result. While it is true, the hardware-key timer handler
        /// returns at once without checking anything. startTimer_Elapsed, OnContinue and the
        /// gateway handler reset it to false.
        /// </summary>
        private bool _restoreRequest = false;
        /// <summary>
        /// Counts database connection attempts, starting at 1 and increased after each failure in
        /// DelayedServiceStart. Example: the 60th failure raises it to 61, which makes
        /// DelayedServiceStart call Stop() instead of scheduling another 10-second retry.
        /// </summary>
        private Int32 _checkDBAttempts = 1;
        /// <summary>
        /// GUIDs of connected clients that have already received the PMS status. The client-list
        /// handler sends the status only to GUIDs missing from this list. RefreshPMSServiceStatus
        /// refills it with every current client after it broadcasts a change.
        /// </summary>
        List<String> _bigServerClient = new List<string>();
        /// <summary>
        /// Shared logger, created in OnStart or lazily in DelayedServiceStart, and passed by
        /// reference to every manager. Several handlers (OnShutdown, OnPause, OnContinue, the
        /// reserved-address cases) use it without a null check, so it must exist before they run.
        /// </summary>
        private Logger _logger;
        /// <summary>
        /// COM server object created in DelayedServiceStart and set to null by StopService and by
        /// the restore and restart cases after Logout and Close. All four managers receive it by
        /// reference.
        /// </summary>
        private BIGServer _bigSrv3;
        /// <summary>
        /// Query helper built on the .NET connection string. The managers share it, and the
        /// master-function, scenario-sync and hardware-key code use it for direct database work.
        /// </summary>
        private BIGQuery _bigQuery;
        /// <summary>
        /// .NET-form connection string derived in DelayedServiceStart. It stays empty until that
        /// method runs, and every SETTINGS read and write in this class goes through it.
        /// </summary>
        private String _appConnectionString = "";
        /// <summary>
        /// Result of the last CheckDBConnection call. It decides whether DelayedServiceStart builds
        /// the server or schedules another retry.
        /// </summary>
        private Boolean _sqlConnected = false;
        private BIGServer3EventSink _bigSrv3EventSink;
        /// <summary>
        /// Set to true when a reserved address asks the logic manager to reload logics or macros.
        /// While it is true, ElaborateAddressUpdate does not forward address changes to the logic
        /// manager. LorleVo_UpdateLogicEnded clears it and replays the pending server updates.
        /// </summary>
        private Boolean _isLogicUpdating = false;
        /// <summary>
        /// Backup manager. It is created by StartBackupManager and released by StopBackupManager.
        /// It is also needed by the backup, restore and restore-result paths.
        /// </summary>
        private WCSBackupManager _backupManager;
        /// <summary>
        /// Hardware-key helper, recreated on every DelayedServiceStart and lazily by the key timer.
        /// RefreshPMSServiceStatus also uses it for the PMS activation check.
        /// </summary>
        private HardwareKeyUtilities _hwKeyUtils;
        /// <summary>
        /// True until the first successful hardware-key check attaches events and starts the
        /// managers, after which it turns false so that setup runs once per start cycle. It also
        /// decides the failure path: while true, a failed check only logs; once false, a failed
        /// check pauses the service.
        /// </summary>
        private bool _checkingHWKeyOnStart = true;
        /// <summary>
        /// Start delay in seconds: registry default 15, and any value of 0 or below is raised to 1.
        /// OnContinue reuses it to rearm the start timer.
        /// </summary>
        private Int32 _startingDelay = 1;
        /// <summary>
        /// One-shot timer for DelayedServiceStart. Its handler stops it first. On a connection
        /// failure DelayedServiceStart rearms it with a 10-second interval.
        /// </summary>
        private Timer _startTimer;
        /// <summary>
        /// Periodic hardware-key and client-connection timer. Its handler stops it while working
        /// and restarts it in a finally block: 30 s after a failure or a client key, 60 s after a
        /// success.
        /// </summary>
        private Timer _timerClientConnectedAndHWKey;
        private Timer _timerRestartAfterPause;
        /// <summary>
        /// Set by OnPause. While true, custom commands are ignored, queued address updates are not
        /// processed and no new update worker is started. A successful key check in this state
        /// stops the service and ends the process.
        /// </summary>
        private Boolean _isPauseState = false;
        /// <summary>
        /// PMS activation as reported by the hardware key, refreshed on every successful key check.
        /// Together with _pmsServiceStarted it forms the 0/1/2 status code sent to clients.
        /// </summary>
        private Boolean _pmsActivation = false;
        /// <summary>
        /// Whether the PMS interface service was found running. RefreshPMSServiceStatus updates it,
        /// and the PmsStatusChanged and PmsStatusNotChanged custom commands toggle it.
        /// </summary>
        private Boolean _pmsServiceStarted = false;
        /// <summary>
        /// One-shot request to clear the last stored values of all addresses after a successful
        /// schema update. DelayedServiceStart resets it to false as soon as it acts on it.
        /// </summary>
        private Boolean _clearAddressLastValue = false;
        /// <summary>
        /// Non-generic queue of EventAddressUpdate items. The two address-update handlers enqueue
        /// and ElaborateAddressUpdate dequeues. Every Enqueue and Dequeue locks the queue object
        /// itself, so the field must not be replaced while another thread holds that lock.
        /// </summary>
        private Queue _eventAddressUpdate;
        /// <summary>
        /// Worker thread running ElaborateAddressUpdate. The worker loops only while this field
        /// points to a live thread, so StopService stops the loop by aborting the thread and
        /// setting the field to null.
        /// </summary>
        private Thread _eventAddressUpdateThread;
        /// <summary>
        /// Address keys built by AddressJoin that changed since the last scenario-sync pass, kept
        /// without duplicates. Writers and RefreshScenarioSynch lock on the list instance; volatile
        /// covers only the reference, not the list's contents.
        /// </summary>
        volatile List<String> _updatedAddresses = new List<string>();
        /// <summary>
        /// Worker thread running RefreshScenarioSynch. It is created on demand by the
        /// reserved-address default case and by the update worker, and it is aborted and set to
        /// null by StopService.
        /// </summary>
        private Thread _refreshScenarioSynchThread;
        /// <summary>
        /// Names of the services the periodic watchdog passes to CheckAndRestartStoppedServices.
        /// OnStart builds it once from the active services, then adjusts it for PMS activation and
        /// the optional gateways and removes this service itself.
        /// </summary>
        private List<String> _servicesVimarinstalled = new List<string>();
        /// <summary>
        /// Watchdog timer: it first fires 20 s after OnStart, and its handler then moves it to a
        /// 15-minute period or disables it.
        /// </summary>
        private Timer _timerCheckStatusBIGServices;
        #endregion

        #region Costructors
        /// <summary>
        /// Service class costructor
        /// </summary>
        public WCSService()
        {
            // Sets the service name srvWCSService and enables pause/continue, shutdown and power
            // events. Without those capability flags the OnPause, OnContinue, OnShutdown and
            // OnPowerEvent overrides would never be called.
            InitializeComponent();
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// System on start service command
        /// </summary>
        /// <param name="args">list of args</param>
        protected override void OnStart(String[] args)
        {
            // Log settings come from the registry, with defaults of "." for the path, 99 for the
            // level and 15 days for file expiration. DelayedServiceStart repeats the same reads
            // when it has to create the logger itself.
            String logFullPathName = Registry.GetKeyFromReg("Software\\Melveto\\WCS",
                "LogFullPath", ".", true);
            Int32 logLevel = Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS",
                "LogLevel",
                99, true);

            Int32 logFileExpirationDays = Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS",
                "LogFileExpirationDays",
                15, true);
            // The logger is created before any other step, because everything after this point
            // logs through it without checking for null.
            _logger = new Logger(logFullPathName, "WCSService", logLevel, logFileExpirationDays);

            _logger.WriteLogHeader("MELVETO WCS Service");
            _logger.Log(99, "Service Starting... ");
            // When the registry holds no list, six companion services are used as the default
            // pipe-separated list.
            _serviceList = Registry.GetKeyFromReg("Software\\Melveto\\WCS", "ServiceList", @"srvSelviRel|srvKonnexFalconGateway|srvKonnexFalcon.NETGateway|srvMasterGateway|srvMelvetoWCPAssaAbloyVingCardGateway|srvMelvetoWCPSaltoGateway");

            // Gestione servizi opzionali
            Boolean hasAssaAbloy = false;
            // Both optional-gateway flags stay false unless the restart-after-restore path below
            // reads them from the database. Later code in OnStart relies on that default.
            Boolean hasSalto = false;

            // The restore and restart-services handlers write this flag before ending the process,
            // so it is present only on the first start after one of those requests. It is removed
            // before anything else so that a later failure cannot make it act twice.
            Boolean restartAfterRestore = Registry.GetKeyFromRegAsBool("SOFTWARE\\Melveto\\WCS\\WCSService", "RestartAfterRestore", false, false);
            if (restartAfterRestore == true)
            {
                Registry.RemoveItemFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "RestartAfterRestore");
                // The connection string is read directly from the registry, because the database
                // helpers are not set up yet. When it is empty, both optional flags stay false, so
                // the start loop below skips both optional gateways and starts only the other
                // listed services.
                string dbConnectionStringSR = Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", "");
                if (dbConnectionStringSR != null && dbConnectionStringSR != "")
                {
                    // The activation flags are read from the SETTINGS row whose NAME matches, with
                    // false as the default argument.
                    hasAssaAbloy = BIG.Static.DB.GetDatabaseParameterAsBool(dbConnectionStringSR,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "AssaAbloyActive",
                        "VALUE",
                        false);

                    hasSalto = BIG.Static.DB.GetDatabaseParameterAsBool(dbConnectionStringSR,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "SaltoActive",
                        "VALUE",
                        false);

                    // An inactive gateway is stopped and then set to Disabled. Each failure is
                    // only logged, and the code carries on with the next step.
                    String tmpServiceName = "srvMelvetoWCPAssaAbloyVingCardGateway";
                    if (hasAssaAbloy == false)
                    {
                        // Stop and disable the service from starting
                        _logger.Log(1, "_________________________ AssaAbloy NOT Active, disable service!");
                        String outError;
                        if (OperatingSystem.StopService(tmpServiceName, out outError))
                        {
                            _logger.Log(1, "_______________________________________ Service stopped");
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to stop service: " + outError);
                        }
                        if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Disabled, out outError) == true)
                        {
                            _logger.Log(1, "_______________________________________ Service start mode changed");
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to change start mode: " + outError);
                        }
                    }
                    else
                    {
                        // An active gateway is switched to Automatic only when it is currently
                        // Disabled, so a Manual or Automatic mode chosen elsewhere is left alone.
                        // It is then appended to _serviceList so the start loop below and later
                        // restart or restore requests include it. Contains is a substring test, so
                        // a name already in the list is not added twice.
                        String outError;
                        String serviceExeName;
                        String serviceDescription;
                        Boolean isService;
                        Int32 startMode;

                        // Read current start mode
                        if (OperatingSystem.GetServiceDetails(tmpServiceName, out serviceExeName, out serviceDescription, out isService, out startMode, out outError))
                        {
                            if (startMode == (Int32)ServiceStartMode.Disabled)
                            {
                                OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Automatic, out outError);
                                _logger.Log(1, "_______________________________________ " + tmpServiceName + " starting mode set to " + ServiceStartMode.Automatic.ToString());
                            }
                            else
                            {
                                _logger.Log(1, "_______________________________________ " + tmpServiceName + " starting mode not changed (" + ((ServiceStartMode)startMode).ToString() + ")");
                            }
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to retrieve " + tmpServiceName + " details: " + outError);
                        }

                        if (!_serviceList.Contains(tmpServiceName))
                        {
                            _serviceList += "|" + tmpServiceName;
                        }
                    }

                    // The second optional gateway gets exactly the same disable or re-enable
                    // treatment, driven by its own activation flag.
                    tmpServiceName = "srvMelvetoWCPSaltoGateway";
                    if (!hasSalto)
                    {
                        // Stop and disable the service from starting
                        _logger.Log(1, "_________________________ Salto NOT Active, disable service!");
                        String outError;
                        if (OperatingSystem.StopService(tmpServiceName, out outError))
                        {
                            _logger.Log(1, "_______________________________________ Service stopped");
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to stop service: " + outError);
                        }
                        if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Disabled, out outError) == true)
                        {
                            _logger.Log(1, "_______________________________________ Service start mode changed");
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to change start mode: " + outError);
                        }
                    }
                    else
                    {
                        String outError;
                        String serviceExeName;
                        String serviceDescription;
                        Boolean isService;
                        Int32 startMode;

                        // Read current start mode
                        if (OperatingSystem.GetServiceDetails(tmpServiceName, out serviceExeName, out serviceDescription, out isService, out startMode, out outError))
                        {
                            if (startMode == (Int32)ServiceStartMode.Disabled)
                            {
                                OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Automatic, out outError);
                                _logger.Log(1, "_______________________________________ " + tmpServiceName + " starting mode set to " + ServiceStartMode.Automatic.ToString());
                            }
                            else
                            {
                                _logger.Log(1, "_______________________________________ " + tmpServiceName + " starting mode not changed (" + ((ServiceStartMode)startMode).ToString() + ")");
                            }
                        }
                        else
                        {
                            _logger.Log(1, "_______________________________________ Unable to retrieve " + tmpServiceName + " details: " + outError);
                        }

                        if (!_serviceList.Contains(tmpServiceName))
                        {
                            _serviceList += "|" + tmpServiceName;
                        }
                    }
                }
                // Starts every listed service, but each optional gateway only when its flag is
                // true. Example: with the default six-name list, the first flag false and the
                // second flag true, five services are started and the first optional gateway is
                // skipped. A start failure is logged and the loop continues.
                String[] services = _serviceList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                String outErrorMessage = "";
                for (Int32 x = 0; x <= services.GetUpperBound(0); x++)
                {
                    Boolean startService = true;
                    if (services[x] == "srvMelvetoWCPAssaAbloyVingCardGateway")
                    {
                        startService = hasAssaAbloy;
                    }
                    else if (services[x] == "srvMelvetoWCPSaltoGateway")
                    {
                        startService = hasSalto;
                    }
                    if (startService)
                    {
                        _logger.Log(99, "Restart service " + services[x] + "... " + DateTime.Now.ToString("T"));
                        if (OperatingSystem.StartService(services[x], out outErrorMessage))
                        {
                            _logger.Log(99, "Service " + services[x] + " restarted.");
                        }
                        else
                        {
                            _logger.Log(99, "Unable to restart service " + services[x] + ": " + outErrorMessage);
                        }
                    }
                }
            }

            // Verifica la lista dei servizi Melveto attivi nel sistema
            _servicesVimarinstalled = OperatingSystem.GetAllActiveWCSServiceNameList();

            // Verifica la lista dei servizi installati e in avvio automatiche, per lo stato degli opzionali inserisce o toglie a seconda dei valori di attivazione
            // srvMelvetoWCStoPMSinterface
            if (!_pmsActivation && _servicesVimarinstalled.Contains("srvMelvetoWCStoPMSinterface"))
            {
                // The watchdog list starts as the system's list of active services. The PMS
                // interface service is removed while the PMS activation flag is false, so the
                // watchdog does not restart it. The hardware-key check later switches it on or
                // off.
                _servicesVimarinstalled.Remove("srvMelvetoWCStoPMSinterface");
            }
            // srvMelvetoWCPAssaAbloyVingCardGateway
            if (restartAfterRestore && !hasAssaAbloy && _servicesVimarinstalled.Contains("srvMelvetoWCPAssaAbloyVingCardGateway"))
            {
                // These branches act only on flags read in the restart-after-restore block. On an
                // ordinary start both flags are false, so neither gateway is added or removed and
                // the list stays as the system reported it.
                _servicesVimarinstalled.Remove("srvMelvetoWCPAssaAbloyVingCardGateway");
            }
            else if (hasAssaAbloy && !_servicesVimarinstalled.Contains("srvMelvetoWCPAssaAbloyVingCardGateway"))
            {
                // An active optional gateway is added even if the system did not report it, so the
                // watchdog will start it if it is down.
                _servicesVimarinstalled.Add("srvMelvetoWCPAssaAbloyVingCardGateway");
            }
            // srvMelvetoWCPSaltoGateway
            if (restartAfterRestore && !hasSalto && _servicesVimarinstalled.Contains("srvMelvetoWCPSaltoGateway"))
            {
                // The same add-or-remove rule is applied to the second optional gateway.
                _servicesVimarinstalled.Remove("srvMelvetoWCPSaltoGateway");
            }
            else if (hasSalto && !_servicesVimarinstalled.Contains("srvMelvetoWCPSaltoGateway"))
            {
                _servicesVimarinstalled.Add("srvMelvetoWCPSaltoGateway");
            }
            // rimuove se presente il servizio 'srvWCSService' installato come Melveto
            Int32 idxSrvWCSService = _servicesVimarinstalled.FindIndex(delegate (String serviceName) { return serviceName == "srvWCSService"; });
            if (idxSrvWCSService > -1)
            {
                _servicesVimarinstalled.RemoveAt(idxSrvWCSService);
            }

            // Start timer per controllo periodico servizi
            _timerCheckStatusBIGServices = new Timer(20000d); // 20 secondi
            // The first check runs 20 s after start. The handler then stretches the period to 15
            // minutes.
            _timerCheckStatusBIGServices.Elapsed += new ElapsedEventHandler(TimerCheckStatusMelvetoServices_Elapsed);
            _timerCheckStatusBIGServices.Enabled = true;

            // Example: a registry value of 15 gives a 15000 ms timer, and a value of 0 or -3 is
            // raised to 1 and gives 1000 ms. OnStart returns at once and the actual startup
            // happens in startTimer_Elapsed.
            _startingDelay = Registry.GetKeyFromRegAsInt("SOFTWARE\\Melveto\\WCS\\WCSService", "StartingDelay", 15, true);
            if (_startingDelay <= 0)
            {
                _startingDelay = 1;
            }
            _startTimer = new Timer(_startingDelay * 1000);
            _startTimer.Elapsed += new ElapsedEventHandler(startTimer_Elapsed);
            _startTimer.Enabled = true;
        }

        /// <summary>
        /// System on stop service command
        /// </summary>
        protected override void OnStop()
        {
            // StopService catches its own errors, but this try also covers logging. base.OnStop
            // runs in finally, so the service control manager is always told the stop finished.
            try
            {
                if (_logger != null)
                {
                    _logger.Log(99, "Received stopping service request:");
                }
                StopService();

            }
            catch (Exception ex)
            {
                if (_logger != null)
                {
                    _logger.Log(99, this.GetType().Name, "OnStop", ex.Message);
                }
            }
            finally
            {
                base.OnStop();
            }
        }

        /// <summary>
        /// Event handled in device shutdown
        /// </summary>
        protected override void OnShutdown()
        {
            // No null check or try here: a shutdown before OnStart created the logger would throw.
            _logger.Log(99, "Received shutdown service request:");

            StopService();
            base.OnShutdown();
        }

        /// <summary>
        /// Event handled on suspend idle
        /// </summary>
        /// <param name="powerStatus"></param>
        /// <returns></returns>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // On suspend, managers and server are torn down and the process ends with exit code 1.
            // Because Exit does not return, the return true below is reached only if Exit itself
            // throws; exceptions from StopService are swallowed so Exit still runs.
            if (powerStatus == PowerBroadcastStatus.Suspend)
            {
                _logger.Log(99, "Suspend request...");
                try
                {
                    _checkingHWKeyOnStart = true;
                    StopService();

                    Environment.Exit(1);
                }
                catch { }

                return true;
            }
            else if (powerStatus == PowerBroadcastStatus.ResumeSuspend)
            {
                //Scrive uscita dopo pausa
                _logger.Log(99, "Restart service after ResumeSuspend request.");

                // On resume the process also ends with exit code 1 without any teardown, because
                // the suspend branch has already torn everything down. The log message describes
                // this exit as a restart.
                Environment.Exit(1);
                return true;
            }
            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>
        /// Event handled on pause
        /// </summary>
        protected override void OnPause()
        {
            // StopService stops both timers, but when the pause comes from the key-timer handler,
            // that handler's finally block starts the key timer again. The key keeps being checked
            // while paused, and a later success takes the paused branch, which ends the process.
            _logger.Log(99, "Pause request...");
            StopService();
            _isPauseState = true;
            base.OnPause();
        }

        /// <summary>
        /// Event handled on continue
        /// </summary>
        protected override void OnContinue()
        {
            // Continuing rearms the start timer with the configured delay, so DelayedServiceStart
            // rebuilds everything. _checkingHWKeyOnStart is set so the next successful key check
            // starts the managers. _isPauseState is not cleared here, so that next success takes
            // the paused branch, stops everything and ends the process.
            _logger.Log(99, "Continue request...");
            _restoreRequest = false;
            _checkingHWKeyOnStart = true;
            _startTimer.Interval = _startingDelay * 1000;
            _startTimer.Start();
            base.OnContinue();
        }
        /// <summary>
        /// Handles numeric commands sent through the service control manager. Each settings-changed
        /// command restarts one manager by calling Stop and then Start; Start calls Stop again,
        /// which does nothing when the field is already null.
        /// </summary>
        protected override void OnCustomCommand(Int32 command)
        {
            // While paused nothing runs, because StopService has already released the managers and
            // the server.
            if (!_isPauseState)
            {
                _logger.Log(99, "Service received Custocommand ID " + command.ToString());
                switch (command)
                {
                    case (Int32)OmniaServiceCommand.AccessChanged:
                        {
                            _logger.Log(99, "Restart CyriDor after settings changed (OnCustomCommand).");
                            try
                            {
                                // Exceptions from disposing the access manager are swallowed, so
                                // the manager is restarted even if disposal fails.
                                StopAccessManager();
                            }
                            catch (Exception exc)
                            {
                            }
                            StartAccessManager();
                            break;
                        }
                    case (Int32)OmniaServiceCommand.BackupChanged:
                        {
                            _logger.Log(99, "Restart BIGBackupManager after settings changed (OnCustomCommand).");
                            StopBackupManager();
                            StartBackupManager();
                            break;
                        }
                    case (Int32)OmniaServiceCommand.CoreChanged:
                        {
                            _logger.Log(99, "Restart DalsaLix after settings changed (OnCustomCommand).");
                            StopCoreManager();
                            StartCoreManager();
                            break;
                        }
                    case (Int32)OmniaServiceCommand.LogicChanged:
                        {
                            _logger.Log(99, "Restart LorleVo after settings changed (OnCustomCommand).");
                            StopLogicManager();
                            StartLogicManager();
                            break;
                        }
                    case (Int32)OmniaServiceCommand.PmsStatusChanged:
                        {
                            // Status changes are broadcast only when the flag actually changes, so
                            // repeating the same command sends nothing.
                            if (!_pmsServiceStarted)
                            {
                                // start the service
                                _pmsServiceStarted = true;
                                // The empty default destination is used here, as for every general
                                // status change.
                                SendRefreshPMSServiceStatus();
                            }
                            break;
                        }
                    case (Int32)OmniaServiceCommand.PmsStatusNotChanged:
                        {
                            if (_pmsServiceStarted)
                            {
                                // stop the service
                                _pmsServiceStarted = false;
                                SendRefreshPMSServiceStatus();
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Disposes the manager if present and always sets the field to null, so a second call does
        /// nothing. The three Stop methods that follow use the same pattern.
        /// </summary>
        void StopAccessManager()
        {
            if (_accessManager != null)
            {
                _logger.Log(99, "Stopping CyriDor... ");
                _accessManager.Dispose();
                _logger.Log(99, "CyriDor stopped. ");
            }
            _accessManager = null;
        }
        void StopBackupManager()
        {
            if (_backupManager != null)
            {
                _logger.Log(99, "Stopping BIGBackupManager... ");
                _backupManager.Dispose();
                _logger.Log(99, "BIGBackupManager stopped. ");
            }
            _backupManager = null;
        }
        void StopCoreManager()
        {
            if (_coreManager != null)
            {
                _logger.Log(99, "Stopping DalsaLix... ");
                _coreManager.Dispose();
                _logger.Log(99, "DalsaLix stopped. ");
            }
            _coreManager = null;
        }
        void StopLogicManager()
        {
            if (_logicManager != null)
            {
                _logger.Log(99, "Stopping LorleVo... ");
                // Removing a handler works with a newly created delegate because delegates compare
                // equal when they wrap the same method on the same target. Unsubscribing before
                // Dispose keeps a disposed manager from calling back into this class.
                _logicManager.UpdateLogicEnded -= new UpdateLogicEndedEventHandler(LorleVo_UpdateLogicEnded);
                _logicManager.ScenarioExecutionRequest -= new LogicManagerScenarioExecutionRequestEventHandler(OnScenarioExecutionRequest);
                _logicManager.Dispose();
                _logger.Log(99, "LorleVo stopped. ");
            }
            _logicManager = null;
        }
        /// <summary>
        /// Every Start method first stops the current instance, so a restart never leaves two
        /// managers running. Each manager receives the shared logger, server and query helper by
        /// reference.
        /// </summary>
        void StartAccessManager()
        {
            StopAccessManager();
            _logger.Log(99, "Starting CyriDor... ");
            _accessManager = new WCSAccessManager(ref _logger, ref _bigSrv3, ref _bigQuery, false);
            _accessManager.Start();
            _logger.Log(99, "CyriDor started. ");
        }
        void StartBackupManager()
        {
            StopBackupManager();
            _logger.Log(99, "Starting BIGBackupManager... ");
            // Reads the connection string from _bigSrv3, so it must run after DelayedServiceStart
            // has created the server and before any teardown sets it to null.
            _backupManager = new WCSBackupManager(ref _logger, ref _bigQuery, ref _bigSrv3, _bigSrv3.DBConnectionString.ToString());
            _backupManager.BackupExtension = "wcs";
            _backupManager.Start();
            _logger.Log(99, "BIGBackupManager started. ");
        }
        void StartCoreManager()
        {
            StopCoreManager();
            _logger.Log(99, "Starting DalsaLix... ");
            _coreManager = new DalsaLix(ref _logger, ref _bigQuery, ref _bigSrv3);
            // RunningAsBIG is set before Start, so the core manager begins with that mode already
            // in place.
            _coreManager.RunningAsBIG = false;
            _coreManager.Start();
            _logger.Log(99, "DalsaLix started. ");
        }
        void StartLogicManager()
        {
            StopLogicManager();
            _logger.Log(99, "Starting LorleVo... ");
            _logicManager = new WCSLogicManager(ref _logger, ref _bigSrv3, ref _bigQuery, "");
            _logicManager.Start();
            // Events are attached after Start, so nothing raised during Start reaches the two
            // handlers.
            _logicManager.UpdateLogicEnded += new UpdateLogicEndedEventHandler(LorleVo_UpdateLogicEnded);
            _logicManager.ScenarioExecutionRequest += new LogicManagerScenarioExecutionRequestEventHandler(OnScenarioExecutionRequest);
            _logger.Log(99, "LorleVo started. ");
        }
        /// <summary>
        /// Start timer elapsed (to start the service manager)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer auto-resets by default, so it is stopped first to run
            // DelayedServiceStart only once. DelayedServiceStart rearms the timer itself when it
            // needs a retry.
            _startTimer.Stop();
            _restoreRequest = false;
            DelayedServiceStart(new String[] { });

        }
        /// <summary>
        /// Stop the service
        /// </summary>
        private void StopService()
        {

            // Teardown order: timers first so no new start or key check begins; then the two
            // worker threads are aborted and set to null; then the core, logic, backup and access
            // managers; then the shared queue and list; last the server events, logout and close.
            // The nested finally blocks make the later steps run even when aborting a thread
            // throws.
            try
            {
                if (_startTimer != null)
                {
                    _startTimer.Stop();
                }
                if (_timerClientConnectedAndHWKey != null)
                {
                    _timerClientConnectedAndHWKey.Stop();
                }
                try
                {
                    if (_refreshScenarioSynchThread != null)
                    {
                        _refreshScenarioSynchThread.Abort();
                    }
                }
                catch { }
                finally
                {
                    // Setting the field to null also lets the reserved-address default case and
                    // the update worker create a fresh sync thread later.
                    _refreshScenarioSynchThread = null;
                    try
                    {
                        if (_eventAddressUpdateThread != null)
                        {
                            _eventAddressUpdateThread.Abort();
                        }
                    }
                    catch { }
                    finally
                    {
                        // ElaborateAddressUpdate loops while this field points to a live thread,
                        // so setting it to null also ends the loop if Abort did not.
                        _eventAddressUpdateThread = null;

                        if (_logger != null)
                        {
                            _logger.Log(99, "      Service manager stopping... ");
                        }
                        // Core, logic and backup are stopped without a guard; only the access
                        // manager's stop has its own try.
                        StopCoreManager();
                        StopLogicManager();
                        StopBackupManager();
                        try
                        {
                            StopAccessManager();
                        }
                        catch (Exception exc) { }

                        // Both shared collections are cleared and set to null. The handlers and
                        // the update worker recreate them when they are next needed.
                        if (_eventAddressUpdate != null)
                        {
                            _eventAddressUpdate.Clear();
                            _eventAddressUpdate = null;
                        }
                        if (_updatedAddresses != null)
                        {
                            _updatedAddresses.Clear();
                            _updatedAddresses = null;
                        }
                        if (_logger != null)
                        {
                            _logger.Log(99, "      Service manager stopped.");
                        }

                        // Events are detached before Logout and Close, so the handlers are no
                        // longer subscribed to the sink while the server shuts down.
                        if (_bigSrv3 != null)
                        {
                            if (_logger != null)
                            {
                                _logger.Log(99, "      Detach BIGServer3 Events.");
                            }
                            DetachBIGServer3Events();

                            if (_logger != null)
                            {
                                _logger.Log(99, "      Logout BIGServer3.");
                            }

                            _bigSrv3.Logout();
                            _bigSrv3.Close();
                            _bigSrv3 = null;
                        }
                        else
                        {
                            if (_logger != null)
                            {
                                _logger.Log(99, "      BIGServer3 is null.");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (_logger != null)
                {
                    _logger.Log(99, this.GetType().Name, "StopService", exc.Message);
                }
            }
        }

        /// <summary>
        /// Disable pause
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerRestartAfterPause_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Clears the pause flag and stops this timer, so the handler acts only once each time
            // the timer is started.
            _isPauseState = false;
            _timerRestartAfterPause.Stop();
        }


        /// <summary>
        /// Attach events bIGServer3 events
        /// </summary>
        private void AttachBIGServer3Events()
        {
            // Subscribes every handler to the COM event sink. It is called once per start cycle,
            // from the first successful key check. DetachBIGServer3Events must list exactly the
            // same pairs, because removal matches by method and target.
            _bigSrv3EventSink.OnEventGatewayInfo += new EventGatewayInfoDelegate(BigSrv3EventSink_OnEventGatewayInfo);
            _bigSrv3EventSink.OnEventMasterGatewayConnection += new EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);
            _bigSrv3EventSink.OnEventAddressAdded += new EventAddressAddedDelegate(BigSrv3EventSink_OnEventAddressAdded);
            _bigSrv3EventSink.OnEventTreePopulating += new EventTreePopulatingDelegate(BIGSrv3EventSink_OnEventTreePopulating);
            _bigSrv3EventSink.OnEventTreePopulated += new EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);
            _bigSrv3EventSink.OnEventError += new EventErrorDelegate(BigSrv3EventSink_OnEventError);
            _bigSrv3EventSink.OnEventAddressUpdated += new EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
            _bigSrv3EventSink.OnEventReservedAddressUpdated += new EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
            _bigSrv3EventSink.OnEventGatewayDeviceConnected += new EventGatewayDeviceConnectedDelegate(BigSrv3EventSink_OnEventGatewayDeviceConnected);
            _bigSrv3EventSink.OnEventGatewayTCPConnected += new EventGatewayTCPConnectedDelegate(BigSrv3EventSink_OnEventGatewayTCPConnected);
            _bigSrv3EventSink.OnEventOperationResult += new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
            _bigSrv3EventSink.OnEventWelbeRiaClientListUpdated += new EventWelbeRiaClientListUpdatedDelegate(BigSrv3EventSink_OnEventWelbeRiaClientListUpdated);
        }

        /// <summary>
        /// Detach events bIGServer3 events
        /// </summary>
        private void DetachBIGServer3Events()
        {
            // Mirror of the attach list. It is called before every logout, so each handler added
            // above is removed here.
            _bigSrv3EventSink.OnEventGatewayInfo -= new EventGatewayInfoDelegate(BigSrv3EventSink_OnEventGatewayInfo);
            _bigSrv3EventSink.OnEventMasterGatewayConnection -= new EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);
            _bigSrv3EventSink.OnEventAddressAdded -= new EventAddressAddedDelegate(BigSrv3EventSink_OnEventAddressAdded);
            _bigSrv3EventSink.OnEventTreePopulating -= new EventTreePopulatingDelegate(BIGSrv3EventSink_OnEventTreePopulating);
            _bigSrv3EventSink.OnEventTreePopulated -= new EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);
            _bigSrv3EventSink.OnEventError -= new EventErrorDelegate(BigSrv3EventSink_OnEventError);
            _bigSrv3EventSink.OnEventAddressUpdated -= new EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
            _bigSrv3EventSink.OnEventReservedAddressUpdated -= new EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
            _bigSrv3EventSink.OnEventGatewayDeviceConnected -= new EventGatewayDeviceConnectedDelegate(BigSrv3EventSink_OnEventGatewayDeviceConnected);
            _bigSrv3EventSink.OnEventGatewayTCPConnected -= new EventGatewayTCPConnectedDelegate(BigSrv3EventSink_OnEventGatewayTCPConnected);
            _bigSrv3EventSink.OnEventOperationResult -= new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
            _bigSrv3EventSink.OnEventWelbeRiaClientListUpdated -= new EventWelbeRiaClientListUpdatedDelegate(BigSrv3EventSink_OnEventWelbeRiaClientListUpdated);
        }
        /// <summary>
        /// Manage the Update of settings
        /// </summary>
        /// <param name="ConnectionString"></param>
        private void UpdateSettingsDB(String ConnectionString)
        {
            // Renames legacy SETTINGS names to their manager-prefixed forms and, on a new
            // installation, writes default backup settings. Each UPDATE matches only the old name,
            // so running it again after the rename changes nothing. Example: a row named
            // BackupScheduling becomes BackupManager_BackupScheduling.
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConnectionString;
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cnn;
            cmd.CommandType = CommandType.Text;

            _logger.Log(99, "Start UpdateSettingsDB...");
            try
            {
                cnn.Open();
                cmd.CommandText = "UPDATE SETTINGS SET NAME='CoreManager_DeleteLogFile_DaysOlder' WHERE NAME='DeleteFileLogDays';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='CoreManager_DeleteDeviceCommands_DaysOlder' WHERE NAME='DeleteDeviceCommandsLogDays';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='CoreManager_DeleteDeviceStates_DaysOlder' WHERE NAME='DeleteDeviceStatesLogDays';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='CoreManager_DeleteLogEvents_DaysOlder' WHERE NAME='DeleteEventsLogDays';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='CoreManager_DeleteAccessHistory_DaysOlder' WHERE NAME='DeleteAccessHistoryLogDays';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='BackupManager_BackupScheduling' WHERE NAME='BackupScheduling';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='BackupManager_TypeBackupScheduling' WHERE NAME='TypeBackupScheduling';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='BackupManager_DayOfBackupScheduling' WHERE NAME='DayOfBackupScheduling';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='BackupManager_TimeOfBackupScheduling' WHERE NAME='TimeOfBackupScheduling';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE SETTINGS SET NAME='BackupManager_BackupPathname' WHERE NAME='BackupPathname';";
                cmd.ExecuteNonQuery();

                // Runs only when at least one gateway of the access-system kind exists. The new
                // name is that gateway's INSTANCEGUID plus a suffix, for example
                // "<guid>_DateAddress". With several such gateways, TOP(1) without ORDER BY takes
                // whichever row SQL Server returns first. The next five statements follow the same
                // pattern.
                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_DateAddress' WHERE NAME='DateAddressAccessPoints';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_TimeAddress' WHERE NAME='TimeAddressAccessPoints';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_PlantCodeAddress' WHERE NAME='PlantCodeAddressAccessPoints';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_DateTimeUpdateFreq' WHERE NAME='TimingUpdateDateTimeOnAccessPoints';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_DateTimeUpdate' WHERE NAME='UpdateDateTimeOnAccessPoints';";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "IF EXISTS (SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") UPDATE SETTINGS SET NAME=(SELECT TOP(1) INSTANCEGUID FROM GATEWAYS WHERE Kind=" + ((Int32)ManufacturerSystem.AccessSystem).ToString() + ") + '_PlantCode' WHERE NAME='PlantCode';";
                cmd.ExecuteNonQuery();

                //Se nuova installazione, aggiorna configurazioni di backup
                _logger.Log(99, "Check if running on new installation:");
                // The new-setup flag defaults to false, so existing installations skip this block.
                Boolean newSetup = Registry.GetKeyFromRegAsBool("SOFTWARE\\Melveto\\WCS\\WCSService", "NewSetup", false, false);
                if (newSetup)
                {
                    _logger.Log(99, "      New installation: set backup default configuration.");
                    // The backup folder sits beside the parent of the executable's folder.
                    // Example: a start path of X\Bin gives X\DataBaseBackup.
                    String backupPathName = Path.Combine(Directory.GetParent(System.Windows.Forms.Application.StartupPath).FullName, "DataBaseBackup");
                    if (!Directory.Exists(backupPathName))
                    {
                        try
                        {
                            Directory.CreateDirectory(backupPathName);
                        }
                        catch (Exception ex)
                        {
                            _logger.Log(99, this.GetType().Name, "UpdateSettingsDB, Unable to create folder '" + backupPathName + "'", ex.Message);
                            // If the folder cannot be created, backups point to the system drive
                            // root instead, for example "C:\" when SystemDrive is "C:".
                            backupPathName = Environment.GetEnvironmentVariable("SystemDrive") + @"\";
                        }
                    }
                    // Writes the defaults: backup enabled, type "1" (the daily schedule), time
                    // 4:30 and the folder chosen above.
                    _logger.Log(99, "      Set backup configuration, every day at 4:30, on path '" + backupPathName + "'.");
                    BIG.Static.DB.SetDatabaseParameter(ConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "BackupManager_BackupScheduling",
                        "VALUE",
                        "True");
                    BIG.Static.DB.SetDatabaseParameter(ConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "BackupManager_TypeBackupScheduling",
                        "VALUE",
                        "1"); //Apply daily backup
                    BIG.Static.DB.SetDatabaseParameter(ConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "BackupManager_TimeOfBackupScheduling",
                        "VALUE",
                        "4:30");
                    BIG.Static.DB.SetDatabaseParameter(ConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "BackupManager_BackupPathname",
                        "VALUE",
                        backupPathName);
                    // The flag is removed only after all four settings are written, so a failure
                    // before this point repeats the defaults on the next start.
                    BIG.Static.Registry.RemoveItemFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "NewSetup");
                }
                // An exception in any statement skips the rest and goes to the catch. The finally
                // block below closes the connection in that case.
                cnn.Close();

                _logger.Log(99, "UpdateSettingsDB executed.");
            }
            catch (Exception ex)
            {
                _logger.Log(99, this.GetType().Name, "UpdateSettingsDB", ex.Message);
            }
            finally
            {
                if (cnn != null && cnn.State != ConnectionState.Closed)
                {
                    cnn.Close();
                }
            }
        }
        /// <summary>
        /// ServiceStart delayed starts, after specified seconds in log file
        /// </summary>
        public Boolean DelayedServiceStart(String[] args)
        {
            // Performs the actual startup after the delay. It returns false when the database is
            // unreachable or any step throws, true otherwise, including when the schema update
            // fails. A failed connection reschedules itself through _startTimer; other failures
            // are only logged.
            Boolean retValue = true;
            try
            {

                // The method is public and may run before OnStart, so it creates the logger the
                // same way OnStart does when none exists.
                if (_logger == null)
                {
                    String logFullPathName = Registry.GetKeyFromReg("Software\\Melveto\\WCS",
                        "LogFullPath", ".", true);
                    Int32 logLevel = Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS",
                        "LogLevel",
                        99, true);

                    Int32 logFileExpirationDays = Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS",
                        "LogFileExpirationDays",
                        15, true);

                    _logger = new Logger(logFullPathName, "WCSService", logLevel, logFileExpirationDays);
                    _logger.WriteLogHeader("MELVETO WCS Service");
                    _logger.Log(99, "Service Starting... ");
                }

                // Get Connection STRING from REGISTRY
                String dbConnectionString = Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", "");
                // When the service-specific key is empty, older installations keep the connection
                // string one level up. It is copied forward so the next start finds it directly.
                if (dbConnectionString == "")
                {
                    // Get Connection STRING from REGISTRY - Older installations
                    dbConnectionString = Registry.GetKeyFromReg("Software\\Melveto\\WCS", "DBConnectionString", "");
                    if (dbConnectionString != "")
                    {
                        Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", dbConnectionString, true);
                    }
                }

                // Forces the Provider parameter and lets the helper adjust the SA password. The
                // registry is rewritten only when the string actually changed, so this write
                // normally happens once.
                string newConnectionString = ConnectionString.SetConnectionStringParameter("Provider", "SQLNCLI10.1", dbConnectionString);

                newConnectionString = ConnectionString.CheckAndUpdateSAPassword(newConnectionString);

                if (newConnectionString != dbConnectionString)
                {
                    Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", newConnectionString, true);
                    dbConnectionString = newConnectionString;
                }

                _appConnectionString = ConnectionString.GetConnectionStringForDotNet2(dbConnectionString);
                // Passwords are masked before logging. Example: "Server=x;Password=abc;Database=y"
                // is logged as "Server=x;Password=*****;Database=y".
                _logger.Log(99, "Trying to connect to ConnectionString: " + System.Text.RegularExpressions.Regex.Replace(_appConnectionString ?? "", @"(?i)(password|pwd)\s*=\s*[^;]*", "$1=*****"));
                // Once 60 attempts have failed, the check is skipped and the previous result
                // stands.
                if (_checkDBAttempts < 61)
                {
                    String checkSqlConnectionExceptionMessage;
                    _sqlConnected = ConnectionString.CheckDBConnection(_appConnectionString, out checkSqlConnectionExceptionMessage);
                    if (!_sqlConnected)
                    {
                        _logger.Log(99, "DB Connection: string invalid or SQL service not running! " + checkSqlConnectionExceptionMessage);
                    }
                }

                // On success, the queue, server and event sink are created before the schema
                // update, so the handlers have what they need once events are attached.
                if (_sqlConnected)
                {
                    _eventAddressUpdate = new Queue();
                    _bigSrv3 = new BIGServer();
                    _logger.Log(99, "SQL Server connection OK!");

                    _bigSrv3EventSink = new BIGServer3EventSink();
                    // Looks up the connection point for the server's event interface by its GUID
                    // and advises the sink, so COM events reach _bigSrv3EventSink. The cookie is
                    // kept only in a local variable.
                    System.Runtime.InteropServices.ComTypes.IConnectionPointContainer iConnPointContainerLocalVariable = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)_bigSrv3;
                    System.Runtime.InteropServices.ComTypes.IConnectionPoint iConnectionPointLocalVariable;
                    Guid bigServerCookGuid = typeof(IBIGServer3Events).GUID;
                    iConnPointContainerLocalVariable.FindConnectionPoint(ref bigServerCookGuid, out iConnectionPointLocalVariable);
                    int newCookLocalVariable = 0;
                    iConnectionPointLocalVariable.Advise(_bigSrv3EventSink, out newCookLocalVariable);
                    // The server receives the provider-style string, while _bigQuery below
                    // receives the .NET-form one.
                    _bigSrv3.DBConnectionString = dbConnectionString;

                    _logger.Log(99, "Executing BigServer3 UpdateDB...");
                    _bigQuery = new BIGQuery(ref _logger, _appConnectionString);

                    // If the scalar query returns an empty string, UpdateDB is called with true;
                    // otherwise with false.
                    String tmpDeviceState = _bigQuery.GetScalarRequestValue("SELECT STATES FROM DEVICE_KINDS WHERE ID = 12");
                    Int64 bigRetValue;
                    // The special function's return value in bigRetValue is not checked.
                    _bigSrv3.SpecialFunction("ISVIMAR", "True", "", "", "", out bigRetValue);
                    // If the server's schema update fails, the error is logged and nothing more
                    // happens: no key timer is created, so the managers never start and no retry
                    // is scheduled.
                    if (!_bigSrv3.UpdateDB(tmpDeviceState.Length == 0))
                    {
                        _logger.Log(99, "ERROR: Failed BigServer3 UpdateDB.");
                    }
                    else
                    {
                        // The later database steps run in order only after the server's update
                        // succeeded: known devices, the query helper's own update, the telegram
                        // log table, then the settings migration.
                        _bigQuery.LoadKnownDevice(true, true);
                        _bigQuery.UpdateDB();
                        DB.CreateTable_LogAllTelegrams(_appConnectionString);
                        UpdateSettingsDB(_appConnectionString);
                        // The flag is cleared before the update runs, so even a failed update is
                        // not retried on the next start.
                        if (_clearAddressLastValue)
                        {
                            _clearAddressLastValue = false;
                            _bigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET LASTVALUE=NULL, LASTTECHVALUE=NULL, LASTVALUE_TIMESTAMP=NULL;", 30);
                        }
                        _logger.Log(99, "BigServer3 UpdateDB executed.");

                        _bigSrv3.UpdateNotTreeAddresses = true;

                        _bigSrv3.MasterGatewayHost = Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "MasterGatewayHost", "127.0.0.1", true);
                        _logger.Log(99, "Connecting to MasterGateway at host: " + _bigSrv3.MasterGatewayHost);
                        _bigSrv3.MasterGatewayPort = Registry.GetKeyFromRegAsInt("SOFTWARE\\Melveto\\WCS\\WCSService", "MasterGatewayPort", 4321, true);
                        _logger.Log(99, "                            on port: " + _bigSrv3.MasterGatewayPort.ToString());

                        _bigSrv3.UseCryptography = Registry.GetKeyFromRegAsBool("SOFTWARE\\Melveto\\WCS\\WCSService", "MasterGatewayUseCrypto", false, true);
                        if (_bigSrv3.UseCryptography)
                        {
                            // The stored key is decrypted with the XOR algorithm and a fixed
                            // literal key string. An empty registry value is passed to the
                            // decryptor as it is.
                            _bigSrv3.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.XOR,
                                Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "MasterGatewayCryptoKey", ""),
                                "CRYPTO_KEY_PLACEHOLDER");
                        }

                        _bigSrv3.DecimalDigits = 1;

                        // AccessAddressesUpdated is reset to "false" on every start.
                        DB.SetDatabaseParameter(_appConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "AccessAddressesUpdated",
                        "VALUE",
                        "false");

                        // Client connection rows older than 15 minutes are deleted. Example: at
                        // 10:00 every row stamped before 09:45 goes.
                        _bigQuery.DeleteRequest("CLIENT_CONNECTIONS", "TIMESTAMP<" + Conversion.DateTimeToSQL(DateTime.Now.AddMinutes(-15)));

                        // Any logic reload flag left over from before a pause is cleared, so
                        // address updates reach the logic manager again.
                        _isLogicUpdating = false;

                        if (_hwKeyUtils != null)
                        {
                            _hwKeyUtils = null;
                        }
                        // A fresh key helper and a fresh key timer are created on every successful
                        // start. The first check runs after 1 s, and the handler then sets the
                        // longer intervals.
                        _hwKeyUtils = new HardwareKeyUtilities(ref _logger);

                        if (_timerClientConnectedAndHWKey != null)
                        {
                            _timerClientConnectedAndHWKey = null;
                        }
                        _timerClientConnectedAndHWKey = new System.Timers.Timer();
                        _timerClientConnectedAndHWKey.Interval = 1000;
                        _timerClientConnectedAndHWKey.Elapsed += new System.Timers.ElapsedEventHandler(timerClientConnectedAndHWKey_Elapsed);
                        _timerClientConnectedAndHWKey.Start();

                    }

                }
                else
                {
                    // Failure path: returns false and retries every 10 s. The counter goes 1, 2,
                    // …; when the 60th failure raises it to 61, Stop() ends the service after
                    // roughly ten minutes of retries.
                    _logger.Log(99, "SQL Server connection not available or wrong connection string.");

                    retValue = false;
                    _logger.Log(99, "Wait for next attempt (5 seconds)... (Current attempt " + _checkDBAttempts + " of 60)");
                    _checkDBAttempts++;
                    if (_checkDBAttempts < 61)
                    {
                        _startTimer.Interval = 10000;
                        _startTimer.Start();
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends this attempt, returns false, and schedules no retry.
                _logger.Log(99, this.GetType().Name, "DelayedServiceStart", ex.Message);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Update PMT Service Status
        /// </summary>
        private void RefreshPMSServiceStatus()
        {
            // Reads PMS activation from the hardware key, sets the PMS interface service's start
            // mode and running state to match, then reads back whether it runs. Clients are told
            // only when either value changed. Example: the old pair was (false, false); the key
            // now grants activation and the service starts, giving (true, true), so status "2" is
            // sent.
            try
            {
                Boolean oldPmsActivation = _pmsActivation;
                Boolean oldPmsServiceStarted = _pmsServiceStarted;
                String outError;

                // Called on every successful key check, so a key change is picked up within one
                // timer period.
                _pmsActivation = _hwKeyUtils.VerifyGestActivation();
                _logger.Log(99, "HardwareKeyUtils - VerifyGestActivation: PMS activation = " + _pmsActivation.ToString());
                if (_pmsActivation)
                {
                    if (OperatingSystem.SetServiceStartMode("srvMelvetoWCStoPMSinterface", ServiceStartMode.Automatic, out outError) == false)
                    {
                        _logger.Log(99, "RefreshPMSServiceStatus - SetServiceStartMode automatic for service 'srvMelvetoWCStoPMSinterface' return false: " + outError);
                    }
                    if (OperatingSystem.StartService("srvMelvetoWCStoPMSinterface", out outError) == false)
                    {
                        _logger.Log(99, "RefreshPMSServiceStatus - StartService 'srvMelvetoWCStoPMSinterface' return false: " + outError);
                    }
                }
                else
                {
                    // Without activation the service is set to Disabled and stopped. Each failure
                    // is logged without stopping the method.
                    if (OperatingSystem.SetServiceStartMode("srvMelvetoWCStoPMSinterface", ServiceStartMode.Disabled, out outError) == false)
                    {
                        _logger.Log(99, "RefreshPMSServiceStatus - SetServiceStartMode manual for service 'srvMelvetoWCStoPMSinterface' return false: " + outError);
                    }
                    if (OperatingSystem.StopService("srvMelvetoWCStoPMSinterface", out outError) == false)
                    {
                        _logger.Log(99, "RefreshPMSServiceStatus - StopService 'srvMelvetoWCStoPMSinterface' return false: " + outError);
                    }
                }

                String serviceExeName;
                String outServiceStatus;
                Boolean isService;
                Int32 startMode;
                if (OperatingSystem.GetServiceDetails("srvMelvetoWCStoPMSinterface", out serviceExeName, out outServiceStatus, out isService, out startMode, out outError))
                {
                    // Running state is taken by comparing the second value returned by
                    // GetServiceDetails with the text "Running". If the details cannot be read,
                    // the service counts as not running.
                    _pmsServiceStarted = ServiceControllerStatus.Running.ToString() == outServiceStatus;
                }
                else
                {
                    _pmsServiceStarted = false;
                }
                if (oldPmsActivation != _pmsActivation || oldPmsServiceStarted != _pmsServiceStarted)
                {
                    SendRefreshPMSServiceStatus();
                    if (_bigSrv3 != null)
                    {
                        // After a broadcast every connected client has the new status, so the list
                        // is rebuilt from the current clients. The client-list handler then sends
                        // only to clients that connect later.
                        _bigServerClient.Clear();
                        for (Int32 i = 0; i < _bigSrv3.WelbeRiaClientCount(); i++)
                        {
                            _bigServerClient.Add(_bigSrv3.WelbeRiaClients(i).GUID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(99, this.GetType().Name, "RefreshPMSServiceStatus", ex.Message);
            }
        }

        /// <summary>
        /// Send Request to Refresh PMS Service Status
        /// </summary>
        private void SendRefreshPMSServiceStatus(String DestinationClientInstanceGUID = "")
        {
            // Status code: "0" when PMS is not activated, "1" when activated but the interface
            // service is not running, "2" when activated and running. It is sent as the
            // RESERVED_WCSPMS_STATUS_CHANGED value on the reserved instance, either with the empty
            // default destination or with one client's GUID.
            try
            {
                if (_bigSrv3 != null)
                {
                    Int64 retInfo;
                    String refreshMessage = "0";
                    if (_pmsActivation)
                    {
                        if (_pmsServiceStarted)
                        {
                            refreshMessage = "2";
                        }
                        else
                        {
                            refreshMessage = "1";
                        }
                    }
                    _bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCSPMS_STATUS_CHANGED", refreshMessage, 0, "STRING", out retInfo, BIGServer3.Priority.prLow, DestinationClientInstanceGUID);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(99, this.GetType().Name, "SendRefreshPMSServiceStatus", ex.Message);
            }
        }

        /// <summary>
        /// Timer per gestire accessi e tempo mancante connessione lama HR-KEY
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerClientConnectedAndHWKey_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips everything during a restore or after the timer field is gone. Otherwise the
            // timer is stopped while the check runs and restarted in finally, whatever the
            // outcome; the interval chosen below sets the next check time.
            if (!_restoreRequest && _timerClientConnectedAndHWKey != null)
            {
                Boolean isClient = false;
                Licence_TypeVersion oType = default(Licence_TypeVersion);
                Licence_HotelVersion oHotelVersion = default(Licence_HotelVersion);
                try
                {
                    _timerClientConnectedAndHWKey.Stop();
                    if (_hwKeyUtils == null)
                    {
                        _hwKeyUtils = new HardwareKeyUtilities(ref _logger);
                    }

                    // Retrieve values from Key - Licence type, Client and max rooms
                    UInt32 OutHkNumberOfConnections;
                    UInt32 OutHkNumberOfRooms;
                    String OutErrorMessage;
                    uint OutHkErrorCode;
                    Boolean shortTimeMessageWasSent;
                    Byte[] currentKeyData;
                    // The running assembly's version string is passed to the key check. Licence
                    // type, hotel version, client flag and the connection and room limits come
                    // back as out values.
                    if (!_hwKeyUtils.VerifyHardwareKeysState(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), out oType, out oHotelVersion, out isClient, out shortTimeMessageWasSent, out OutHkNumberOfConnections, out OutHkNumberOfRooms, out OutErrorMessage, out OutHkErrorCode, out currentKeyData))
                    {
                        //si è aperta una finestra di tempo ...
                        if (!_checkingHWKeyOnStart)
                        {
                            if (_logger != null)
                            {
                                _logger.Log(99, "VerifyHardwareKeysState FAILED: check hardware key presence! Service will be paused...");
                            }
                            // A failed check after a successful start pauses the service. OnPause
                            // stops this timer, but the finally block restarts it, so checks go on
                            // every 30 s and a later success takes the paused branch.
                            OnPause();
                        }
                        else
                        {
                            if (_logger != null)
                            {
                                _logger.Log(99, "VerifyHardwareKeysState FAILED: check hardware key presence! Service not started.");
                            }
                        }
                        // Both failure paths retry in 30 s.
                        _timerClientConnectedAndHWKey.Interval = 30000;
                    }
                    else
                    {
                        // A client key counts as a failure for this service: it pauses or does not
                        // start, and both limits are written as "0" to SETTINGS.
                        if (isClient)
                        {
                            if (!_checkingHWKeyOnStart)
                            {
                                if (_logger != null)
                                {
                                    _logger.Log(99, "VerifyHardwareKeysState FAILED: hardware key CLIENT! Service will be paused...");
                                }
                                OnPause();
                            }
                            else
                            {
                                if (_logger != null)
                                {
                                    _logger.Log(99, "VerifyHardwareKeysState FAILED: hardware key CLIENT! Service not started.");
                                }
                            }
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "MaxConnections",
                                "VALUE",
                                "0");
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "MaxRooms",
                                "VALUE",
                                "0");
                            _timerClientConnectedAndHWKey.Interval = 30000;
                        }
                        else
                        {
                            // A success while paused stops everything and ends the process with
                            // exit code 1, instead of resuming in place.
                            if (_isPauseState)
                            {
                                if (_logger != null)
                                {
                                    _logger.Log(99, "VerifyHardwareKeysState SUCCESS: Service will be restarted after puased...");
                                }
                                StopService();
                                Environment.Exit(1);
                            }
                            else
                            {
                                // First success of this start cycle: events are attached before
                                // the managers start and before the gateway connection, so the
                                // connection event reaches its handler. The managers start in the
                                // order access, backup, core, logic.
                                if (_checkingHWKeyOnStart)
                                {
                                    if (_logger != null)
                                    {
                                        _logger.Log(99, "Attaching BIGServer3 events.");
                                    }
                                    AttachBIGServer3Events();
                                    StartAccessManager();
                                    StartBackupManager();
                                    StartCoreManager();
                                    StartLogicManager();

                                    // Only asks for the connection. Login, tree population and
                                    // scenario loading happen in the master gateway connection
                                    // handler when the event arrives.
                                    _bigSrv3.ConnectToMasterGateway();

                                    // Cleared last, so an exception in any setup step leaves it
                                    // true and the next tick repeats the whole setup.
                                    _checkingHWKeyOnStart = false;
                                }
                                RefreshPMSServiceStatus();
                                // For the demo licence type, every environment of type 3 is
                                // rewritten to type 2 on each successful check.
                                if (oType == Licence_TypeVersion.ASCENSORE_DEMO)
                                {
                                    _bigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET [TYPE_ENVIRONMENT]=2 WHERE [TYPE_ENVIRONMENT]=3;", 30);
                                }
                                if (_logger != null)
                                {
                                    _logger.Log(99, "VerifyHardwareKeysState SUCCESS - Type: " + oType.ToString() + "; HotelVersion: " + oHotelVersion.ToString() + "; max connections: " + OutHkNumberOfConnections + "; max rooms: " + OutHkNumberOfRooms);
                                }
                            }
                            // Licence type, hotel version and both limits are written to SETTINGS
                            // on every successful check. The enums are stored as their integer
                            // values.
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "SoftwareType",
                                "VALUE",
                                ((Int32)oType).ToString());
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "HotelVersion",
                                "VALUE",
                                ((Int32)oHotelVersion).ToString());
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "MaxConnections",
                                "VALUE",
                                OutHkNumberOfConnections.ToString());
                            DB.SetDatabaseParameter(_appConnectionString,
                                "SETTINGS",
                                new String[] { },
                                new String[] { },
                                "NAME",
                                "MaxRooms",
                                "VALUE",
                                OutHkNumberOfRooms.ToString());
                            // The next check runs in 60 s. Client connection rows older than that
                            // interval are deleted; example: at 10:00:00, rows stamped before
                            // 09:59:00 go.
                            _timerClientConnectedAndHWKey.Interval = 60000;
                            _bigQuery.DeleteRequest("CLIENT_CONNECTIONS", "TIMESTAMP<" + Conversion.DateTimeToSQL(DateTime.Now.AddMilliseconds(-_timerClientConnectedAndHWKey.Interval)));
                        }
                    }

                }
                catch (Exception exc)
                {
                    if (_logger != null)
                    {
                        _logger.Log(99, this.GetType().Name, "timerClientConnectedAndHWKey_Elapsed", exc.Message);
                    }
                }
                finally
                {
                    _timerClientConnectedAndHWKey.Start();
                }
            }
        }

        /// <summary>
        /// When a logic reload ends, the flag is cleared and the server's pending updates are
        /// drained at once, so changes that arrived during the reload are queued without waiting
        /// for the next event.
        /// </summary>
        private void LorleVo_UpdateLogicEnded()
        {
            _isLogicUpdating = false;
            BigSrv3EventSink_OnEventAddressUpdated();
        }
        void RestartBackupManager()
        {
            _logger.Log(99, "Restart BIGBackupManager after settings changed (OnEventReservedAddressUpdated).");
            StopBackupManager();
            StartBackupManager();
        }
        /// <summary>
        /// Force is passed as the first argument and false as the second, so a forced refresh comes
        /// only from the master gateway connection handler or from a RESERVED_DB_ADDRESSES_REFRESH
        /// value of "True".
        /// </summary>
        void PopulateTree(Boolean Force = false)
        {
            _bigSrv3.PopulateTree(Force, false);
        }
        /// <summary>
        /// Event handling for all reserved addresses
        /// </summary>
        private void BigSrv3EventSink_OnEventReservedAddressUpdated(String InstanceGUID, String Address, String Value, String ClientInstanceGUID)
        {

            // Handles values written to reserved addresses, but only for the fixed reserved
            // instance GUID; updates on any other instance are ignored here. Most cases start the
            // work on a new thread or task, so the COM callback returns without waiting. The
            // restore, restart and scenario cases run on the calling thread.
            String tmpServiceName;
            if (InstanceGUID == "11111111-1111-1111-1111-111111111111")
            {
                Boolean stopped;
                Int32 i;
                switch (Address)
                {
                    case "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED":
                        {
                            _logger.Log(99, "Reserved address updated: InstanceGUID " + InstanceGUID + ", Address " + Address);
                            // Requests without a value are ignored.
                            if (_coreManager != null && Value != null)
                            {
                                new System.Threading.Thread(delegate ()
                                {
                                    _coreManager.StartWriteAccessControlFailedOperation(Value);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED":
                        {
                            _logger.Log(99, "Reserved address updated: InstanceGUID " + InstanceGUID + ", Address " + Address);
                            if (_coreManager != null)
                            {
                                // A non-empty value is passed through; an empty or null value
                                // calls the parameterless overload instead.
                                if (Value != null && Value.Length > 0)
                                {
                                    new System.Threading.Thread(delegate ()
                                    {
                                        _coreManager.StartWriteOtherFailedOperation(Value);
                                    }).Start();
                                }
                                else
                                {
                                    new System.Threading.Thread(_coreManager.StartWriteOtherFailedOperation).Start();
                                }
                            }
                            break;
                        }
                    case "RESERVED_DB_CLEANFRIGOBAR_REFRESH":
                        {
                            if (_coreManager != null && Value != null)
                            {
                                new System.Threading.Thread(delegate ()
                                {
                                    _coreManager.ReloadCleaningFrigobarAddresses(Value);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_ACCESSADDRESSES_REFRESH":
                        {
                            if (_accessManager != null)
                            {
                                new System.Threading.Thread(_accessManager.LoadAccessAddresses).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_SENDDATETIME_REFRESH":
                        {
                            if (_coreManager != null && Value != null)
                            {
                                new System.Threading.Thread(delegate ()
                                {
                                    _coreManager.RefreshSendDateTimeOnBusTimer(Value);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_ACCESSPARAMETER_REFRESH":
                        {
                            if (_accessManager != null)
                            {
                                new System.Threading.Thread(_accessManager.RefreshParameters).Start();
                            }
                            break;
                        }
                    case "RESERVED_ACCESS_FORCEPOLLINGLOOP":
                        {
                            if (_accessManager != null && Value != null)
                            {
                                new Thread(delegate ()
                                {
                                    _accessManager.ExecPollingLoop(Value);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_ADDRESSES_REFRESH":
                        {
                            if (_bigSrv3 != null)
                            {
                                new System.Threading.Thread(delegate ()
                                {
                                    // The tree is forced only when the value equals
                                    // true.ToString(), that is "True".
                                    PopulateTree(Value == true.ToString());
                                }).Start();
                            }
                            // Custom descriptions for access devices are reloaded together with
                            // the address refresh.
                            if (_accessManager != null)
                            {
                                new System.Threading.Thread(_accessManager.ReloadAccessDevicesCustomDescriptions).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_BIGLOGICS_REFRESH":
                        {
                            if (_logicManager != null)
                            {
                                // The flag is set before the reload thread starts, so address
                                // updates skip the logic manager until LorleVo_UpdateLogicEnded
                                // clears it.
                                _isLogicUpdating = true;
                                new System.Threading.Thread(_logicManager.LoadBIGLogicsCollectionFromDB).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_MACRO_REFRESH":
                        {
                            if (_logicManager != null)
                            {
                                _isLogicUpdating = true;
                                new System.Threading.Thread(_logicManager.LoadMacroDLL).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_BACKUP_REFRESH":
                        {
                            if (_backupManager != null)
                            {
                                // The whole backup manager is restarted on its own thread, so it
                                // picks up the changed schedule settings.
                                new Thread(RestartBackupManager).Start();
                            }
                            break;
                        }
                    case "RESERVED_REQUEST_BACKUP":
                        {
                            // The backup runs on its own thread. The requesting client's GUID is
                            // passed along with the value.
                            if (_backupManager != null)
                            {
                                new Thread(delegate ()
                                {
                                    _backupManager.Backup(Value, ClientInstanceGUID);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_REQUEST_RESTORE":
                        {
                            _logger.Log(99, "Reserved address updated: InstanceGUID " + InstanceGUID + ", Address " + Address + ", Value " + Value + ", ClientInstanceGUID " + ClientInstanceGUID);
                            if (_backupManager != null)
                            {
                                // Restore sequence: the key timer is unhooked and stopped so no
                                // check runs mid-restore; managers are stopped, server events
                                // detached and the server closed; then every listed service is
                                // stopped. The restore runs only if all of them stopped. Either
                                // way RestartAfterRestore is written and the process ends, so the
                                // next OnStart restarts the companion services.
                                if (Value != null && Value.Length > 0)
                                {
                                    _timerClientConnectedAndHWKey.Elapsed -= new System.Timers.ElapsedEventHandler(timerClientConnectedAndHWKey_Elapsed);
                                    _timerClientConnectedAndHWKey.Stop();
                                    StopCoreManager();
                                    StopLogicManager();
                                    try
                                    {
                                        StopAccessManager();
                                    }
                                    catch (Exception exc) { }

                                    // Short pauses separate the manager teardown, the server
                                    // shutdown and the service stops.
                                    Thread.Sleep(500);
                                    _logger.Log(99, "Detach BIGServer3 events.");
                                    DetachBIGServer3Events();
                                    _logger.Log(99, "Logout BIGServer3.");
                                    _bigSrv3.Logout();
                                    _bigSrv3.Close();
                                    _bigSrv3 = null;
                                    Thread.Sleep(500);
                                    String result = "";
                                    String[] services = _serviceList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    stopped = true;
                                    // Services are stopped one by one, 300 ms apart. A failure for
                                    // a name containing "WCStoPMS" is not counted and not logged,
                                    // so a PMS interface service that will not stop cannot block
                                    // the restore.
                                    for (i = 0; i <= services.GetUpperBound(0); i++)
                                    {
                                        _logger.Log(99, "Stopping service " + services[i] + "... " + DateTime.Now.ToString("T"));
                                        if (OperatingSystem.StopService(services[i], out result))
                                        {
                                            _logger.Log(99, "Service " + services[i] + " stopped.");
                                        }
                                        else
                                        {
                                            if (!services[i].Contains("WCStoPMS"))
                                            {
                                                stopped = false;
                                                _logger.Log(99, "Unable to stop service " + services[i] + ": " + result);
                                            }
                                        }
                                        Thread.Sleep(300);
                                    }
                                    if (stopped)
                                    {
                                        // The flag is set just before the restore. The master
                                        // gateway handler reads it after the next login to report
                                        // RestoreResult, and the key timer skips checks while it
                                        // is set.
                                        _restoreRequest = true;
                                        Thread.Sleep(500);
                                        _backupManager.Restore(Value, true, true);

                                        //Gestione dei servizi opzionali (AssaAbloy e Salto)
                                        Boolean serviceActivation = DB.GetDatabaseParameterAsBool(_bigQuery.ConnectionString,
                                            "SETTINGS",
                                            new String[] { },
                                            new String[] { },
                                            "NAME",
                                            "AssaAbloyActive",
                                            "VALUE",
                                            false);
                                        // After the restore, the activation flags are read from
                                        // the restored database and each optional gateway is
                                        // disabled or set to Automatic to match, before the
                                        // process exits.
                                        tmpServiceName = "srvMelvetoWCPAssaAbloyVingCardGateway";
                                        if (serviceActivation == false)
                                        {
                                            // Stop and disable the service from starting
                                            _logger.Log(1, "_________________________ AssaAbloy NOT Active, disable service!");
                                            if (OperatingSystem.StopService(tmpServiceName, out result))
                                            {
                                                _logger.Log(1, "_______________________________________ Service stopped");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to stop service: " + result);
                                            }
                                            if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Disabled, out result) == true)
                                            {
                                                _logger.Log(1, "_______________________________________ Service start mode changed");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to change start mode: " + result);
                                            }
                                        }
                                        else
                                        {
                                            // Unlike OnStart, an active gateway is set to
                                            // Automatic here without looking at its current mode.
                                            _logger.Log(1, "_________________________ AssaAbloy Active, set automatic start mode!");
                                            if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Automatic, out result) == true)
                                            {
                                                _logger.Log(1, "_______________________________________ Service start mode changed");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to change start mode: " + result);
                                            }
                                        }

                                        serviceActivation = DB.GetDatabaseParameterAsBool(_bigQuery.ConnectionString,
                                            "SETTINGS",
                                            new String[] { },
                                            new String[] { },
                                            "NAME",
                                            "SaltoActive",
                                            "VALUE",
                                            false);
                                        tmpServiceName = "srvMelvetoWCPSaltoGateway";
                                        if (serviceActivation == false)
                                        {
                                            // Stop and disable the service from starting
                                            _logger.Log(1, "_________________________ Salto NOT Active, disable service!");
                                            if (OperatingSystem.StopService(tmpServiceName, out result))
                                            {
                                                _logger.Log(1, "_______________________________________ Service stopped");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to stop service: " + result);
                                            }
                                            if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Disabled, out result) == true)
                                            {
                                                _logger.Log(1, "_______________________________________ Service start mode changed");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to change start mode: " + result);
                                            }
                                        }
                                        else
                                        {
                                            _logger.Log(1, "_________________________ Salto Active, set automatic start mode!");
                                            if (OperatingSystem.SetServiceStartMode(tmpServiceName, ServiceStartMode.Automatic, out result) == true)
                                            {
                                                _logger.Log(1, "_______________________________________ Service start mode changed");
                                            }
                                            else
                                            {
                                                _logger.Log(1, "_______________________________________ Unable to change start mode: " + result);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        _logger.Log(99, "Unable to stop all services!");
                                        // When some service would not stop, no restore runs and
                                        // ERR_ONSTOP_SERVICES is written to the RestoreResult
                                        // registry value instead.
                                        BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\BIG", "RestoreResult", ((Int32)ERestoreResult.ERR_ONSTOP_SERVICES).ToString(), true);
                                    }
                                    // Written on both outcomes, so the next start re-evaluates the
                                    // optional gateways and starts every listed service.
                                    BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "RestartAfterRestore", "True", true);
                                    StopBackupManager();
                                    _logger.Log(99, "                      Restart service...");

                                    Environment.Exit(1);
                                }
                                else
                                {
                                    // An empty restore value only logs; the service keeps running
                                    // untouched.
                                    _logger.Log(99, "                      value EMPTY!!!");
                                }
                            }
                            break;
                        }
                    case "RESERVED_RESTART_SERVICE":
                        {
                            // Waits 2 s, tears down the managers and the server, and ends the
                            // process. RestartAfterRestore is not written, so the next start takes
                            // the ordinary path and does not restart companion services.
                            Thread.Sleep(2000);
                            StopCoreManager();
                            StopLogicManager();
                            try
                            {
                                StopAccessManager();
                            }
                            catch (Exception exc) { }
                            StopBackupManager();
                            _logger.Log(99, "Detach BIGServer3 events.");
                            DetachBIGServer3Events();
                            _logger.Log(99, "Logout BIGServer3.");
                            _bigSrv3.Logout();
                            _bigSrv3.Close();
                            _bigSrv3 = null;
                            _logger.Log(99, "                      Restart service...");
                            Environment.Exit(1);
                            break;
                        }
                    case "RESERVED_RESTART_SERVICES":
                        {
                            // Same teardown as RESERVED_RESTART_SERVICE, but it also stops every
                            // listed service and writes RestartAfterRestore, so the next OnStart
                            // starts them again, with the optional gateways still controlled by
                            // their flags.
                            Thread.Sleep(2000);
                            StopCoreManager();
                            StopLogicManager();
                            try
                            {
                                StopAccessManager();
                            }
                            catch (Exception exc) { }
                            StopBackupManager();
                            _logger.Log(99, "Detach BIGServer3 events.");
                            DetachBIGServer3Events();
                            _logger.Log(99, "Logout BIGServer3.");
                            _bigSrv3.Logout();
                            _bigSrv3.Close();
                            _bigSrv3 = null;

                            // tmpServiceName is reused to receive StopService's error text.
                            tmpServiceName = "";
                            String[] services = _serviceList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            for (i = 0; i <= services.GetUpperBound(0); i++)
                            {
                                _logger.Log(99, "Stopping service " + services[i] + "... " + DateTime.Now.ToString("T"));
                                if (OperatingSystem.StopService(services[i], out tmpServiceName))
                                {
                                    _logger.Log(99, "Service " + services[i] + " stopped.");
                                }
                                else
                                {
                                    _logger.Log(99, "Unable to stop service " + services[i] + ": " + tmpServiceName);
                                }
                            }
                            BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "RestartAfterRestore", "True", true);
                            _logger.Log(99, "                      Restart service...");
                            Environment.Exit(1);
                            break;
                        }
                    case "RESERVED_REQUEST_EXECLOGIC":
                        {
                            if (_logicManager != null)
                            {
                                // The value is "id|flag[|reservation[|environment]]". Example:
                                // "12|True|305" gives logic 12, flag true, reservation 305 and
                                // environment 0. The first two fields must be present. A missing
                                // or unparsable reservation or environment stays 0, because
                                // TryParse writes 0 on failure.
                                Int32 idBigLogic = Convert.ToInt32(Value.ToString().Split(new char[] { '|' })[0]);
                                Boolean value = Value.ToString().Split(new char[] { '|' })[1] == true.ToString();
                                int reservationID = 0;
                                if (Value.ToString().Split(new char[] { '|' }).GetUpperBound(0) >= 2)
                                {
                                    Int32.TryParse(Value.ToString().Split(new char[] { '|' })[2], out reservationID);
                                }
                                int environmentID = 0;
                                if (Value.ToString().Split(new char[] { '|' }).GetUpperBound(0) >= 3)
                                {
                                    Int32.TryParse(Value.ToString().Split(new char[] { '|' })[3], out environmentID);
                                }

                                // The logic runs on a task, so the callback returns at once.
                                new System.Threading.Tasks.Task(delegate ()
                                {
                                    _logicManager.ExecBIGLogicCommandsAndScenarios(idBigLogic, value, reservationID, environmentID);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_DB_BIGLOGICS_NOTIFICATION_REFRESH":
                        {
                            if (_logicManager != null)
                            {
                                new System.Threading.Tasks.Task(_logicManager.LoadAlarmsNotificationParameters).Start();
                            }
                            break;
                        }
                    case "RESERVED_EMAIL_SETTINGS_REFRESH":
                        {
                            if (_logicManager != null)
                            {
                                // Both managers reload their e-mail parameters on separate tasks.
                                new System.Threading.Tasks.Task(_logicManager.LoadEMailParameters).Start();
                            }
                            if (_coreManager != null)
                            {
                                new System.Threading.Tasks.Task(_coreManager.LoadEMailParameters).Start();
                            }
                            break;
                        }
                    case "RESERVED_ALARM_SOLVED":
                        {
                            if (_logicManager != null)
                            {
                                // The value holds five pipe-separated fields: log IDs, logic IDs,
                                // user, notes, workstation. They stay strings here; the
                                // working-over case converts the first two to integers.
                                String idsBigLogicLog = Value.Split(new char[] { '|' })[0];
                                String idsBigLogic = Value.Split(new char[] { '|' })[1];
                                String username = Value.Split(new char[] { '|' })[2];
                                String solutionNotes = Value.Split(new char[] { '|' })[3];
                                String workstation = Value.Split(new char[] { '|' })[4];
                                _logger.Log(1, "                      solving alarm ..." + idsBigLogicLog + " " + idsBigLogic);
                                new System.Threading.Thread(delegate ()
                                {
                                    _logicManager.OnAlarmArchived(idsBigLogicLog, idsBigLogic, username, solutionNotes, workstation);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_ALARM_WORKINGOVER":
                        {
                            if (_logicManager != null)
                            {
                                Int32 idBigLogicLog = Convert.ToInt32(Value.Split(new char[] { '|' })[0]);
                                Int32 idBigLogic = Convert.ToInt32(Value.Split(new char[] { '|' })[1]);
                                String username = Value.Split(new char[] { '|' })[2];
                                String solutionNotes = Value.Split(new char[] { '|' })[3];
                                String workstation = Value.Split(new char[] { '|' })[4];
                                new System.Threading.Tasks.Task(delegate ()
                                {
                                    _logicManager.OnAlarmWorkingOver(idBigLogicLog, idBigLogic, username, solutionNotes, workstation);
                                }).Start();
                            }
                            break;
                        }
                    case "RESERVED_SCENARIO_EXECUTE":
                        {
                            _logger.Log(99, "___ Received request for execution of Scenario ID=" + Value + " from client IstanceGUID=" + ClientInstanceGUID);
                            // The scenario runs synchronously on the event thread. The value must
                            // be an integer scenario database ID.
                            OnScenarioExecutionRequest(Convert.ToInt32(Value), ClientInstanceGUID);
                            break;
                        }
                    case "RESERVED_SCENARIO_STOP":
                        {
                            _logger.Log(99, "___ Received request for stop Scenario ID=" + Value + " from client IstanceGUID=" + ClientInstanceGUID);
                            // An unknown scenario ID returns null and nothing happens.
                            Scenario s = _bigSrv3.GetScenarioByDBID(Convert.ToInt32(Value), true);
                            if (s != null)
                            {
                                s.StopExecute(ClientInstanceGUID);
                            }
                            break;
                        }
                    case "RESERVED_WCS_MASTERFUNCTION_EXECUTE":
                        {
                            _logger.Log(99, "___ Received request for execution of MasterFunction ID=" + Value);
                            // The master function runs synchronously, and then failed-operation
                            // writing starts on a new thread with its parameterless overload.
                            ExecuteMasterFunction(Value);
                            new System.Threading.Thread(delegate ()
                            {
                                _coreManager.StartWriteOtherFailedOperation();
                            }).Start();
                            break;
                        }
                    case "RESERVED_RESERVATION_ENABLE_AUTOCHECKOUT":
                        {
                            // The value holds two integers joined by an underscore. Example:
                            // "305_1" passes 305 and 1 to the access manager.
                            String[] reservationEnable = Value.Split(new char[] { '_' });
                            new System.Threading.Thread(delegate ()
                            {
                                _accessManager.AddRemoveReservationWithAutocheckOut(Convert.ToInt32(reservationEnable[0]), Convert.ToInt32(reservationEnable[1]));
                            }).Start();
                            break;
                        }
                    case "RESERVED_RESERVATION_ENABLE_AUTOCHECKIN":
                        {
                            // Same "a_b" format as the auto-checkout case.
                            String[] reservationINEnable = Value.Split(new char[] { '_' });
                            new System.Threading.Thread(delegate ()
                            {
                                _accessManager.AddRemoveReservationWithAutocheckIn(Convert.ToInt32(reservationINEnable[0]), Convert.ToInt32(reservationINEnable[1]));
                            }).Start();
                            break;
                        }
                    case "RESERVED_DB_CALENDARS_REFRESH":
                        {
                            if (_logicManager != null)
                            {
                                new System.Threading.Tasks.Task(_logicManager.LoadBIGCalendarsFromDB).Start();
                            }
                            break;
                        }
                    case "RESERVED_CHANGE_WORKINGHOUR":
                        {
                            if (_accessManager != null)
                            {
                                new System.Threading.Tasks.Task(_accessManager.ReloadTimerWCSDeactivateTagsWorkingHours).Start();
                            }
                            break;
                        }
                    case "RESERVED_REQUEST_RELOAD_OTHERFAILEDOPERATIONTIMING":
                        {
                            if (_coreManager != null)
                            {
                                // Reloads the failed-operation timing synchronously, unlike most
                                // cases.
                                _logger.Log(99, "Reserved address updated: InstanceGUID " + InstanceGUID + ", Address " + Address);
                                _coreManager.LoadOtherFailedOperationConfig();
                            }
                            break;
                        }
                    default:
                        {
                            // Names on the reserved instance that match no case and do not start
                            // with "RESERVED_" are handled like ordinary address updates.
                            // Unmatched RESERVED_ names are ignored.
                            if (!Address.StartsWith("RESERVED_"))
                            {
                                // The key is recorded for the next scenario-sync pass; duplicates
                                // are skipped, so each address is checked once per pass.
                                lock (_updatedAddresses)
                                {
                                    String tmpStr = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
                                    if (!_updatedAddresses.Contains(tmpStr))
                                    {
                                        _updatedAddresses.Add(tmpStr);
                                    }
                                }
                                // Both workers are started on demand, so updates arriving before
                                // or after a teardown still get processed. A paused service gets
                                // no new update worker.
                                if (_refreshScenarioSynchThread == null)
                                {
                                    _refreshScenarioSynchThread = new Thread(RefreshScenarioSynch);
                                    _refreshScenarioSynchThread.Start();
                                }
                                if (_eventAddressUpdate == null)
                                {
                                    _eventAddressUpdate = new Queue();
                                }
                                if (_eventAddressUpdateThread == null && !_isPauseState)
                                {
                                    _eventAddressUpdateThread = new Thread(ElaborateAddressUpdate);
                                    _eventAddressUpdateThread.Start();
                                }
                                // Null values are logged and dropped instead of queued.
                                if (Value != null)
                                {
                                    lock (_eventAddressUpdate)
                                    {
                                        _eventAddressUpdate.Enqueue(new EventAddressUpdate(InstanceGUID, Address, Value, DateTime.Now));
                                    }
                                }
                                else
                                {
                                    _logger.Log(99, "BigSrv3EventSink_OnEventReservedAddressUpdated, " + InstanceGUID + "_" + Address + " value is NULL");
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Thread che riceve le variazioni indirizzo da OnEventAddressUpdated e le trasferisce ai vari managers abilitati
        /// Serve per evitare che le singole istanze dei manager rimangano consumano tutte le risorse di connessione di SQL
        /// </summary>
        private void ElaborateAddressUpdate()
        {
            // Moves address changes from the shared queue to the managers, one item per loop pass
            // with a 1 ms sleep after each. This one worker keeps the event callbacks short while
            // each manager gets every change on its own thread.
            try
            {
                // The loop ends when StopService aborts the thread or sets this field to null.
                while (_eventAddressUpdateThread != null && _eventAddressUpdateThread.IsAlive)
                {
                    try
                    {
                        // The queue, the key list and the sync thread are recreated if something
                        // set them to null, so the loop keeps working.
                        if (_eventAddressUpdate == null)
                        {
                            _eventAddressUpdate = new Queue();
                        }
                        if (_updatedAddresses == null)
                        {
                            _updatedAddresses = new List<string>();
                        }
                        if (_refreshScenarioSynchThread == null)
                        {
                            _refreshScenarioSynchThread = new Thread(RefreshScenarioSynch);
                            _refreshScenarioSynchThread.Start();
                        }
                        // Items stay queued while paused. The count is read outside the lock, but
                        // this loop is the only place that dequeues.
                        if (_eventAddressUpdate.Count > 0 && !_isPauseState)
                        {
                            EventAddressUpdate eventAddressUpdate = null;
                            lock (_eventAddressUpdate)
                            {
                                eventAddressUpdate = (EventAddressUpdate)_eventAddressUpdate.Dequeue();
                            }
                            if (eventAddressUpdate != null)
                            {
                                // Each processed key is added to the scenario-sync list as well,
                                // so changes from both sources are checked.
                                lock (_updatedAddresses)
                                {
                                    String tmpStr = BIG.Static.BIG.AddressJoin(eventAddressUpdate.Address, eventAddressUpdate.InstanceGUID);
                                    if (!_updatedAddresses.Contains(tmpStr))
                                    {
                                        _updatedAddresses.Add(tmpStr);
                                    }
                                }
                                // The fields are copied into locals, and the new threads capture
                                // these locals rather than the item, which is set to null below.
                                String instanceGUIDThread = eventAddressUpdate.InstanceGUID;
                                String addressThread = eventAddressUpdate.Address;
                                String valueThread = eventAddressUpdate.Value;
                                DateTime timeStampThread = eventAddressUpdate.TimeStamp;

                                if (instanceGUIDThread != null && addressThread != null && valueThread != null)
                                {
                                    // The logic manager gets the change only when no reload is
                                    // running and its address set contains the upper-cased joined
                                    // key. The access manager gets only addresses it claims. The
                                    // core manager gets every change.
                                    if (_logicManager != null && !_isLogicUpdating && _logicManager.AddressesInLogic != null && _logicManager.AddressesInLogic.Contains(BIG.Static.BIG.AddressJoin(addressThread, instanceGUIDThread).ToUpper()))
                                    {
                                        System.Threading.Thread logicThread = new System.Threading.Thread(delegate ()
                                        {
                                            _logicManager.OnEventAddressUpdated(instanceGUIDThread, addressThread, valueThread);
                                        });
                                        logicThread.Start();
                                    }

                                    if (_accessManager != null && _accessManager.ContainAccessAddress(instanceGUIDThread, addressThread))
                                    {
                                        System.Threading.Thread accessThread = new System.Threading.Thread(delegate ()
                                        {
                                            _accessManager.OnEventAddressUpdated(instanceGUIDThread, addressThread, valueThread, timeStampThread);
                                        });
                                        accessThread.Start();
                                    }

                                    if (_coreManager != null)
                                    {
                                        System.Threading.Thread coreThread = new System.Threading.Thread(delegate ()
                                        {
                                            _coreManager.OnEventAddressUpdated(instanceGUIDThread, addressThread, valueThread);
                                        });
                                        coreThread.Start();
                                    }
                                }
                            }
                            // The reference is released before the 1 ms sleep and the next pass.
                            eventAddressUpdate = null;
                        }
                    }
                    catch (Exception exc)
                    {
                        _logger.Log(99, this.GetType().Name, "eventAddressUpdateThread (inside WHILE eventAddressUpdateThread.IsAlive)", exc.Message);
                    }
                    finally
                    {
                        // The 1 ms sleep runs on every pass, including idle ones, so an empty
                        // queue does not spin the processor.
                        Thread.Sleep(1);
                    }
                }
                // Reached only when the loop condition turns false; an abort goes to the outer
                // empty catch instead.
                _logger.Log(1, "eventAddressUpdateThread (exit from WHILE eventAddressUpdateThread.IsAlive)");
            }
            catch
            { }
        }

        /// <summary>
        /// Thread che ricalcola SCENARIOS.SYNCHRONIZED
        /// </summary>
        private void RefreshScenarioSynch()
        {
            // Keeps one connection open for the life of the loop. Each pass takes the addresses
            // changed since the last pass, finds the scenarios with commands on them, recomputes
            // SCENARIOS.Synchronized for each one, and sends all results to clients in one
            // reserved-address refresh.
            SqlConnection cnn = new SqlConnection();
            SqlCommand cmd = new SqlCommand();
            SqlDataReader rst = null;
            try
            {
                cnn.ConnectionString = _bigQuery.ConnectionString;
                cmd.Connection = cnn;
                cmd.CommandType = CommandType.Text;
                cnn.Open();
                if (_updatedAddresses == null)
                {
                    _updatedAddresses = new List<string>();
                }
                while (_refreshScenarioSynchThread.IsAlive)
                {
                    try
                    {
                        List<String> tmpAddressesReferenced = null;
                        // The list is copied and cleared under the lock, so producers can keep
                        // adding keys while the SQL work runs.
                        lock (_updatedAddresses)
                        {
                            tmpAddressesReferenced = new List<string>(_updatedAddresses);
                            _updatedAddresses.Clear();
                        }

                        if (tmpAddressesReferenced != null && tmpAddressesReferenced.Count > 0)
                        {
                            String addressesReferencedForSQLQuery = "";
                            for (Int32 i = 0; i < tmpAddressesReferenced.Count; i++)
                            {
                                if (addressesReferencedForSQLQuery.Length > 0)
                                {
                                    addressesReferencedForSQLQuery += ",";
                                }
                                // Each key is quoted with its single quotes doubled. Example: keys
                                // A and B'C give 'A','B''C'. The query compares them with
                                // INSTANCEGUID + '_' + ADDRESS, so AddressJoin keys have to match
                                // that form.
                                addressesReferencedForSQLQuery += "'" + (tmpAddressesReferenced[i] ?? "").Replace("'", "''") + "'";
                            }
                            String sqlStr = "SELECT DISTINCT ID_SCENARIO FROM [COMMANDS] WHERE [INSTANCEGUID] + '_' + [ADDRESS]  IN (" + addressesReferencedForSQLQuery + ");";
                            List<int> scenarios = new List<int>();
                            cmd.CommandText = sqlStr;
                            rst = cmd.ExecuteReader();
                            if (rst.HasRows)
                            {
                                while (rst.Read())
                                {
                                    scenarios.Add(Convert.ToInt32(rst["ID_SCENARIO"]));
                                }
                            }
                            // The reader is closed before the next command runs on the same
                            // connection.
                            rst.Close();
                            String refreshValue = "";
                            for (Int32 i = 0; i < scenarios.Count; i++)
                            {
                                if (!_refreshScenarioSynchThread.IsAlive)
                                {
                                    break;
                                }
                                // A recursive CTE collects the scenario's commands plus the
                                // commands of every scenario it calls through kind-2 commands. It
                                // counts address commands whose value differs from the address's
                                // LASTVALUE and scenario commands whose target is running.
                                // Non-numeric command values become '0' for the scenario join.
                                // Example: scenario 7 has two address commands, one matching and
                                // one not, so the count is 1 and Synchronized is 0.
                                cmd.CommandText = "WITH ScenarioCommands AS (SELECT INSTANCEGUID,[ADDRESS], COMMAND_VALUE, COMMAND_KIND, CASE WHEN ISNUMERIC(COMMAND_VALUE) = 0 THEN '0' ELSE COMMAND_VALUE END AS JoinScenario FROM COMMANDS WHERE ID_SCENARIO=" + scenarios[i].ToString() + " UNION ALL SELECT  m.INSTANCEGUID, m.[ADDRESS], m.COMMAND_VALUE, m.COMMAND_KIND, CASE WHEN ISNUMERIC(m.COMMAND_VALUE) = 0 THEN '0' ELSE m.COMMAND_VALUE END JoinScenario FROM COMMANDS m INNER JOIN ScenarioCommands ON m.ID_SCENARIO=ScenarioCommands.COMMAND_VALUE AND ScenarioCommands.COMMAND_KIND=2 ) SELECT COUNT(*) AS NotSynchronized FROM ScenarioCommands LEFT OUTER JOIN ADDRESSES ON ADDRESSES.[ADDRESS] = ScenarioCommands.[ADDRESS] AND ADDRESSES.INSTANCEGUID = ScenarioCommands.INSTANCEGUID LEFT OUTER JOIN SCENARIOS ON ScenarioCommands.COMMAND_KIND=" + ((Int32)BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND SCENARIOS.ID = ScenarioCommands.JoinScenario WHERE (COMMAND_KIND=" + ((Int32)BIG.Static.Enum.IBCommandKind.Address).ToString() + " AND convert(nvarchar(255), COMMAND_VALUE) <> convert(nvarchar(255), LASTVALUE)) OR (COMMAND_KIND = " + ((Int32)BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND Running = 1)";
                                String synchronized = Conversion.GetBitFromBoolean(Convert.ToInt32(cmd.ExecuteScalar()) == 0).ToString();
                                if (refreshValue.Length > 0)
                                {
                                    refreshValue += "|";
                                }
                                // Results are joined as "id,bit" pairs separated by pipes, for
                                // example "7,0|9,1".
                                refreshValue += scenarios[i].ToString() + "," + synchronized;
                                cmd.CommandText = "UPDATE SCENARIOS SET Synchronized=" + synchronized + " WHERE ID=" + scenarios[i].ToString();
                                cmd.ExecuteNonQuery();
                                // A 100 ms pause separates scenarios, which spreads the load when
                                // many scenarios share an address.
                                Thread.Sleep(100);
                            }
                            Int64 retInfo;

                            // The refresh is sent even when no scenario matched, with an empty
                            // value.
                            _bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIOS_SYNCHRONIZATION", refreshValue, 0, "STRING", out retInfo, BIGServer3.Priority.prLow, "");
                        }
                    }
                    catch (Exception exc)
                    {
                        _logger.Log(99, this.GetType().Name, "RefreshScenarioSynch (inside WHILE refreshScenarioSynchThread.IsAlive)", exc.Message);
                    }
                    finally
                    {
                        // The interval is read from SETTINGS on every pass, 5 s by default. It is
                        // waited out in 100 ms steps, so a value of 5 gives 50 steps.
                        Int32 refreshScenarioSynchInterval = DB.GetDatabaseParameterAsInt(_bigQuery.ConnectionString,
                            "SETTINGS",
                            new String[] { },
                            new String[] { },
                            "NAME",
                            "RefreshScenarioSynchInterval",
                            "VALUE",
                            5);
                        //Wait for next execution...
                        for (Int32 k = 0; (_refreshScenarioSynchThread.IsAlive && k < ((refreshScenarioSynchInterval) * 10)); k++)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
                cnn.Close();
            }
            catch (Exception exc)
            { }
            finally
            {
                if (rst != null && !rst.IsClosed)
                {
                    rst.Close();
                }
                if (cnn != null && cnn.State != ConnectionState.Closed)
                {
                    cnn.Close();
                }
            }
        }


        /// <summary>
        /// Event handling for all gateway addresses updated
        /// </summary>
        private void BigSrv3EventSink_OnEventAddressUpdated()
        {
            // Drains every pending update from the server until GetUpdatedAddresses returns false.
            // Each item gets an EventAddressUpdate with the converted timestamp and is queued for
            // ElaborateAddressUpdate. Called both by the server event and after a logic reload
            // ends.
            try
            {
                String InstanceGUID;
                String Address;
                String RawValue;
                String AddressDescription;
                String ManufacturerItemID;
                Int32 ChannelNumber;
                String TimeStamp;
                BIGServer3.Priority MessagePriority;
                String ValueDataType;
                Int32 ItemKind;
                String Value;

                if (_eventAddressUpdate == null)
                {
                    _eventAddressUpdate = new Queue();
                }
                // The update worker is started on demand, except while paused.
                if (_eventAddressUpdateThread == null && !_isPauseState)
                {
                    _eventAddressUpdateThread = new Thread(ElaborateAddressUpdate);
                    _eventAddressUpdateThread.Start();
                }
                while (_bigSrv3.GetUpdatedAddresses(out InstanceGUID, out Address, out RawValue, out AddressDescription, out ManufacturerItemID, out ChannelNumber, out TimeStamp, out MessagePriority, out ValueDataType, out ItemKind, out Value))
                {
                    // For character and string data types, null address, description and item ID
                    // are turned into empty strings.
                    if (ValueDataType == @"CHAR" || ValueDataType == @"STRING")
                    {
                        if (Address == null)
                        {
                            Address = "";
                        }
                        if (AddressDescription == null)
                        {
                            AddressDescription = "";
                        }
                        if (ManufacturerItemID == null)
                        {
                            ManufacturerItemID = "";
                        }
                    }
                    if (RawValue != null)
                    {
                        // Items of kind 4 are dropped; everything else with a raw value is queued.
                        if (4 != ItemKind)
                        {
                            lock (_eventAddressUpdate)
                            {
                                // The raw value is queued, not the converted Value.
                                _eventAddressUpdate.Enqueue(new EventAddressUpdate(InstanceGUID, Address, RawValue, BIG.Static.BIG.GetDateTimeWelbeRiaFormat(TimeStamp)));
                            }
                        }
                    }
                    else
                    {
                        _logger.Log(99, "BigSrv3EventSink_OnEventAddressUpdated, " + InstanceGUID + "_" + Address + " value is NULL");
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "BigSrv3EventSink_OnEventDeviceUpdated", exc.Message);
            }
        }
        /// <summary>
        /// Event handling BIGSERVER3 errors
        /// </summary>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorDescription"></param>
        private void BigSrv3EventSink_OnEventError(int ErrorCode, string ErrorDescription)
        {
            try
            {
                // After a cryptography or XML format error, the settings are reloaded from the
                // SETTINGS table (not from the registry values used at startup), so changes made
                // there take effect without a restart.
                BIGServer3.ErrorCodes errCode = (BIGServer3.ErrorCodes)ErrorCode;
                if (errCode == BIGServer3.ErrorCodes.CryptographyError ||
                    errCode == BIGServer3.ErrorCodes.XMLFormatError)
                {
                    _logger.Log(99, "Refresh cryptography settings after BigSrv3EventSink_OnEventError!!!");
                    _bigSrv3.UseCryptography = BIG.Static.DB.GetDatabaseParameterAsBool(_appConnectionString,
                        "SETTINGS",
                        new String[] { },
                        new String[] { },
                        "NAME",
                        "UseCryptography",
                        "VALUE", false);
                    if (_bigSrv3.UseCryptography)
                    {
                        // The key read from SETTINGS is decrypted the same way as the registry key
                        // at startup.
                        _bigSrv3.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.XOR,
                            BIG.Static.DB.GetDatabaseParameter(_appConnectionString,
                            "SETTINGS",
                            new String[] { },
                            new String[] { },
                            "NAME",
                            "CryptoKey",
                            "VALUE",
                            ""),
                            "CRYPTO_KEY_PLACEHOLDER");
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "BigSrv3EventSink_OnEventError", exc.Message);
            }
        }

        private void BigSrv3EventSink_OnEventAddressAdded(BIGServer3.Address Address, int ErrCode, long MessageRequestID)
        {
        }
        private void BigSrv3EventSink_OnEventGatewayTCPConnected(String InstanceGUID, Boolean TCPConnected)
        {
            try
            {
                // A lost TCP connection tells the core and access managers, each on its own
                // thread. A restored TCP connection is only logged; the device-connected event is
                // what reports that the gateway is available again.
                if (TCPConnected)
                {
                    _logger.Log(99, "InstanceGUID " + InstanceGUID + ": connected to TCP Gateway");
                }
                else
                {
                    _logger.Log(99, "InstanceGUID " + InstanceGUID + ": NOT connected to TCP Gateway");
                    if (_coreManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _coreManager.OnEventGatewayConnectionNotEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                    if (_accessManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _accessManager.OnEventGatewayConnectionNotEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "bigSrv3EventSink_OnEventGatewayTCPConnected", exc.Message);
            }
        }
        private void BigSrv3EventSink_OnEventGatewayDeviceConnected(String InstanceGUID, Boolean DeviceConnected)
        {
            try
            {
                // A device connection or disconnection is passed to both managers as enabled or
                // not enabled, each on its own thread.
                if (DeviceConnected)
                {
                    _logger.Log(99, "InstanceGUID " + InstanceGUID + ": connected to physical device");
                    if (_coreManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _coreManager.OnEventGatewayConnectionEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                    if (_accessManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _accessManager.OnEventGatewayConnectionEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                }
                else
                {
                    _logger.Log(99, "InstanceGUID " + InstanceGUID + ": NOT connected to physical device");
                    if (_coreManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _coreManager.OnEventGatewayConnectionNotEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                    if (_accessManager != null)
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                        {
                            _accessManager.OnEventGatewayConnectionNotEnabled(InstanceGUID);
                        });
                        thread.Start();
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "BigSrv3EventSink_OnEventGatewayDeviceConnected", exc.Message);
            }
        }
        private void BIGSrv3EventSink_OnEventTreePopulating(BIGServer3.TreeKind Kind, string CurrentNodeName)
        {
        }
        /// <summary>
        /// Tree population finishing is passed to the logic manager on a new thread.
        /// </summary>
        private void BigSrv3EventSink_OnEventTreePopulated(BIGServer3.TreeKind Kind)
        {
            _logger.Log(99, "Tree Populated Ok, Kind: " + Kind.ToString());
            if (_logicManager != null)
            {
                new System.Threading.Thread(_logicManager.OnEventTreePopulated).Start();
            }
        }
        private void BigSrv3EventSink_OnEventMasterGatewayConnection(bool SpontaneousEmission)
        {
            try
            {
                // On connection: requests gateway info with a 5000 timeout, populates the gateway
                // list, and logs in as System when not already logged in. A failed login stops the
                // service. _restoreRequest is cleared on every connected event, whether or not a
                // login happened.
                if (_bigSrv3.MasterGatewayConnected)
                {
                    _logger?.LogAlways("MasterGateway Connected", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Int64 retInfo;
                    _bigSrv3.GetInfoFromGateway(5000, "00000000-0000-0000-0000-000000000000", out retInfo);

                    _bigSrv3.PopulateGatewaysInfo();
                    if (!_bigSrv3.IsUserLogged)
                    {
                        // The password comes decrypted from the registry. The remaining fixed
                        // arguments identify this service to the server.
                        if (_bigSrv3.Login("System", BIG.Static.Registry.GetDecryptedKeyFromReg("Software\\Melveto\\WCS", "SystemPassword", "", true, null), "1040", "srvWCSService"))
                        {
                            _logger?.LogAlways("BigServer3 Login Executed", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            // The tree and scenarios are loaded only when the logged-in user's
                            // tree is missing or unpopulated, so reconnects reuse what is already
                            // loaded.
                            if (_bigSrv3.UserLoggedTree == null || !_bigSrv3.UserLoggedTree.Populated)
                            {
                                _logger?.LogAlways("BigServer3 Call Populate Tree", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                PopulateTree(true);
                                _logger?.LogAlways("BigServer3 Call Populate Scenario", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                _bigSrv3.PopulateScenarios();
                            }
                            else
                            {
                                _logger?.LogAlways("Tree already populated", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            }

                            // After a restore-triggered restart, the restore result is sent to
                            // clients once the server is logged in again.
                            if (_restoreRequest)
                            {
                                _bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESPONSE_RESTORE", _backupManager.RestoreResult.ToString(), 0, "STRING", out retInfo, BIGServer3.Priority.prLow, "");
                            }
                        }
                        else
                        {
                            _logger?.LogAlways("---------------- BIGSERVER3 LOGIN FAILED -----------------", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            // StopService releases the managers and the server, but the process
                            // keeps running.
                            StopService();
                        }
                    }
                    _restoreRequest = false;
                }
                else
                {
                    _logger?.LogError("MasterGateway Not Connected", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception exc)
            {
                _logger?.LogException(exc, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        private void BigSrv3EventSink_OnEventGatewayInfo(Int64 MessageID,
                    Boolean SpontaneousEmission,
                    String GatewayGUID,
                    Int32 InfoLevel,
                    Int32 InfoCode,
                    String InfoDescription,
                    String InfoParametersXML)
        {
        }
        /// <summary>
        /// Only the core manager receives operation results, and only while it exists.
        /// </summary>
        private void BigSrv3EventSink_OnEventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, string Address, string Value, int ErrorCode, string ErrorDescription)
        {
            if (_coreManager != null)
            {
                _logger.Log(1, "BigSrv3EventSink_OnEventOperationResult " + InstanceGUID + "_" + Address + " with value " + Value + " -> Result = " + Result);
                System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                {
                    _coreManager.OnEventOperationResult(InstanceGUID, MessageID, ErrorCode);
                });
                thread.Start();
            }
        }
        private void BigSrv3EventSink_OnEventWelbeRiaClientListUpdated()
        {
            for (Int32 i = 0; i < _bigSrv3.WelbeRiaClientCount(); i++)
            {
                // Each newly seen client gets the current PMS status addressed to it alone. The
                // list is never pruned here, so a reconnecting client with the same GUID is not
                // sent the status again.
                if (!_bigServerClient.Contains(_bigSrv3.WelbeRiaClients(i).GUID))
                {
                    _bigServerClient.Add(_bigSrv3.WelbeRiaClients(i).GUID);
                    SendRefreshPMSServiceStatus(_bigSrv3.WelbeRiaClients(i).GUID);
                }
            }
        }
        private void OnScenarioExecutionRequest(Int32 ScenarioID, String ClientInstanceGUID)
        {
            _logger?.LogError("ZORVIK OnScenarioExecutionRequest ScenarioID = " + ScenarioID.ToString(), null, null);
            // The scenario is looked up by database ID; its commands are loaded before it runs for
            // the requesting client. An unknown ID does nothing.
            Scenario s = _bigSrv3.GetScenarioByDBID(ScenarioID, true);
            if (s != null)
            {
                s.LoadCommands();
                s.Execute(ClientInstanceGUID);
                _logger?.LogError("ZORVIK OnScenarioExecutionRequest OK", null, null);
            }
            s = null;
        }
        private void ExecuteMasterFunction(String IDMasterFuntion_FancoilEnabled_Username)
        {
            // The value is "id|fancoil|user". Example: "4|True|admin" gives master function 4,
            // fancoil speed disabling on, and user "admin". The middle field goes through
            // Convert.ToBoolean, so it must be "True" or "False".
            Int32 IDMasterFunction = Convert.ToInt32(IDMasterFuntion_FancoilEnabled_Username.Split(new char[] { '|' })[0]);
            Boolean FancoilEnabled = Convert.ToBoolean(IDMasterFuntion_FancoilEnabled_Username.Split(new char[] { '|' })[1]);
            String Username = IDMasterFuntion_FancoilEnabled_Username.Split(new char[] { '|' })[2];
            List<BIGMasterFunctionObjectDB> masterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
            _bigQuery.GetMasterFunctionObjectsByIDMasterFunction(IDMasterFunction, out masterFunctionObjects);
            // Model IDs are looked up from the known-device table by fixed codes: one
            // double-thermostat model and six touch models, which feed the mid-season writes.
            Int32 IDMelvetoDoubleThermostatDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 14430);
            Int32 IDMelvetoThermostatTouchDevice1 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2952);
            Int32 IDMelvetoThermostatTouchDevice3 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2953);
            Int32 IDMelvetoThermostatTouchDevice5 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2954);
            Int32 IDMelvetoThermostatTouchDevice7 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2955);
            Int32 IDMelvetoThermostatTouchDevice9 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2971);
            Int32 IDMelvetoThermostatTouchDevice11 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.AcceptorCommand, ManufacturerSystem.AccessSystem, 2972);
            List<BIGMasterFunctionDefaultDB> defaultValues = new List<BIGMasterFunctionDefaultDB>();
            _bigQuery.GetMasterFunctionDefaultsByIDMasterFunction(IDMasterFunction, out defaultValues);
            // One request GUID tags every bus write of this run, so they can be grouped together.
            String requestGUID = Guid.NewGuid().ToString();
            for (Int32 i = 0; i < masterFunctionObjects.Count; i++)
            {
                BIGDeviceDB device;
                if (_bigQuery.GetDeviceByID(masterFunctionObjects[i].IDDevice, out device))
                {
                    // Only devices flagged as master-managed are written. Each helper catches and
                    // logs its own errors, so one failing step does not stop the rest.
                    if (device.MasterManaged)
                    {
                        ExecuteSummerWinter(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteThermostatMode(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteSetpointBase(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        // Speed disabling is written only when the request's fancoil field is
                        // true.
                        if (FancoilEnabled)
                        {
                            ExecuteDisablingSpeed(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        }
                        ExecuteForceSpeed(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteDisablingManualTemperatureSpeed(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        // Mid-season is tried with all six touch model IDs; each call writes only
                        // when the device's model matches, so at most one of them takes effect.
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice1, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice3, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice5, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice7, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice9, defaultValues, IDMasterFunction, Username, requestGUID);
                        ExecuteMidSeason(masterFunctionObjects[i].DoubleThermostat, device, IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatTouchDevice11, defaultValues, IDMasterFunction, Username, requestGUID);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the mid-season bit only when the device's model equals the passed touch model ID.
        /// DoubleThermostat 0 writes channel A, 1 writes channel B, 2 writes both. Here a negative
        /// value writes nothing, while most other helpers treat values of 0 or less as channel A.
        /// </summary>
        private void ExecuteMidSeason(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                Boolean boolValue = false;
                Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultMidSeason; });
                if (tmpIndex > -1)
                {
                    // Mid-season is on only when the stored default is exactly "1"; no default, or
                    // any other text, means off.
                    boolValue = DefaultValues[tmpIndex].DefaultValue == "1";
                }
                if (Device.IDMelvetoDevice == IDMelvetoThermostatTouchDevice)
                {
                    if (DoubleThermostat == 0)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_MidSeason", Conversion.GetBitFromBoolean(boolValue).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                    else if (DoubleThermostat == 1)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_MidSeason", Conversion.GetBitFromBoolean(boolValue).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                    else if (DoubleThermostat == 2)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_MidSeason", Conversion.GetBitFromBoolean(boolValue).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_MidSeason", Conversion.GetBitFromBoolean(boolValue).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteMidSeason", exc.Message);
            }
        }
        private void ExecuteDisablingManualTemperatureSpeed(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                // Defaults are parsed with Convert.ToBoolean, which accepts only "True" or "False"
                // text. Any other value throws, the catch logs it, and nothing is written for this
                // step.
                Boolean DefaultValueDisableManualTemperature = MelvetoWCS.DefaultValueDisableManualTemperature;
                Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultDisableManualTemperature; });
                if (tmpIndex > -1)
                {
                    DefaultValueDisableManualTemperature = Convert.ToBoolean(DefaultValues[tmpIndex].DefaultValue);
                }

                Boolean DefaultValueDisableManualSpeed = MelvetoWCS.DefaultValueDisableManualSpeed;
                tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultDisableManualSpeed; });
                if (tmpIndex > -1)
                {
                    DefaultValueDisableManualSpeed = Convert.ToBoolean(DefaultValues[tmpIndex].DefaultValue);
                }

                // Temperature and fan local-operation locks are written per channel; 2 writes both
                // locks on both channels.
                if (DoubleThermostat == 0)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_TemperatureDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualTemperature).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FancoilDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualSpeed).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 1)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_TemperatureDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualTemperature).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FancoilDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualSpeed).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 2)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_TemperatureDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualTemperature).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_TemperatureDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualTemperature).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FancoilDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualSpeed).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FancoilDisableLocalOperation", Conversion.GetBitFromBoolean(DefaultValueDisableManualSpeed).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteDisablingManualTemperatureSpeed", exc.Message);
            }
        }
        private void ExecuteForceSpeed(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                BIGAddressDB address = null;
                // A proportional fan-speed address on the device selects the percentage mode
                // below; otherwise the stepped mode is used. For DoubleThermostat 1 the channel A
                // property is tried first and the B property only if A is missing.
                if (DoubleThermostat <= 0)
                {
                    _bigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", Device.ID, out address, true);
                }
                else if (DoubleThermostat == 1)
                {
                    _bigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", Device.ID, out address, true);
                    if (address == null)
                    {
                        _bigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanOutputProportionalSpeed", Device.ID, out address, true);
                    }
                }
                else if (DoubleThermostat == 2)
                {
                    _bigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanOutputProportionalSpeed", Device.ID, out address, true);
                }
                if (address == null) //Velocità massima: 0: automatic, 1: off, 2: speed 1, 3: speed 2, 4: speed 3
                {
                    // Stepped default: 0 automatic, 1 off, 2 to 4 speeds 1 to 3, as the inline
                    // note says. The chosen force input gets "1"; any other value writes nothing.
                    Int32 DefaultValueAutomaticForceSpeed = MelvetoWCS.DefaultValueAutomaticForceSpeed;
                    Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultAutomaticForceSpeed; });
                    if (tmpIndex > -1)
                    {
                        DefaultValueAutomaticForceSpeed = Convert.ToInt32(DefaultValues[tmpIndex].DefaultValue);
                    }
                    switch (DefaultValueAutomaticForceSpeed)
                    {
                        case 0:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 1:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedOff", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedOff", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedOff", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedOff", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 2:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed1", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed1", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed1", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed1", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 3:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed2", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed2", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed2", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed2", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 4:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed3", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed3", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeed3", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeed3", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                    }
                }
                else //Velocità massima proporzionale (%)
                {
                    // Proportional default: 0 forces automatic; 1 writes the maximum proportional
                    // speed, itself read from defaults. Example: a stored speed of 60 writes "60".
                    // Other values write nothing.
                    Int32 DefaultValueAutomaticProportionalForceSpeed = MelvetoWCS.DefaultValueAutomaticProportionalForceSpeed;
                    Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultAutomaticProportionalForceSpeed; });
                    if (tmpIndex > -1)
                    {
                        DefaultValueAutomaticProportionalForceSpeed = Convert.ToInt32(DefaultValues[tmpIndex].DefaultValue);
                    }
                    switch (DefaultValueAutomaticProportionalForceSpeed)
                    {
                        case 0:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceSpeedAuto", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 1:
                            {
                                Int32 DefaultValueProportionalSpeed = MelvetoWCS.DefaultValueProportionalSpeed;
                                tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultProportionalSpeed; });
                                if (tmpIndex > -1)
                                {
                                    DefaultValueProportionalSpeed = Convert.ToInt32(DefaultValues[tmpIndex].DefaultValue);
                                }
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceMaxProportionalSpeed", DefaultValueProportionalSpeed.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceMaxProportionalSpeed", DefaultValueProportionalSpeed.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanInputForceMaxProportionalSpeed", DefaultValueProportionalSpeed.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanInputForceMaxProportionalSpeed", DefaultValueProportionalSpeed.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteForceSpeed", exc.Message);
            }
        }
        private void ExecuteDisablingSpeed(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                // The three disable flags use the same True/False parsing as the manual-operation
                // locks. Each flag goes to the matching speed input of each selected channel.
                Boolean DefaultValueDisableSpeed1 = MelvetoWCS.DefaultValueDisableSpeed1;
                Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultDisableSpeed1; });
                if (tmpIndex > -1)
                {
                    DefaultValueDisableSpeed1 = Convert.ToBoolean(DefaultValues[tmpIndex].DefaultValue);
                }

                Boolean DefaultValueDisableSpeed2 = MelvetoWCS.DefaultValueDisableSpeed2;
                tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultDisableSpeed2; });
                if (tmpIndex > -1)
                {
                    DefaultValueDisableSpeed2 = Convert.ToBoolean(DefaultValues[tmpIndex].DefaultValue);
                }

                Boolean DefaultValueDisableSpeed3 = MelvetoWCS.DefaultValueDisableSpeed3;
                tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultDisableSpeed3; });
                if (tmpIndex > -1)
                {
                    DefaultValueDisableSpeed3 = Convert.ToBoolean(DefaultValues[tmpIndex].DefaultValue);
                }
                if (DoubleThermostat <= 0)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed1", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed1).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed2", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed2).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed3", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed3).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 1)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed1", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed1).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed2", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed2).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed3", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed3).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 2)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed1", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed1).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed1", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed1).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed2", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed2).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed2", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed2).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_FanDisableSpeed3", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed3).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_FanDisableSpeed3", Conversion.GetBitFromBoolean(DefaultValueDisableSpeed3).ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteDisablingSpeed", exc.Message);
            }
        }
        private void ExecuteSetpointBase(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            // The eight setpoint defaults are looked up outside the try block. Each one falls back
            // to its built-in value when no default with that name exists.
            String DefaultValueSetpointComfortWinter = MelvetoWCS.DefaultValueSetpointComfortWinter;
            Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointComfortWinter; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointComfortWinter = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointStandbyWinter = MelvetoWCS.DefaultValueSetpointStandbyWinter;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointStandbyWinter; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointStandbyWinter = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointEconomyWinter = MelvetoWCS.DefaultValueSetpointEconomyWinter;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointEconomyWinter; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointEconomyWinter = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointProtectionWinter = MelvetoWCS.DefaultValueSetpointProtectionWinter;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointProtectionWinter; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointProtectionWinter = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointComfortSummer = MelvetoWCS.DefaultValueSetpointComfortSummer;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointComfortSummer; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointComfortSummer = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointStandbySummer = MelvetoWCS.DefaultValueSetpointStandbySummer;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointStandbySummer; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointStandbySummer = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointEconomySummer = MelvetoWCS.DefaultValueSetpointEconomySummer;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointEconomySummer; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointEconomySummer = DefaultValues[tmpIndex].DefaultValue;
            }

            String DefaultValueSetpointProtectionSummer = MelvetoWCS.DefaultValueSetpointProtectionSummer;
            tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSetpointProtectionSummer; });
            if (tmpIndex > -1)
            {
                DefaultValueSetpointProtectionSummer = DefaultValues[tmpIndex].DefaultValue;
            }

            try
            {
                // Normalizes each setpoint: "." becomes the culture's decimal separator, the text
                // is parsed, rounded to one decimal, and written back with "." as separator.
                // Example under a comma culture: "20.46" becomes "20,46", then 20.46, then 20.5,
                // then "20,5", then "20.5". Text that does not parse throws and no setpoint is
                // written.
                DefaultValueSetpointComfortWinter = Math.Round(Convert.ToDouble(DefaultValueSetpointComfortWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointStandbyWinter = Math.Round(Convert.ToDouble(DefaultValueSetpointStandbyWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointEconomyWinter = Math.Round(Convert.ToDouble(DefaultValueSetpointEconomyWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointProtectionWinter = Math.Round(Convert.ToDouble(DefaultValueSetpointProtectionWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointComfortSummer = Math.Round(Convert.ToDouble(DefaultValueSetpointComfortSummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointStandbySummer = Math.Round(Convert.ToDouble(DefaultValueSetpointStandbySummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointEconomySummer = Math.Round(Convert.ToDouble(DefaultValueSetpointEconomySummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");
                DefaultValueSetpointProtectionSummer = Math.Round(Convert.ToDouble(DefaultValueSetpointProtectionSummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)), 1).ToString().Replace(",", ".");

                // Values of 0 or less write the channel A setpoints, 1 writes channel B, and 2
                // writes each setpoint to both channels.
                if (DoubleThermostat <= 0)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointConfortWinter", DefaultValueSetpointComfortWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointStandbyWinter", DefaultValueSetpointStandbyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointEconomyWinter", DefaultValueSetpointEconomyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointProtectWinter", DefaultValueSetpointProtectionWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointConfortSummer", DefaultValueSetpointComfortSummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointStandbySummer", DefaultValueSetpointStandbySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointEconomySummer", DefaultValueSetpointEconomySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointProtectSummer", DefaultValueSetpointProtectionSummer, Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 1)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointComfortWinter", DefaultValueSetpointComfortWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointStandbyWinter", DefaultValueSetpointStandbyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointEconomyWinter", DefaultValueSetpointEconomyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointProtectWinter", DefaultValueSetpointProtectionWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointComfortSummer", DefaultValueSetpointComfortSummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointStandbySummer", DefaultValueSetpointStandbySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointEconomySummer", DefaultValueSetpointEconomySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointProtectSummer", DefaultValueSetpointProtectionSummer, Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 2)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointConfortWinter", DefaultValueSetpointComfortWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointComfortWinter", DefaultValueSetpointComfortWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointStandbyWinter", DefaultValueSetpointStandbyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointStandbyWinter", DefaultValueSetpointStandbyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointEconomyWinter", DefaultValueSetpointEconomyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointEconomyWinter", DefaultValueSetpointEconomyWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointProtectWinter", DefaultValueSetpointProtectionWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointProtectWinter", DefaultValueSetpointProtectionWinter, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointConfortSummer", DefaultValueSetpointComfortSummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointComfortSummer", DefaultValueSetpointComfortSummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointStandbySummer", DefaultValueSetpointStandbySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointStandbySummer", DefaultValueSetpointStandbySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointEconomySummer", DefaultValueSetpointEconomySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointEconomySummer", DefaultValueSetpointEconomySummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SetpointProtectSummer", DefaultValueSetpointProtectionSummer, Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SetpointProtectSummer", DefaultValueSetpointProtectionSummer, Username, IDMasterFunction, RequestGUID, 0);
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteSetpointBase", exc.Message);
            }
        }
        private void ExecuteThermostatMode(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                BIGServer3.Address address = null;
                BIGAddressDB bigAddress;
                String propertyName = String.Empty;
                // Both branches choose the same property name, so the lookup does not depend on
                // the device model.
                if (Device.IDMelvetoDevice == IDMelvetoDoubleThermostatDevice)
                {
                    propertyName = "ThermostatPID_ThermostatMode";
                }
                else
                {
                    propertyName = "ThermostatPID_ThermostatMode";
                }

                if (_bigQuery.GetAddressByPropertyAndDeviceID(propertyName, Device.ID, out bigAddress, true))
                {
                    // The database address is mapped to a tree address through the logged-in
                    // user's tree, so the server must be logged in with a tree before this runs.
                    address = _bigSrv3.UserLoggedTree.Address2Address(bigAddress.InstanceGUID, bigAddress.Address);
                }
                Int32 DefaultValueThermostatMode = MelvetoWCS.DefaultValueThermostatMode;
                Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultThermostatMode; });
                if (tmpIndex > -1)
                {
                    DefaultValueThermostatMode = Convert.ToInt32(DefaultValues[tmpIndex].DefaultValue);
                }
                // If the mode address exists in the tree, the mode number is written directly.
                // Otherwise it becomes a single preset bit: 1 sets Comfort to 1, 2 sets Comfort to
                // 0, 3 sets Economy, 4 sets Protect.
                if (address != null)
                {
                    if (DoubleThermostat <= 0)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_ThermostatMode", DefaultValueThermostatMode.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                    else if (DoubleThermostat == 1)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_ThermostatMode", DefaultValueThermostatMode.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                    else if (DoubleThermostat == 2)
                    {
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_ThermostatMode", DefaultValueThermostatMode.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                        _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_ThermostatMode", DefaultValueThermostatMode.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    }
                }
                else
                {
                    switch (DefaultValueThermostatMode)
                    {
                        case 1:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Comfort", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Comfort", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Comfort", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Comfort", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 2:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Comfort", "0", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Comfort", "0", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Comfort", "0", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Comfort", "0", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 3:
                            {
                                if (DoubleThermostat <= 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Economy", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Economy", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Economy", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Economy", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                        case 4:
                            {
                                // For the Protect preset, only exactly 0 selects channel A, so a
                                // negative DoubleThermostat writes nothing in this case.
                                if (DoubleThermostat == 0)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Protect", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 1)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Protect", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                else if (DoubleThermostat == 2)
                                {
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_Protect", "1", Username, IDMasterFunction, RequestGUID, 0);
                                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_Protect", "1", Username, IDMasterFunction, RequestGUID, 0);
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteThermostatMode", exc.Message);
            }
        }
        private void ExecuteSummerWinter(Int32 DoubleThermostat, BIGDeviceDB Device, Int32 IDMelvetoDoubleThermostatDevice, Int32 IDMelvetoThermostatTouchDevice, List<BIGMasterFunctionDefaultDB> DefaultValues, Int32 IDMasterFunction, String Username, String RequestGUID)
        {
            try
            {
                // The summer/winter default is parsed as an integer and written as its decimal
                // text to each selected channel.
                Int32 DefaultValueSummerWinter = MelvetoWCS.DefaultValueSummerWinter;
                Int32 tmpIndex = DefaultValues.FindIndex(delegate (BIGMasterFunctionDefaultDB def) { return def.Name == MelvetoWCS.DefaultSummerWinter; });
                if (tmpIndex > -1)
                {
                    DefaultValueSummerWinter = Convert.ToInt32(DefaultValues[tmpIndex].DefaultValue);
                }
                if (DoubleThermostat <= 0)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SummerWinter", DefaultValueSummerWinter.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 1)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SummerWinter", DefaultValueSummerWinter.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
                else if (DoubleThermostat == 2)
                {
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_SummerWinter", DefaultValueSummerWinter.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                    _bigQuery.Write_PropertyOnBus(Device.ID, "ThermostatPID_B_SummerWinter", DefaultValueSummerWinter.ToString(), Username, IDMasterFunction, RequestGUID, 0);
                }
            }
            catch (Exception exc)
            {
                _logger.Log(99, this.GetType().Name, "ExecuteSummerWinter", exc.Message);
            }
        }

        /// <summary>
        /// Event di verifica ciclica dello stato dei servizi Melveto e loro riavvio in caso di interruzione
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerCheckStatusMelvetoServices_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Watchdog tick: runs only while the SETTINGS flag is on, with true as the default
            // argument. It asks the system helper to restart any stopped service from the watch
            // list and logs the result.
            if (BIG.Static.DB.GetDatabaseParameterAsBool(_appConnectionString, "SETTINGS",
                        new String[] { }, new String[] { },
                        "NAME", "Master_ActivateCheckServices",
                        "VALUE", true))
            {
                _logger.Log(1, "CheckAndRestartStoppedServices started...");

                String outErrorMessage = "";
                // The first tick comes 20 s after start; from then on the period is 15 minutes,
                // that is 900000 ms.
                Int32 newTimerIntervalMs = 15 * 60 * 1000; //15 minuti
                List<String> serviceColl;
                if (!OperatingSystem.CheckAndRestartStoppedServices(_servicesVimarinstalled, out outErrorMessage, out serviceColl))
                {
                    _logger.Log(10, "CheckAndRestartStoppedServices error -> " + outErrorMessage);
                }
                else
                {
                    _logger.Log(1, "CheckAndRestartStoppedServices info -> " + outErrorMessage);
                }

                // The interval is rewritten only when it differs, so later ticks leave the timer
                // alone.
                if (_timerCheckStatusBIGServices.Interval != newTimerIntervalMs)
                {
                    //riporta il timer al tempo impostato
                    _timerCheckStatusBIGServices.Enabled = false;
                    _timerCheckStatusBIGServices.Interval = newTimerIntervalMs;
                    _timerCheckStatusBIGServices.Enabled = true;

                }

            }
            else
            {
                // Once the setting is off, the timer is disabled until the next process start,
                // even if the setting is switched back on.
                _logger.Log(1, "CheckAndRestartStoppedServices disabled by setting 'Master_ActivateCheckServices'!");
                _timerCheckStatusBIGServices.Enabled = false;
            }

        }
        # endregion

        #region IContainer Implementation

        /// <summary>
        /// Implementation of the IContainer interface 
        /// </summary>
        /// <param name="disposing">If Service onDispose</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on an explicit dispose. The managers and timers
            // are released by StopService, not here.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}

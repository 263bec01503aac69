using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.GestioneAlbergo;


namespace com.Melveto.qualara.WCStoPMSInterface
{
    /// <summary>
    /// Windows service that runs one worker thread which checks the hardware key, connects to the
    /// contact server and starts the socket manager for the configured PMS.
    /// </summary>
    public class ServicePMSInterface_NEW : ServiceBase
    {
        /// <summary>
        /// Values follow the Win32 service state codes starting at 1; only StartPending is ever
        /// assigned here.
        /// </summary>
        private enum ServiceStatus
        {
            Stopped = 1,
            StartPending,
            StopPending,
            Running
        }

        private System.ComponentModel.IContainer components = null;

        //Constant values to define custom command that is sent to this service
        private const Int32 START_SERVICE_COMMAND = 250;
        /// <summary>
        /// Custom command codes must lie between 128 and 255 for ServiceController.ExecuteCommand;
        /// the companion service must use the same two values.
        /// </summary>
        private const Int32 STOP_SERVICE_COMAND = 251;

        //Name of WCSService
        private const string WCS_SERVICE_NAME = "srvWCSService";

        //Flag to manage the thread status
        private Boolean zIsRunning;

        //Keeps the Manager of Connection to WCSService and manages the connection, reconnection and sending methods
        private CAbstractSocketManager zSocketManager;

        //Thread that manages the interface between WCSService and PMSSystems
        Thread tRunningInterface;

        //Status of the service
        static ServiceStatus myServiceStatus;

        /// <summary>
        /// Melveto_PMSInterface of Service constructor that manages the execute mode itit the Logging class
        /// </summary>
        public ServicePMSInterface_NEW()
        {
            InitializeComponent();
            myServiceStatus = ServiceStatus.StartPending;

            // Creating an event source needs administrative rights, so the first run must happen
            // under an account that has them; later runs find the source already there.
            if (!System.Diagnostics.EventLog.SourceExists(this.ServiceName))
                System.Diagnostics.EventLog.CreateEventSource(ServiceName, ServiceName);

            // Log and Source must be set before the size and overflow policy are changed, because
            // those calls act on the named log.
            EventLog.Log = ServiceName;
            EventLog.Source = ServiceName;
            
            // Only the Windows event log has size and overflow policies; the event logs of Mono
            // (null, local files) refuse them with NotSupportedException and keep their own.
            try
            {
            //increase the maximum log file size to 8 MB
            EventLog.MaximumKilobytes = 8192;
            //overwrite events as needed when the event log is full
            EventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded,0);
            //log to the event log the new overflow policy
            EventLog.WriteEntry("EventLog overflow action: " + EventLog.OverflowAction.ToString(), EventLogEntryType.Information, 10, 10);
            }
            catch (NotSupportedException)
            {
            }
            // The logger must be initialised before any other logging call, otherwise its event
            // log is null and writes are silently dropped.
            CEventLogger.Instance.Initialize(EventLog, ServiceName);
            CEventLogger.Instance.Trace("End constructor");
        }

        /// <summary>
        /// This method start the Melveto_PMSInterface of Service in execute mode
        /// </summary> 
        public void start(string[] args)
        {
            OnStart(args);
            CEventLogger.Instance.Trace("End start(string[] args)");
        }

        /// <summary>
        /// This method starts the thread that manages the interfaces activies
        /// It manages also the first activation of the services
        /// </summary> 
        public void StartPMSInterface()
        {
            // A new thread is made only when none exists or the previous one has finished, so a
            // repeated start does not run two loops.
            if (tRunningInterface == null || (tRunningInterface.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped)) != 0)
            {
                // Set before the thread starts so the loop condition is already true on its first
                // check.
                zIsRunning = true;
                CEventLogger.Instance.Trace("Starting Thread");
                tRunningInterface = new System.Threading.Thread(StartThread);
                tRunningInterface.Name = "Melveto_WCS_To_PMS_Interface";
                tRunningInterface.Start();
            }
            if (tRunningInterface != null)
            {
                CEventLogger.Instance.Trace("TRunningThreat state= " + tRunningInterface.ThreadState.ToString());
            }
            CEventLogger.Instance.Trace("End StartPMSInterface");
        }

        /// <summary>
        /// This method stops the thread that manages the interfaces activies
        /// </summary> 
        public void StopPMSInterface()
        {
            // Se esiste un connector a Micros Fidelio lo chiudo
            if (zSocketManager != null)
            {
                // The socket manager is stopped before the contact server is disconnected, so it
                // does not keep working against a closed connection.
                zSocketManager.Stop();
            }

            // Stops the timer that reloads the hardware key status
            HardwareKeyMng.DoDispose();
                        
            WCSConnectionManager.Instance.Disconnect();    
            // Clearing the flag ends the loop after its current sleep; Abort then interrupts the
            // sleep and Join waits up to one second.
            zIsRunning = false;
            if (tRunningInterface != null && tRunningInterface.IsAlive)
            {
                CEventLogger.Instance.Info("Try to aborting thread.");
                tRunningInterface.Abort();
                tRunningInterface.Join(1000);
            }
            CEventLogger.Instance.Trace("End StopPMSInterface");
        }

        /// <summary>
        /// Overrides the OnStart method of the service
        /// </summary> 
        protected override void OnStart(string[] args)
        {
            CEventLogger.Instance.Info("Starting");
            StartPMSInterface();
            // Send custom event to signal that service started
            sendCustomCommand(START_SERVICE_COMMAND,"Start");
            CEventLogger.Instance.Trace("End OnStart(string[] args)");
        }

        /// <summary>
        /// Overrides the OnStop method of the service
        /// </summary> 
        protected override void OnStop()
        {
            CEventLogger.Instance.Info("Begin OnStop()");
            // Manage the Service Controller Time-out
            // Request ten more seconds to stop
            try
            {
                // Throws InvalidOperationException outside the service control manager, as in
                // "-app" mode; the notify and stop steps are then skipped.
                RequestAdditionalTime(10000);

                // Send custom event to signal that service is about to stop
                sendCustomCommand(STOP_SERVICE_COMAND,"Stop");

                StopPMSInterface();
            }
            catch (System.InvalidOperationException)
            {
                CEventLogger.Instance.Warning("Impossible to request additional time to Stop the Service");
            }

            // Runs even when stopping failed, so the service always reports exit code 0.
            Dispose(true);
            ExitCode = 0;
            CEventLogger.Instance.Trace("End OnStop");
        }

        /// <summary>
        /// This method's scope is to trigger services actions associated to the WCSService's Process
        /// </summary> 
        private void sendCustomCommand(Int32 customCommandValue,string customCommandName)
        {
            try
            {
                // The companion service is looked up by name on every call; if it is missing or
                // stopped the failure is only logged.
                ServiceController lServiceControllerObj = new ServiceController(WCS_SERVICE_NAME);
                //Constant values to define custom command that is sent to this service
                lServiceControllerObj.ExecuteCommand(customCommandValue);        
                lServiceControllerObj.Close();
            }
            catch (System.InvalidOperationException lnisInvalidOperationExceptionObj)
            {
                CEventLogger.Instance.Error("Cannot find service WCSService to notify the " + customCommandName + " event" + lnisInvalidOperationExceptionObj.Message);
            }
            catch (System.ComponentModel.Win32Exception lnisComponentModelWin32ExceptionObj)
            {
                CEventLogger.Instance.Error("An error occurred when accessing a system API." + lnisComponentModelWin32ExceptionObj.Message);
            }
            catch (System.Exception lnisExceptionObj)
            {
                CEventLogger.Instance.Error(lnisExceptionObj.Message);
            }
        }

        /// <summary>
        /// Routine that occurs when the Windows operating system shuts down
        /// </summary> 
        protected override void OnShutdown()
        {
            // Shutdown uses the same path as stop, including the notice to the companion service.
            OnStop();
            CEventLogger.Instance.Trace("End OnShutdown");
        }

        #region AGGIUNTE
        /// <summary>
        /// Routine executed when the service is allowed to resume after a pause.
        /// </summary>
        protected override void OnContinue()
        {
            // we have a smpler implementation of Pause and Continue, so we
            // can service Pause and Continue as if they were Start and Stop
            sendCustomCommand(START_SERVICE_COMMAND,"Continue");
            // Pause and continue only notify the companion service; the worker thread keeps
            // running.
            base.OnContinue();
        }

        /// <summary>
        /// Routine executed when the service is instructed to pause.
        /// </summary>
        protected override void OnPause()
        {
            // we have a smpler implementation of Pause and Continue, so we
            // can service Pause and Continue as if they were Start and Stop
            sendCustomCommand(STOP_SERVICE_COMAND,"Pause");
            base.OnPause();
        }
        #endregion

        /// <summary>
        /// Thread that manages the activies between WCSService and PMSSystems
        /// </summary> 
        private void StartThread()
        {
            Boolean isconnected = false;

            try
            {
                while (zIsRunning)
                {
                    try
                    {
                        // The key is checked on every pass; while it is invalid nothing is started
                        // and the loop just sleeps.
                        if (HardwareKeyMng.IsEnabled())
                        {

                            // Reconnects when the previous attempt failed or the contact server
                            // connection has dropped.
                            if (!isconnected || !WCSConnectionManager.Instance.IsConnected)
                            {
                                isconnected = WCSConnectionManager.Instance.Connect();
                                if (!isconnected)
                                {
                                    CEventLogger.Instance.Error("Impossible to Load configuration settings, Service is stopping - Try to resolve configuration settings and reboot the system");
                                }
                            }

                            if (isconnected)
                            {
                                PMSItemsARCElement myPMSARCElement = WCSConnectionManager.Instance.GetPMSIdentifier();
                                CEventLogger.Instance.Debug("PMS Identifier:" + myPMSARCElement.GetType().FullName);
                                // A new socket manager is built on every pass; the previous
                                // one is stopped before it is replaced.
                                if (zSocketManager != null)
                                {
                                    zSocketManager.Stop();
                                }
                                switch (myPMSARCElement.Key)
                                {
                                    case "Passepartout":
                                        // not yet implemented
                                        break;
                                    case "Fidelio":
                                    case "Velmetra":
                                    case "Protel":
                                        zSocketManager = new CFidelioSocketManager();
                                        CFidelioCommunicationParameters myFidelioCommunicationParameters = WCSConnectionManager.Instance.GetFidelioCommunicationParameters();
                                        // Configuration that reads as null stops the manager
                                        // instead of starting it.
                                        if (!myFidelioCommunicationParameters.IsNull())
                                        {
                                            zSocketManager.Start(myFidelioCommunicationParameters);
                                        }
                                        else
                                        {
                                            zSocketManager.Stop();
                                        }
                                        break;
                                    case "Leonardo":
                                        zSocketManager = new CLeonardoSocketManager();
                                        CLeonardoCommunicationParameters myLeonardoCommunicationParameters = WCSConnectionManager.Instance.GetLeonardoCommunicationParameters();
                                        if (!myLeonardoCommunicationParameters.IsNull())
                                        {
                                            zSocketManager.Start(myLeonardoCommunicationParameters);
                                        }
                                        else
                                        {
                                            zSocketManager.Stop();
                                        }
                                        break;
                                    case "Hotel2000":
                                    case "ProtocolloWCS":
                                        zSocketManager = new CGenericPMSSocketManager();
                                        CGenericPMSCommunicationParameters myGenericPMSCommunicationParameters = WCSConnectionManager.Instance.GetGenericPMSCommunicationParameters();
                                        if (!myGenericPMSCommunicationParameters.IsNull())
                                        {
                                            zSocketManager.Start(myGenericPMSCommunicationParameters);
                                        }
                                        else
                                        {
                                            zSocketManager.Stop();
                                        }
                                        break;
                                    default:
                                        // not yet implemented
                                        break;
                                }
                            }
                        }
                    }
                    catch (IncorrectConfigurationWCSException lncwe)
                    {
                        CEventLogger.Instance.Exception(lncwe);
                        // A configuration error stops the whole service, because retrying cannot
                        // succeed until the settings are changed.
                        Stop();
                    }
                    catch (WCSException)
                    {
                    }
                    catch (System.NotImplementedException e)
                    {
                        CEventLogger.Instance.Exception(e);
                        Stop();
                    }
                    catch (System.Threading.ThreadAbortException threadAbortException)
                    {
                        // Rethrown so the abort reaches the outer handler and is not logged as an
                        // ordinary error.
                        throw (threadAbortException);
                    }
                    catch (Exception e)
                    {
                        CEventLogger.Instance.Exception(e);
                    }
                    // The same wait applies after success and after failure, which sets the
                    // polling and retry interval.
                    System.Threading.Thread.Sleep(CApplicationConfiguration.Instance.WaitingForTryReconfigurationMilliseconds);
                }
            }
            catch (System.Threading.ThreadAbortException) // is not Error every time because when we abort this thread this exception ... but it is reported   
            {
                // Reached when StopPMSInterface aborts the thread, so this is a normal stop.
                CEventLogger.Instance.Info("Service Was Stopped");
            }
            CEventLogger.Instance.Trace("End StartThread");
        }

        #region InitializeComponent
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ServiceName is used as both event log and event source name.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanShutdown = true;
            this.ServiceName = "WCS_PMS_Interface";
        }
        #endregion
    }
}

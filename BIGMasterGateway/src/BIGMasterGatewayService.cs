/*
 * Runs the master gateway as a Windows service and keeps a set of related Windows services
 * running. The overrides give the base class its registry key, settings file name, default
 * starting delay, default port and a factory for the MasterGateway server. On start, it builds the
 * list of active services to watch and removes its own name from it. Depending on the
 * AssaAbloyActive and SaltoActive database settings, it either stops, disables and unlists each
 * lock gateway service, or re-enables and lists it. It then starts a timer that first fires after
 * 10 seconds, restarts any stopped service in the list and re-arms itself with an interval read
 * from the registry, while stopping the service halts the timers.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;


namespace BIG.Gateways
{
    public partial class BIGMasterGatewayService : Classes.BIGGatewayService
    {
        /// <summary>
        /// Passes the display name and the Master kind to the base class, then lets the designer
        /// code set ServiceName "srvMasterGateway" and the pause, shutdown and power-event flags.
        /// </summary>
        public BIGMasterGatewayService() : base("Master Gateway", Static.Enum.GatewayKind.Master)
        {
            InitializeComponent();
        }

        #region Local variables

        /// <summary>
        /// Created in ExecActionOnStartService and switched off while each of its ticks runs, so
        /// ticks do not overlap.
        /// </summary>
        private Timer timerCheckStatusServices;
        private Timer sendPeriodicalReport;
        /// <summary>
        /// Filled once at start and then read by every timer tick; the names in it are the services
        /// that get checked and restarted.
        /// </summary>
        private List<String> servicesInstalled = new List<String>();
        private Int32 lastMinuteSendPeriodicalReportCheckService = DateTime.Now.Minute;
        private String exceptionMessage = "";

        /// <summary>
        /// These mail fields start as empty strings, 0 and false, and LoadMailParam overwrites them
        /// on every monitoring tick.
        /// </summary>
        private String emailServer = "";
        private Int32 emailServerPort;
        private String emailSMTPUser = "";
        private String emailSMTPPassword = "";
        private String emailSenderMail = "";
        private String emailSenderName = "";
        private Boolean enableSSL;
        private Boolean enableTSL;

        #endregion

        #region Constructor


        #endregion

        #region Override functions

        #region GetServiceKeyRegName

        protected override String GetServiceKeyRegName()
        {
            return "SOFTWARE\\BIG\\WelbeRia2\\BIGGateways\\MasterGateway";
        }

        #endregion

        #region GetGatewaySettingsFileName

        protected override String GetGatewaySettingsFileName()
        {
            return "MasterGateway_settings.xml";
        }

        #endregion

        #region GetServiceDefaultStartingDelay

        protected override Int32 GetServiceDefaultStartingDelay()
        {
            return 10;
        }

        #endregion

        #region GetGatewayDefaultPort
        protected override Int32 GetGatewayDefaultPort()
        {
            return 4321;
        }
        #endregion

        #region GetFinalGatewayServer

        /// <summary>
        /// Factory for the server object; the logger goes by ref and the database, port, ID and
        /// instance values are passed on unchanged.
        /// </summary>
        protected override Classes.BIGGatewayServer GetFinalGatewayServer(String DBConnectionString, Int32 TCPPort, Int32 DBID, String InstanceGUID)
        {
            return new MasterGateway(ref bigLogger, DBConnectionString, TCPPort, DBID, InstanceGUID);
        }

        #endregion

        #region ExecActionOnStopService

        /// <summary>
        /// Either timer can still be null if start has not created it, hence the null checks; any
        /// exception is swallowed so the rest of the stop sequence is not interrupted.
        /// </summary>
        protected override void ExecActionOnStopService()
        {
            try
            {
                if (sendPeriodicalReport != null)
                {
                    sendPeriodicalReport.Stop();
                }
                if (timerCheckStatusServices != null)
                {
                    timerCheckStatusServices.Stop();
                }
            }
            catch (Exception exc)
            {
            }
        }

        #endregion

        #region ExecActionOnStartService

        /// <summary>
        /// The timer is created after the try block, so monitoring starts even when the service
        /// list or the database reads fail; in that case it watches whatever list was built before
        /// the failure.
        /// </summary>
        protected override void ExecActionOnStartService(String DBConnectionString)
        {
            try
            {
                //Ottengo i nomi fisici (device.serviceName) di tutti servizi installati del TalteTia Suite solo se sono attivi.
                servicesInstalled = Static.OperatingSystem.GetAllActiveWCSServiceNameList();

                //Rimuovo il servizio relativo al MasterGateway dalla lista dei servizi (mi serve osservare solo i processi)
                Int32 idx = servicesInstalled.FindIndex(serviceName => { return serviceName == "srvMasterGateway"; });
                // FindIndex returns -1 when the name is absent, and only the first matching entry
                // is removed.
                if (idx > -1)
                {
                    servicesInstalled.RemoveAt(idx);
                }

                // A null or empty connection string skips both database checks, so the AssaAbloy
                // and Salto services keep whatever state and list membership the enumeration gave
                // them.
                if (DBConnectionString != null && DBConnectionString != "")
                {
                    // Reads the AssaAbloyActive row of the SETTINGS table, matched on the NAME
                    // column and read from the VALUE column, as a boolean.
                    Boolean AssaAbloyActive = DB.GetDatabaseParameterAsBool(DBConnectionString,
                        "SETTINGS", new string[0], new string[] { },
                        "NAME", "AssaAbloyActive",
                        "VALUE", false, true);

                    String ServiceAssaAbloyName = "srvMelvetoWCPAssaAbloyVingCardGateway";
                    String errMessage;
                    // When inactive, the code stops the service, sets it to Disabled and removes
                    // it from the watch list so the timer will not restart it; each step only logs
                    // its failure and the next step still runs.
                    if (!AssaAbloyActive)
                    {
                        bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ AssaAbloy NOT Active, disable service!");
                        if (Static.OperatingSystem.StopService(ServiceAssaAbloyName, out errMessage))
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Service stopped");
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Unable to stop service: " + errMessage);
                        }

                        if (Static.OperatingSystem.SetServiceStartMode(ServiceAssaAbloyName, System.ServiceProcess.ServiceStartMode.Disabled, out errMessage))
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Service start mode changed");
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Unable to change start mode: " + errMessage);
                        }

                        // List.Remove drops only the first occurrence.
                        if (servicesInstalled.Contains(ServiceAssaAbloyName))
                        {
                            servicesInstalled.Remove(ServiceAssaAbloyName);
                        }
                    }
                    else
                    {
                        String serviceDisplayName;
                        String serviceDescription;
                        Boolean serviceIsRunning;
                        Int32 serviceStartType;
                        // When active, only a Disabled start mode is switched to Automatic; Manual
                        // or Automatic is left as it is and logged, and a failed details query
                        // only logs.
                        if (Static.OperatingSystem.GetServiceDetails(ServiceAssaAbloyName, out serviceDisplayName, out serviceDescription, out serviceIsRunning, out serviceStartType, out errMessage))
                        {
                            if (serviceStartType == (int) System.ServiceProcess.ServiceStartMode.Disabled)
                            {
                                Static.OperatingSystem.SetServiceStartMode(ServiceAssaAbloyName, System.ServiceProcess.ServiceStartMode.Automatic, out errMessage);
                                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ " + ServiceAssaAbloyName + " starting mode set to " + System.ServiceProcess.ServiceStartMode.Automatic.ToString());
                            }
                            else
                            {
                                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ " + ServiceAssaAbloyName + " starting mode not changed (" + ((System.ServiceProcess.ServiceStartMode)serviceStartType).ToString() + ")");
                            }
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ Unable to retrieve " + ServiceAssaAbloyName + " details: " + errMessage);
                        }

                        // Added even if the enumeration did not return it, for example because it
                        // was not active, so the periodic check also covers this service.
                        if (!servicesInstalled.Contains(ServiceAssaAbloyName))
                        {
                            servicesInstalled.Add(ServiceAssaAbloyName);
                        }
                    }


                    // The Salto block repeats the AssaAbloy logic for the Salto gateway service,
                    // driven by the SaltoActive setting.
                    Boolean SaltoActive = DB.GetDatabaseParameterAsBool(DBConnectionString,
                        "SETTINGS", new string[0], new string[] { },
                        "NAME", "SaltoActive",
                        "VALUE", false, true);

                    String ServiceSaltoName = "srvMelvetoWCPSaltoGateway";
                    if (!SaltoActive)
                    {
                        bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ Salto NOT Active, disable service!");
                        if (Static.OperatingSystem.StopService(ServiceSaltoName, out errMessage))
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Service stopped");
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Unable to stop service: " + errMessage);
                        }

                        if (Static.OperatingSystem.SetServiceStartMode(ServiceSaltoName, System.ServiceProcess.ServiceStartMode.Disabled, out errMessage))
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Service start mode changed");
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_______________________________________ Unable to change start mode: " + errMessage);
                        }

                        if (servicesInstalled.Contains(ServiceSaltoName))
                        {
                            servicesInstalled.Remove(ServiceSaltoName);
                        }
                    }
                    else
                    {
                        String serviceDisplayName;
                        String serviceDescription;
                        Boolean serviceIsRunning;
                        Int32 serviceStartType;
                        if (Static.OperatingSystem.GetServiceDetails(ServiceSaltoName, out serviceDisplayName, out serviceDescription, out serviceIsRunning, out serviceStartType, out errMessage))
                        {
                            if (serviceStartType == (int)System.ServiceProcess.ServiceStartMode.Disabled)
                            {
                                Static.OperatingSystem.SetServiceStartMode(ServiceSaltoName, System.ServiceProcess.ServiceStartMode.Automatic, out errMessage);
                                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ " + ServiceSaltoName + " starting mode set to " + System.ServiceProcess.ServiceStartMode.Automatic.ToString());
                            }
                            else
                            {
                                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ " + ServiceSaltoName + " starting mode not changed (" + ((System.ServiceProcess.ServiceStartMode)serviceStartType).ToString() + ")");
                            }
                        }
                        else
                        {
                            bigLogger.Log(Shared.Classes.Logger.LogType.Information, "_________________________ Unable to retrieve " + ServiceSaltoName + " service details: " + errMessage);
                        }

                        if (!servicesInstalled.Contains(ServiceSaltoName))
                        {
                            servicesInstalled.Add(ServiceSaltoName);
                        }
                    }
                }

                // Logs the final watch list after the database-driven additions and removals.
                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "TalteTia Suite Service installed to check: " + String.Join(", ", servicesInstalled));
            }
            catch (Exception exc)
            {
                // Only the exception message is logged; execution continues to the timer setup
                // below.
                bigLogger.Log(Shared.Classes.Logger.LogType.Error, "ExecActionOnStartService ", "error", exc.Message);
            }

            //Avvio il timer(10s) d'osservazione servizi per un intervallo di tempo in ms.
            timerCheckStatusServices = new Timer(10000);
            // The handler is attached before Enabled is set, so the first tick, after 10000 ms,
            // always has a handler.
            timerCheckStatusServices.Elapsed += new ElapsedEventHandler(timerCheckStatusServices_Elapsed);
            timerCheckStatusServices.Enabled = true;
        }

        #endregion

        #endregion

        #region Events

        #region timerCheckStatusServices_Elapsed

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the timer is disabled
        /// first and re-enabled at the end or in the catch, to keep one check running at a time.
        /// </summary>
        private void timerCheckStatusServices_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                timerCheckStatusServices.Enabled = false;

                BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MailPassiveCheckService", "", true);
                BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "WelbeRia2PlantName", "Unknown", true);
                // Re-reads the SMTP settings from the registry into the mail fields on every tick,
                // so registry changes apply without a restart.
                LoadMailParam(out emailServer, out emailServerPort, out emailSMTPUser, out emailSMTPPassword, out emailSenderMail, out emailSenderName, out enableSSL, out enableTSL);
                BIG.Static.Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG\\WelbeRia2", "CheckServicesMaxAttemptM", 2, true);

                bigLogger.Log(Shared.Classes.Logger.LogType.Information, "CheckAndRestartStoppedServices started... (" + String.Join(", ", servicesInstalled) + ")");

                List<String> restartedServices = null;
                String checkMessage = "";
                // The restart helper reports success through its return value and puts its details
                // in checkMessage, which is logged as an error or as information.
                if (!Static.OperatingSystem.CheckAndRestartStoppedServices(servicesInstalled, out checkMessage, out restartedServices))
                {
                    bigLogger.Log(Shared.Classes.Logger.LogType.Error, "CheckAndRestartStoppedServices error -> " + checkMessage);
                }
                else
                {
                    bigLogger.Log(Shared.Classes.Logger.LogType.Information, "CheckAndRestartStoppedServices info -> " + checkMessage);
                }

                //Intervallo d'osservazione dei servizi in secondi.
                Int32 checkInterval = BIG.Static.Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG\\WelbeRia2", "CheckServicesIntervalM", 300, true);
                // The registry value is in seconds and defaults to 300, giving 300 * 1000 = 300000
                // ms (five minutes); Interval is assigned only when it differs, and a zero or
                // negative result makes the setter throw, which lands in the catch and keeps the
                // old interval.
                if (timerCheckStatusServices.Interval != checkInterval * 1000)
                {
                    timerCheckStatusServices.Interval = checkInterval * 1000;
                }

                // Re-arming here restarts the countdown, so the next check runs one full interval
                // after this one ends.
                timerCheckStatusServices.Enabled = true;
            }
            catch (Exception exc)
            {
                bigLogger.Log(Shared.Classes.Logger.LogType.Error, "timerCheckStatusServices_Elapsed ", "error", exc.Message);
                // Re-enabling in the catch keeps monitoring alive after any failure in the tick.
                timerCheckStatusServices.Enabled = true;
            }
        }

        #endregion

        #endregion

        #region Functions

        #region LoadMailParam

        /// <summary>
        /// Parses the registry value MailServerParameters as eight pipe-separated fields: server,
        /// port, user, password, sender mail, sender name, SSL flag and TSL flag. For example
        /// "h|25|u|p|s|n|x|y" splits into eight parts and gives port 25.
        /// </summary>
        private void LoadMailParam(out String EmailServer, out Int32 EmailServerPort, out String EmailSMTPUser, out String EmailSMTPPassword, out String EmailSenderMail, out String EmailSenderName, out Boolean EnableSSL, out Boolean EnableTSL)
        {
            //Leggo la stringa dei parametri d'invio della Mail
            String sendMailParam = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MailServerParameters", "", true);

            // The outputs are reset first, so an empty value or a field count other than eight
            // leaves every output at these defaults.
            EmailServer = "";
            EmailServerPort = 0;
            EmailSMTPUser = "";
            EmailSMTPPassword = "";
            EmailSenderMail = "";
            EmailSenderName = "";
            EnableSSL = false;
            EnableTSL = false;

            if (sendMailParam != "")
            {
                String[] sendMailParamArray = sendMailParam.Split('|');

                if (sendMailParamArray.Length == 8)
                {
                    EmailServer = sendMailParamArray[0];
                    // Convert.ToInt32 throws on a non-numeric port, and the exception goes to the
                    // caller, which is the timer tick's catch block.
                    EmailServerPort = Convert.ToInt32(sendMailParamArray[1]);
                    EmailSMTPUser = sendMailParamArray[2];
                    EmailSMTPPassword = sendMailParamArray[3];
                    EmailSenderMail = sendMailParamArray[4];
                    EmailSenderName = sendMailParamArray[5];
                    EnableSSL = BIG.Static.Conversion.GetBoolFromObjectValue(sendMailParamArray[6]);
                    EnableTSL = BIG.Static.Conversion.GetBoolFromObjectValue(sendMailParamArray[7]);
                }
            }
        }

        #endregion

        #endregion
    }
}

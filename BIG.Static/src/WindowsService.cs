/*
 * Manages Windows services on the local machine and checks the web and websocket parts of the
 * product. Start modes are read and changed through WMI Win32_Service objects, while start, stop
 * and status polling go through ServiceController; service name lists are built by filtering
 * Win32_Service names by prefix and start mode. GetAllActiveServiceNameList picks one of two list
 * builders, and CheckAndRestartAPIandMQTT first restarts W3SVC via CheckAndRestartStoppedServices
 * before inspecting an IIS site and a pm2 list. The class holds no state beyond the timeout
 * constant, and most methods catch exceptions and report them through a bool result plus an out
 * message or trace string.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;

namespace BIG.Static
{
    public static class WindowsService
    {
        /// <summary>
        /// 60 * 1000 = 60000 ms. StartService and StopService turn it into a TimeSpan for
        /// WaitForStatus; the polling loops in the two CheckAndRestart methods count their own
        /// iterations and do not use it.
        /// </summary>
        public const int TIMEOUT_STARTSTOP_SERVICE = 60 * 1000; //60 sec per avviare o stoppare il servizio..


        /// <summary>
        /// Scans each Win32_Service instance for one whose Name equals ServiceName exactly, case
        /// included, and invokes its WMI ChangeStartMode method with the enum name of StartMode.
        /// Returns true only when a match was found and the method returned 0; otherwise
        /// ErrorMessage holds the WMI return code, a not-found text or the exception message.
        /// </summary>
        public static bool SetServiceStartMode(string ServiceName, ServiceStartMode StartMode, out string ErrorMessage)
        {
            bool bRetVal = false;
            ErrorMessage = "";
            try
            {
                ManagementClass m = new ManagementClass("Win32_Service");
                bool bFound = false;
                foreach (ManagementObject mo in m.GetInstances())
                {

                    if (mo.GetPropertyValue("Name").ToString() == ServiceName)
                    {
                        // Enum ToString yields the member name, so ServiceStartMode.Disabled
                        // becomes "Disabled", the single argument passed to ChangeStartMode.
                        object[] o = new object[] { StartMode.ToString() };
                        object r = mo.InvokeMethod("ChangeStartMode", o);
                        bFound = true;
                        // ChangeStartMode reports success as 0. Any other code is kept in the
                        // message, and the loop still stops at this first match.
                        if (Convert.ToUInt32(r) != 0)
                        {
                            ErrorMessage = $"ChangeStartMode returned {r}";
                        }
                        break;
                    }
                }
                if (!bFound)
                {
                    ErrorMessage = $"Service {ServiceName} not found";
                }
                // An empty ErrorMessage is the only success signal, so the not-found text set just
                // above also makes the result false.
                bRetVal = ErrorMessage == "";
            }
            catch (Exception exc)
            {
                ErrorMessage = exc.Message;
            }
            ;
            return bRetVal;
            //Argomenti: startmode    
            // La nuova modalità di avvio del servizio specificato. Questo argomento può contenere uno dei seguenti valori. 
            // Value	Meaning
            // "Boot"	Kernel device driver started by the operating system loader. This value is valid only for driver services.
            // "System"	Device driver started by the InitializeSystem function. This value is valid only for driver services.
            // "Automatic"	"Avvio automatico", "Avvio automatico (ritardo avvio)"
            // "Manual"	"Manuale"
            // "Disabled"	"Disabilitato"
        }

        /// <summary>
        /// Casts the number straight to ServiceStartMode, whose values are Boot 0, System 1,
        /// Automatic 2, Manual 3 and Disabled 4, so 4 is sent as "Disabled". A number with no enum
        /// member, such as 7, is not rejected: its ToString is "7", and that text goes to
        /// ChangeStartMode.
        /// </summary>
        public static bool SetServiceStartMode(string ServiceName, int StartMode, out string ErrorMessage)
        {
            return SetServiceStartMode(ServiceName, (ServiceStartMode)StartMode, out ErrorMessage);
        }



        /// <summary>
        /// Fills the display name, status text and CanStop from ServiceController, and the start
        /// mode from the matching Win32_Service object. The out values get defaults first so every
        /// path leaves them assigned. True means the controller reads succeeded; false carries the
        /// exception message.
        /// </summary>
        public static bool GetServiceDetails(string ServiceName, out string ServiceDescription, out string Status,
                                  out bool CanStop, out int StartMode, out string ErrorMessage)
        {
            bool bRetVal = false;
            ServiceDescription = "";
            Status = "";
            CanStop = false;
            ErrorMessage = "";
            // Manual is the fallback kept when no Win32_Service name matches, or when its
            // StartMode is Boot or System, which no branch below handles.
            StartMode = (int)ServiceStartMode.Manual;

            ServiceController s = null;
            try
            {
                // The constructor does not check that the service exists. Reading Status for an
                // unknown name throws, which lands in the catch and returns false.
                s = new ServiceController(ServiceName);
                if (s != null)
                {
                    ServiceDescription = s.DisplayName;
                    Status = s.Status.ToString();
                    CanStop = s.CanStop;
                    ManagementClass m = new ManagementClass("Win32_Service");
                    foreach (ManagementObject mo in m.GetInstances())
                    {
                        // Unlike StartService, this comparison is case-sensitive, so a differently
                        // cased ServiceName keeps StartMode at Manual while the method still
                        // returns true.
                        if (mo.GetPropertyValue("Name").ToString() == ServiceName)
                        {
                            // WMI reports automatic services as "Auto", not "Automatic", so the
                            // second branch also accepts any value beginning with AUTO in any
                            // case.
                            if (mo.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Manual.ToString())//Manual
                            {
                                StartMode = (int)ServiceStartMode.Manual;
                            }
                            else if (mo.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Automatic.ToString() ||
                                    mo.GetPropertyValue("StartMode").ToString().ToUpper().StartsWith("AUTO"))//Automatic
                            {
                                StartMode = (int)ServiceStartMode.Automatic;
                            }
                            else if (mo.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Disabled.ToString())//Disabled
                            {
                                StartMode = (int)ServiceStartMode.Disabled;
                            }
                            break;
                        }
                    }
                    // This is set once the loop ends, whether or not a Win32_Service entry
                    // matched.
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }

            return bRetVal;
        }

        /// <summary>
        /// Start a name service if installed and not running
        /// </summary>
        /// <param name="ServiceName">service name</param>
        /// <param name="ErrorMessage">error</param>
        /// <returns></returns>
        public static bool StartService(string ServiceName, out string ErrorMessage)
        {
            bool bRetVal = false;
            ErrorMessage = "";
            // A service that Exist cannot find is treated as nothing to start, and the method
            // returns true with an empty message.
            if (Exist(ServiceName))
            {
                ServiceController oService = null;
                TimeSpan timeout;
                timeout = TimeSpan.FromMilliseconds(TIMEOUT_STARTSTOP_SERVICE);
                try
                {
                    ManagementClass m = new ManagementClass("Win32_Service");
                    foreach (ManagementObject mo in m.GetInstances())
                    {
                        // The match ignores case, as Exist does. The controller is then opened
                        // with ServiceName exactly as the caller passed it.
                        if (mo.GetPropertyValue("Name").ToString().ToLower() == ServiceName.ToLower())
                        {
                            oService = new ServiceController(ServiceName);
                            // Any state other than Stopped or StopPending skips starting. Running
                            // or StartPending count as success, while Paused and the other pending
                            // states give false.
                            if (!oService.Status.Equals(ServiceControllerStatus.Stopped) && 
                                !oService.Status.Equals(ServiceControllerStatus.StopPending))
                            {
                                bRetVal = oService.Status == ServiceControllerStatus.Running ||
                                          oService.Status == ServiceControllerStatus.StartPending;
                                break;
                            }
                            oService.Start();
                            // WaitForStatus throws when the 60-second timeout passes without
                            // reaching Running; the catch turns that into ErrorMessage and a false
                            // result.
                            oService.WaitForStatus(ServiceControllerStatus.Running, timeout);
                            bRetVal = oService.Status == ServiceControllerStatus.Running;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
            }
            else
            {
                bRetVal = true;
            }
            // If Exist saw the service but no Win32_Service name matched, the loop ends with
            // bRetVal still false and ErrorMessage empty.
            return bRetVal;
        }

        /// <summary>
        /// Returns installed services whose names begin with srvBIG in any case, minus srvBIGOmnia
        /// and the names listed below, then appends three fixed names in the finally block. If the
        /// WMI enumeration throws, a fixed fallback list is added after whatever names were
        /// collected before the failure.
        /// </summary>
        public static List<string> GetWelbeRia2ServiceNameList()
        {
            List<string> BIGServices = new List<string>();
            try
            {
                ///escludi i gateway che non vengono attivati come servizio via app!!
                List<string> GatewayNotActive = new List<string>();
                // These entries are checked with List.Contains, which is case-sensitive, so a
                // service whose installed name differs from an entry here only in case is still
                // returned.
                GatewayNotActive.Add("srvBIGcalraViaGateway");
                GatewayNotActive.Add("srvBIGCommunicator");
                GatewayNotActive.Add("srvBIGControlloAccessiV");
                GatewayNotActive.Add("srvBIGCore");
                GatewayNotActive.Add("srvBIGGsm");
                GatewayNotActive.Add("srvBIGLogic");
                GatewayNotActive.Add("srvBIGKramer2000Gateway");
                GatewayNotActive.Add("srvBIGLaCrosseWSGateway");
                GatewayNotActive.Add("srvBIGMasterGateway");
                GatewayNotActive.Add("srvBIGMBusGateway");
                GatewayNotActive.Add("srvBIGOvaGateway");
                GatewayNotActive.Add("srvBIGVivaldiCA1Gateway");
                GatewayNotActive.Add("srvBIGVivaldiCA4Gateway");
                GatewayNotActive.Add("srvBIGVivaldiCA20Gateway");


                ManagementClass m = new ManagementClass("Win32_Service");
                foreach (ManagementObject mo in m.GetInstances())
                {
                    // The prefix test and the srvBIGOmnia test ignore case, but the exclusion list
                    // test does not.
                    if ((mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVBIG")) &&
                        (mo.GetPropertyValue("Name").ToString().ToUpper() != "srvBIGOmnia".ToUpper()) &&
                        (!GatewayNotActive.Contains(mo.GetPropertyValue("Name").ToString())))
                    {
                        BIGServices.Add(mo.GetPropertyValue("Name").ToString());
                    }
                }
            }
            catch
            {
                // These names are used only when the WMI query or a property read throws. They are
                // fixed rather than read from the machine, so they may name services that are not
                // installed.
                BIGServices.Add("srvBIG5577CardProgrammerGateway");
                BIGServices.Add("srvBIGWCPCardProgrammerGateway");
                BIGServices.Add("srvBIGMBusGateway");
                BIGServices.Add("srvBIGModbusGateway");
                BIGServices.Add("srvBIGMBusGateway");
                BIGServices.Add("srvBIGKabaSaflok6000Gateway");
                BIGServices.Add("srvBIGSaltoISGateway");
                BIGServices.Add("srvBIGRTULoggerGateway");
            }
            finally
            {
                // This runs on both paths, so the result is never empty and always ends with these
                // three names. None of them starts with srvBIG, so the filter above cannot find
                // them.
                BIGServices.Add("srvMasterGateway");
                BIGServices.Add("srvKonnexFalconGateway");
                BIGServices.Add("srvKonnexFalcon.NETGateway");
            }
            return BIGServices;
        }

        /// <summary>
        /// Picks which family of services to report. If srvWCSService exists with any start mode
        /// but Disabled, the WCS list is used. If it is missing or Disabled, the WelbeRia2 list is
        /// used. Any exception gives an empty list.
        /// </summary>
        public static List<string> GetAllActiveServiceNameList()
        {
            List<string> retVal = new List<string>();
            try
            {
                ManagementClass m = new ManagementClass("Win32_Service");
                // This flag stays true unless srvWCSService, matched in any case, is found with a
                // StartMode other than "Disabled"; the StartMode comparison is case-sensitive.
                bool best = true;
                foreach (ManagementObject mo in m.GetInstances())
                {
                    if ((mo.GetPropertyValue("Name").ToString().ToUpper() == "SRVWCSSERVICE") && 
                        (mo.GetPropertyValue("StartMode").ToString() != "Disabled"))
                    {
                        best = false;
                        break;
                    }
                }
                // Both builders catch their own exceptions, so the empty result from this method's
                // catch comes only from the WMI scan above.
                if (best)
                {
                    retVal = GetAllActiveWelbeRia2ServiceNameList();
                }
                else
                {
                    retVal = GetAllActiveWCSServiceNameList();
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }


        /// <summary>
        /// Lists installed services whose names begin with srvBIG or srvKonnexFalcon in any case
        /// and whose StartMode is not exactly "Disabled". It then adds the entries of the
        /// ServicesToCheck registry value that are not yet present, and finally srvMasterGateway.
        /// </summary>
        public static List<string> GetAllActiveWelbeRia2ServiceNameList()
        {
            List<string> retVal = new List<string>();
            try
            {
                ManagementClass m = new ManagementClass("Win32_Service");
                foreach (ManagementObject mo in m.GetInstances())
                {
                    if ((mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVBIG")  || 
                        (mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVKONNEXFALCON"))))
                    {
                        if (mo.GetPropertyValue("StartMode").ToString() != "Disabled")
                        {
                            retVal.Add(mo.GetPropertyValue("Name").ToString());
                        }
                    }
                }
                
                // The value is read from HKEY_LOCAL_MACHINE under SOFTWARE\BIG\WelbeRia2. An empty
                // result falls back to the single name MSSQL$SQLWELBERIA.
                string ServicesToCheck = Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "ServicesToCheck", "", true, "HKEY_LOCAL_MACHINE");
                if (ServicesToCheck == "")
                {
                    ServicesToCheck = "MSSQL$SQLWELBERIA";
                }
                // The value is a semicolon-separated list: "A;B;A" adds A and B once each, and
                // names already found by the WMI scan are skipped using a case-sensitive
                // comparison. A trailing semicolon produces an empty-string entry, which is added
                // like any other.
                string[] ServiceSplitted = ServicesToCheck.Split(';');
                for (int i = 0; i < ServiceSplitted.Length; i++)
                {
                    if (!retVal.Contains(ServiceSplitted[i]))
                    {
                        retVal.Add(ServiceSplitted[i]);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // This name is added on every path, including after an exception, without checking
                // whether the registry list already supplied it.
                retVal.Add("srvMasterGateway");
            }
            return retVal;
        }

        /// <summary>
        /// Same shape as the WelbeRia2 list, but for srvMelveto*, srvWCS* and srvKonnexFalcon*
        /// services, matched without regard to case; Disabled ones are left out.
        /// </summary>
        public static List<string> GetAllActiveWCSServiceNameList()
        {
            List<string> retVal = new List<string>();
            try
            {
                ManagementClass m = new ManagementClass("Win32_Service");
                foreach (ManagementObject mo in m.GetInstances())
                {
                    // The prefixes tested are SRVVIMAR, SRVWCS and SRVKONNEXFALCON, each against
                    // the upper-cased name. Unlike the WelbeRia2 builder, there is no registry
                    // step.
                    if (mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVVIMAR") ||
                        mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVWCS") ||
                        mo.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVKONNEXFALCON"))
                       
                    {
                        if (mo.GetPropertyValue("StartMode").ToString()!= "Disabled")
                        {
                            retVal.Add(mo.GetPropertyValue("Name").ToString());
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // On any exception the names gathered so far are kept, and srvMasterGateway is
                // still appended.
                retVal.Add("srvMasterGateway");
            }
            return retVal;
        }

        /// <summary>
        /// Searches the services returned by ServiceController.GetServices, which leaves out device
        /// drivers. It looks for a ServiceName (the key name, not the display name) equal to the
        /// argument, ignoring case. A null argument throws inside the lambda as soon as one service
        /// is compared.
        /// </summary>
        public static bool Exist(string ServiceName)
        {
            ServiceController service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToLower() == ServiceName.ToLower());
            return service != null;
        }

        /// <summary>
        /// Follows the same pattern as StartService. A missing service counts as stopped and
        /// returns true, and an already stopped one returns true. Otherwise Stop is sent and the
        /// call waits up to TIMEOUT_STARTSTOP_SERVICE for Stopped.
        /// </summary>
        public static bool StopService(string ServiceName, out string ErrorMessage)
        {
            bool bRetVal = false;
            try
            {
                ErrorMessage = "";
                if (Exist(ServiceName))
                {
                    ServiceController oService = null;
                    TimeSpan timeout;
                    timeout = TimeSpan.FromMilliseconds(TIMEOUT_STARTSTOP_SERVICE);
                    try
                    {
                        oService = new ServiceController(ServiceName);
                        if (oService.Status != ServiceControllerStatus.Stopped)
                        {
                            // When the service is running but does not accept stop requests,
                            // nothing is sent and the method returns false with an empty
                            // ErrorMessage.
                            if (oService.CanStop)
                            {
                                oService.Stop();
                                // A timeout makes WaitForStatus throw; the inner catch reports it
                                // with a false result.
                                oService.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                                if (oService.Status == ServiceControllerStatus.Stopped)
                                {
                                    bRetVal = true;
                                }
                            }
                        }
                        else
                        {
                            bRetVal = (oService.Status == ServiceControllerStatus.Stopped);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                    }
                }
                else
                {
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers failures from Exist, which runs outside the inner try,
                // such as a null ServiceName.
                bRetVal = false;
                ErrorMessage = ex.Message;
            }
            return bRetVal;
        }


        /// <summary>
        /// check api and websocket status
        /// </summary>
        /// <param name="TraceExecution"></param>
        /// <returns></returns>
        public static bool CheckAndRestartAPIandMQTT(ref string TraceExecution, out bool APIStarted, out bool WebSocketStarted)
        {
            // APIStarted starts as true, so only a failed check clears it. WebSocketStarted starts
            // false and must be set by a pm2 result or by one of the paths that skip the pm2
            // check.
            APIStarted = true;
            WebSocketStarted = false;
            try
            {
                List<string> ServicesInvolved;
                // TraceExecution is handed on as an out argument, and the callee begins by setting
                // it to an empty string, so any text the caller passed in is replaced.
                // ServicesInvolved comes back holding W3SVC only if that service could not be
                // brought to Running.
                CheckAndRestartStoppedServices(new List<string>() { "W3SVC" }, out TraceExecution, out ServicesInvolved);
                if (ServicesInvolved.Contains("W3SVC"))
                {
                    APIStarted = false;
                }
                else
                {
                    //check api
                    using (Microsoft.Web.Administration.ServerManager serverManager = new Microsoft.Web.Administration.ServerManager())
                    {
                        // Only the IIS site named WelbeRia3API, matched case-sensitively, is
                        // checked. A null Sites collection and a missing site both leave
                        // APIStarted false and add a trace line.
                        if (serverManager.Sites == null)
                        {
                            APIStarted = false;
                            TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API does not exists on IIS!";
                        }
                        else
                        {
                            bool SiteFound = false;
                            ///search site WelbeRia3API
                            for (int i = 0; i < serverManager.Sites.Count; i++)
                            {
                                if (serverManager.Sites[i].Name == "WelbeRia3API")
                                {
                                    SiteFound = true;
                                    if (serverManager.Sites[i].State != Microsoft.Web.Administration.ObjectState.Started)
                                    {
                                        TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API not started but {serverManager.Sites[i].State}";
                                        // Recovery runs in three bounded steps. First it waits
                                        // while the site is Starting or Stopping, up to 100 × 5 s
                                        // = 500 s. If the site is still pending, it is stopped and
                                        // given up to 100 × 1 s to reach Stopped. Then it is
                                        // started and given up to 60 × 1 s. The worst case is
                                        // about 660 seconds for this one site.
                                        int iMax = 0;
                                        //while pending
                                        while ((serverManager.Sites[i].State == Microsoft.Web.Administration.ObjectState.Starting ||
                                            serverManager.Sites[i].State == Microsoft.Web.Administration.ObjectState.Stopping) && iMax < 100)
                                        {
                                            System.Threading.Thread.Sleep(5 * 1000);
                                            iMax++;
                                        }
                                        iMax = 0;
                                        if (serverManager.Sites[i].State == Microsoft.Web.Administration.ObjectState.Starting ||
                                            serverManager.Sites[i].State == Microsoft.Web.Administration.ObjectState.Stopping)
                                        {
                                            serverManager.Sites[i].Stop();
                                            while (serverManager.Sites[i].State != Microsoft.Web.Administration.ObjectState.Stopped && iMax < 100)
                                            {
                                                System.Threading.Thread.Sleep(1 * 1000);
                                                iMax++;
                                            }
                                        }
                                        //start IIS site WelbeRia3API
                                        if (serverManager.Sites[i].State != Microsoft.Web.Administration.ObjectState.Started)
                                        {
                                            iMax = 0;
                                            serverManager.Sites[i].Start();
                                            while (serverManager.Sites[i].State != Microsoft.Web.Administration.ObjectState.Started && iMax < 60)
                                            {
                                                System.Threading.Thread.Sleep(1 * 1000);
                                                iMax++;
                                            }
                                        }
                                        // Only this final state decides APIStarted after a restart
                                        // attempt; the trace records either RESTARTED or the state
                                        // reached.
                                        if (serverManager.Sites[i].State == Microsoft.Web.Administration.ObjectState.Started)
                                        {
                                            TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API RESTARTED!";
                                            APIStarted = true;
                                        }
                                        else
                                        {
                                            TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API not started but {serverManager.Sites[i].State}";
                                            APIStarted = false;
                                            ///force specific kind of restart if not started!
                                            ServicesInvolved.Add("WelbeRia3API");

                                        }
                                    }
                                    else
                                    {
                                        TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API Started";
                                    }
                                }
                            }
                            if (!SiteFound)
                            {
                                TraceExecution += $"{System.Environment.NewLine}*** Site WelbeRia3API does not exists on IIS!";
                                APIStarted = false;
                            }
                        }
                    }
                }

                //check mqtt
                using (Process myProcess = new Process())
                {
                    ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem");
                    string domainAndUser = query.Get().Cast<ManagementBaseObject>().First()["UserName"]?.ToString();
                    TraceExecution += $"{System.Environment.NewLine}*** user from Win32_ComputerSystem: '{domainAndUser}'";

                    if (domainAndUser == null || domainAndUser.Trim() == "")
                    {
                        TraceExecution += $"{System.Environment.NewLine}*** username is empty...";

                        //on win2022 called from rdp sessions usually the UserName result is empty
                        ///Get the owner of explorer and so the name of the interactive user!
                        ManagementObjectSearcher Processquery = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Process");
                        // The first explorer.exe found decides the user, so when several sessions
                        // exist, the choice depends on the order in which WMI enumerates
                        // processes.
                        if (Processquery != null)
                        {
                            if (Processquery.Get() != null)
                            {
                                foreach (ManagementObject item in Processquery.Get())
                                {
                                    if (item["ExecutablePath"] != null && System.IO.Path.GetFileName(item["ExecutablePath"].ToString()).ToLower() == "explorer.exe")
                                    {
                                        // GetOwner writes its out parameters into the array in
                                        // order, User then Domain, so element 0 is the bare user
                                        // name without the domain.
                                        string[] argList = new string[2];
                                        item.InvokeMethod("GetOwner", argList);
                                        domainAndUser = argList[0];
                                        TraceExecution += $"{System.Environment.NewLine}*** user from Win32_Process: {domainAndUser}";
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            TraceExecution += $"{System.Environment.NewLine}*** processes is empty... unable to read pm2 path";
                        }
                    }
                    else
                    {
                        TraceExecution += $"{System.Environment.NewLine}*** username is not empty...";
                        domainAndUser = domainAndUser.Split('\\').Last();
                    }
                    if (domainAndUser != null && domainAndUser.Trim() != "")
                    {
                        // C:\Users\User\AppData\Roaming\npm
                        string path = "C:\\Users\\" + domainAndUser + "\\AppData\\Roaming\\npm\\pm2.cmd";
                        // The pm2.cmd location is built from the user name under C:\Users. A
                        // profile folder whose name differs from the account name is not found,
                        // and Start then fails into the catch below.
                        TraceExecution += $"{System.Environment.NewLine}*** searching pm2 at {path}";                                                        
                        try
                        {
                            // RedirectStandardOutput requires UseShellExecute to be false. The
                            // same StartInfo object is reused for every later pm2 call, with only
                            // Arguments changed before each Start.
                            System.Diagnostics.ProcessStartInfo startInfo = myProcess.StartInfo;
                            startInfo.FileName = '"' + path + '"';
                            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            startInfo.RedirectStandardOutput = true;
                            startInfo.UseShellExecute = false;
                            startInfo.CreateNoWindow = true;
                            startInfo.Arguments = "list";
                            myProcess.Start();
                            string line = "";
                            // All output lines are joined without separators into one string, and
                            // the tests below search that whole text rather than the BIGWebSocket
                            // row alone.
                            while (!myProcess.StandardOutput.EndOfStream)
                            {
                                string x = myProcess.StandardOutput.ReadLine();
                                line += x;
                            }
                            // Status words are tested in the order errored, online, stopped, so
                            // errored anywhere in the output wins. If none of the three appears,
                            // WebSocketStarted stays false.
                            if (line.Contains("BIGWebSocket"))
                            {
                                if (line.Contains("errored"))
                                {
                                    TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket starting failed: is in errored!";
                                    WebSocketStarted = false;
                                }
                                else if (line.Contains("online"))
                                {
                                    TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket is online!";
                                    WebSocketStarted = true;
                                }
                                else if (line.Contains("stopped"))
                                {
                                    TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket stopped... try to restart it";
                                    // pm2 start all is run and awaited, and after a 2-second pause
                                    // the list is read again. Only the word online in the new
                                    // output sets WebSocketStarted.
                                    startInfo.Arguments = "start all";
                                    myProcess.Start();
                                    myProcess.WaitForExit();
                                    Thread.Sleep(2*1000);
                                    startInfo.Arguments = "list";
                                    myProcess.Start();
                                    line = "";
                                    while (!myProcess.StandardOutput.EndOfStream)
                                    {
                                        string x = myProcess.StandardOutput.ReadLine();
                                        line += x;
                                    }
                                    if (line.Contains("BIGWebSocket"))
                                    {
                                        WebSocketStarted = line.Contains("online");
                                        if (WebSocketStarted)
                                        {
                                            TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket restarted correctly";
                                        }
                                        else
                                        {
                                            TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket unable to restart";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket not found in pm2 list try to resurrect!";
                                // When BIGWebSocket is absent, pm2 resurrect is run, then the list
                                // is read again without the pause used in the restart branch. If
                                // BIGWebSocket is still missing, WebSocketStarted stays false.
                                startInfo.Arguments = "resurrect";
                                myProcess.Start();
                                myProcess.WaitForExit();
                                startInfo.Arguments = "list";
                                myProcess.Start();
                                line = "";
                                while (!myProcess.StandardOutput.EndOfStream)
                                {
                                    string x = myProcess.StandardOutput.ReadLine();
                                    line += x;
                                }
                                if (line.Contains("BIGWebSocket"))
                                {
                                    WebSocketStarted = line.Contains("online");
                                    if (WebSocketStarted)
                                    {
                                        TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket restarted correctly";
                                    }
                                    else
                                    {
                                        TraceExecution += $"{System.Environment.NewLine}*** BIGWebSocket unable to restart";
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure to run pm2, including a missing pm2.cmd, sets
                            // WebSocketStarted to true, so a machine without pm2 is not reported
                            // as a websocket failure.
                            TraceExecution += $"{System.Environment.NewLine}*** PM2 not found at {path}";
                            WebSocketStarted = true;
                        }
                    }
                    else
                    {
                        TraceExecution += $"{System.Environment.NewLine}*** current username empty";
                        // With no user name there is no pm2 path to check, so the websocket is
                        // counted as started.
                        WebSocketStarted = true;
                    }
                }
                // True only when the IIS site check and the pm2 check each either passed or was
                // skipped as described above.
                return APIStarted && WebSocketStarted;
            }
            catch (Exception ex)
            {
                // The exception text is appended without a leading newline, and the out flags keep
                // whatever values they had reached.
                TraceExecution += ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Walks the given service names in order and tries to bring each one to Running, recording
        /// progress in TraceExecution. The bool result is false only when an exception occurred. A
        /// service that simply did not reach Running is reported in UnStartedServices, so callers
        /// need to check that list rather than the return value.
        /// </summary>
        public static bool CheckAndRestartStoppedServices(List<string> ServicesBIGinstalled, out string TraceExecution, out List<string> UnStartedServices)
        {
            TraceExecution = "";
            bool bDataToSet = true;
            int iMax = 0;
            UnStartedServices = new List<string>();
            try
            {
                for (int i = 0; i < ServicesBIGinstalled.Count; i++)
                {
                    try
                    {
                        // An invalid service name makes the constructor throw ArgumentException.
                        // An unknown service throws when Status is first read, landing in the
                        // general catch. In both cases the name goes to UnStartedServices and the
                        // loop moves on.
                        using (ServiceController sc = new ServiceController(ServicesBIGinstalled[i]))
                        {
                            if (sc.Status != ServiceControllerStatus.Running)
                            {
                                TraceExecution += $"{System.Environment.NewLine}*** Service {ServicesBIGinstalled[i]} NOT RUNNING but {sc.Status}";
                                iMax = 0;
                                // ServiceController caches Status, so each wait step calls
                                // Refresh; without it, these loops would see the same value until
                                // their count ran out. Pending states are waited on for up to 100
                                // × 5 s = 500 s.
                                while ((sc.Status == ServiceControllerStatus.StartPending ||
                                    sc.Status == ServiceControllerStatus.StopPending) && iMax < 100)
                                {
                                    System.Threading.Thread.Sleep(5 * 1000);
                                    sc.Refresh();
                                    iMax++;
                                }
                                iMax = 0;
                                // A service still pending after that wait is sent Stop and given
                                // up to 100 seconds to reach Stopped before a start is tried.
                                if (sc.Status == ServiceControllerStatus.StartPending ||
                                    sc.Status == ServiceControllerStatus.StopPending)
                                {
                                    sc.Stop();
                                    while (sc.Status != ServiceControllerStatus.Stopped && iMax < 100)
                                    {
                                        System.Threading.Thread.Sleep(1 * 1000);
                                        sc.Refresh();
                                        iMax++;
                                    }
                                }

                                // Start is attempted once, then polled once a second for up to 60
                                // seconds. Across all three steps, the worst case is about 660
                                // seconds per service.
                                if (sc.Status != ServiceControllerStatus.Running)
                                {
                                    iMax = 0;
                                    sc.Start();
                                    while ((sc.Status != ServiceControllerStatus.Running) && (iMax < 60)) //Max 60secondi
                                    {
                                        System.Threading.Thread.Sleep(1 * 1000);
                                        sc.Refresh();
                                        iMax++;
                                    }
                                }
                                // A last Refresh makes the outcome reflect the current state
                                // rather than the value from the final loop pass.
                                sc.Refresh();
                                if (sc.Status == ServiceControllerStatus.Running)
                                {
                                    TraceExecution += $"{System.Environment.NewLine} ***Service {ServicesBIGinstalled[i]} RESTARTED!";
                                }
                                else
                                {
                                    TraceExecution += $"{System.Environment.NewLine} *** Service {ServicesBIGinstalled[i]} status = {sc.Status}";
                                    ///store service name not started
                                    UnStartedServices.Add(ServicesBIGinstalled[i]);
                                }
                            }
                            else
                            {
                                TraceExecution += $"{System.Environment.NewLine} *** Service {ServicesBIGinstalled[i]} correctly running!";
                            }
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        // Each catch marks the overall result false and records the service as not
                        // started, then the loop continues with the next name.
                        bDataToSet = false;
                        TraceExecution += $"{System.Environment.NewLine}" +
                                         $"CheckAndRestartStoppedServices ArgumentExceptionerror -> " +
                                         $"{ex.Message}";
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        bDataToSet = false;
                        TraceExecution += $"{System.Environment.NewLine}" +
                                         $"CheckAndRestartStoppedServices Win32Exception -> " +
                                         $"{ex.Message}";
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                    catch (Exception ex)
                    {
                        bDataToSet = false;
                        TraceExecution += $"{System.Environment.NewLine}" +
                                         $"CheckAndRestartStoppedServices error -> " +
                                         $"{ex.Message}";
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-service try, such as a null list;
                // nothing is added to UnStartedServices here.
                bDataToSet = false;
                TraceExecution += $"{System.Environment.NewLine}" +
                                 $"CheckAndRestartStoppedServices error -> " +
                                 $"{ex.Message}";
            }
            return bDataToSet;
        }

        /// <summary>
        /// Maps a gateway kind to the file name of its executable and runs that assembly's
        /// installers with AssemblyInstaller, calling Install and then Commit. A kind without a
        /// case leaves the name empty and returns false with a message naming the kind; an
        /// exception returns false with its text.
        /// </summary>
        public static bool InstallService(Enum.GatewayKind GatewayKind, out string Error)
        {
            bool bToRet = true;
            Error = "";
            try
            {
                string ServiceName = "";
                switch (GatewayKind)
                {
                    case Enum.GatewayKind.KNX:
                        ServiceName = "KNXFalcon.NETGateway.exe";
                        break;
                    case Enum.GatewayKind.GSM:
                        ServiceName = "BIGGSMGateway.exe";
                        break;
                    case Enum.GatewayKind.Modbus:
                        ServiceName = "BIGModBusGateway.exe";
                        break;
                    case Enum.GatewayKind.SipClients:
                        ServiceName = "BIGPBXGateway.exe";
                        break;
                    case Enum.GatewayKind.MBus:
                        ServiceName = "BIGMBusGateway.exe";
                        break;
                    case Enum.GatewayKind.BlueWave:
                        ServiceName = "BIGBlueWaveGateway.exe";
                        break;
                    case Enum.GatewayKind.DormaKabaSaflokSystem6000:
                        ServiceName = "BIGDormaKabaSaflokSystem6000Gateway.exe";
                        break;
                    case Enum.GatewayKind.IntesisWMP:
                        ServiceName = "BIGIntesisWMPGateway.exe";
                        break;
                    case Enum.GatewayKind.SaltoIS:
                        ServiceName = "BIGSaltoISGateway.exe";
                        break;
                    case Enum.GatewayKind.InnoEdgePlate:
                        ServiceName = "BIGInnoEdgeGateway.exe";
                        break;
                    case Enum.GatewayKind.Wiegand:
                        ServiceName = "BIGWiegandGateway.exe";
                        break;
                    case Enum.GatewayKind.Saxos:
                        ServiceName = "BIGGAMGateway.exe";
                        break;
                    case Enum.GatewayKind.Telegram:
                        ServiceName = "BIGTelegramGateway.exe";
                        break;
                    case Enum.GatewayKind.MelvetoWCPCardPrg:
                    // Both card programmer kinds install the same executable.
                    case Enum.GatewayKind.MifareCardPrg:
                        ServiceName = "BIGMifareCardProgrammerGateway.exe";
                        break;
                    case Enum.GatewayKind.CardPrg5577:
                        ServiceName = "BIG5577CardProgrammerGateway.exe";
                        break;
                    case Enum.GatewayKind.BACNET:
                        ServiceName = "BIGBACNETGateway.exe";
                        break;
                    case Enum.GatewayKind.ADS:
                        ServiceName = "BIGADSGateway.exe";
                        break;
                    case Enum.GatewayKind.Network:
                        ServiceName = "BIGNetworkGateway.exe";
                        break;
                    case Enum.GatewayKind.DAHUA:
                        ServiceName = "BIGDahuaGateway.exe";
                        break;
                    case Enum.GatewayKind.Security:
                        ServiceName = "BIGSecurityGateway.exe";
                        break;
                    case Enum.GatewayKind.LoRa:
                        ServiceName = "BIGLoraGateway.exe";
                        break;
                    case Enum.GatewayKind.Clinos:
                        ServiceName = "BIGClinosGateway.exe";
                        break;
                    case Enum.GatewayKind.Crestron:
                        ServiceName = "BIGCrestronGateway.exe";
                        break;
                    case Enum.GatewayKind.AuroraInverter:
                        ServiceName = "BIGAuroraGateway.exe";
                        break;
                    case Enum.GatewayKind.OmisRFF:
                        ServiceName = "BIGOmisGateway.exe";
                        break;
                    case Enum.GatewayKind.PlateRecognizer:
                        ServiceName = "BIGPlateRecognizerGateway.exe";
                        break;
                    case Enum.GatewayKind.Lutron:
                        ServiceName = "BIGLutronGateway.exe";
                        break;

                }

                if (ServiceName != "")
                {
                    System.Collections.IDictionary stateSaver = new System.Collections.Hashtable();
                    string[] args = new string[0];
                    // UseNewContext makes the installer create a fresh install context. The same
                    // stateSaver dictionary is passed to Install and Commit, so the state recorded
                    // during Install is available to Commit.
                    AssemblyInstaller ai = new AssemblyInstaller(ServiceName, args) { UseNewContext = true };
                    ai.Install(stateSaver);
                    // If Install throws, Commit is skipped and the exception text is returned in
                    // Error.
                    ai.Commit(stateSaver);
                }
                else
                {
                    bToRet = false;
                    Error = $"No service found for gateway {GatewayKind}";
                }
            }
            catch (Exception ex)
            {
                bToRet = false;
                Error = ex.Message;
            }


            return bToRet;
        }

        /// <summary>
        /// Set service recovery options to always restart after failures
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="Error"></param>
        /// <returns></returns>
        public static bool SetRecoveryOptions(string serviceName, out string Error)
        {
            // Runs sc.exe with its failure command so the service is restarted, with no delay,
            // after each of its first three failures. The result is always true: a nonzero exit
            // code appears only in Error. A failure to launch sc throws to the caller, since this
            // method has no catch.
            int exitCode;
            bool bToRet = true;
            Error = "";
            using (var process = new Process())
            {
                var startInfo = process.StartInfo;
                // sc's option syntax needs a space after each equals sign, as in "actions= " and
                // "reset= ". Quotes are stripped from the name and null becomes empty, so a name
                // like my"svc is sent as "mysvc".
                startInfo.FileName = "sc";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // reset=0 for no reset of 'failure' attemped count
                startInfo.Arguments = string.Format("failure \"{0}\" actions= restart/0/restart/0/restart/0// reset= 0", (serviceName ?? "").Replace("\"", ""));

                // The process is awaited so that ExitCode can be read once it has exited.
                process.Start();
                process.WaitForExit();

                exitCode = process.ExitCode;
            }
            if (exitCode != 0)
            {
                Error = $"ExitCode {exitCode}";
            }
            return bToRet;
        }


    }
}

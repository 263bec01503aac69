/*
 * Static helpers that inspect and control Windows services and test network reachability. Service
 * data comes from two sources. WMI Win32_Service instances are used to read or change start modes
 * and to list services by name prefix. ServiceController is used to read status and to start, stop
 * or wait for a state. The name-list builders produce the input for
 * CheckAndRestartStoppedServices, which walks a list, restarts anything not running and reports
 * what it could not start. InstallService registers a gateway executable as a service, and
 * SetRecoveryOptions sets automatic restarts through the sc tool.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using BIG.Static.Enum;
using System.Net.NetworkInformation;

namespace BIG.Static
{
    public static class OperatingSystem
    {

        /// <summary>
        /// Wait limit in milliseconds (60 s) used by StartService and StopService when waiting for
        /// the target state.
        /// </summary>
        public const int TIMEOUT_STARTSTOP_SERVICE = 60000;

        /// <summary>
        /// Execute a Ping to verify if the device (dns or url) is reachable.
        /// </summary>
        /// <param name="IPAddress">Ip address to be controlled.</param>
        /// <returns>true if it is reachable, false if not</returns>
        public static bool ExecuteICMPPing(string IPAddress)
        {
            bool ret = false;
            try
            {
                Ping ping = new Ping();
                // Send uses the default Ping timeout. Any status other than Success, such as a
                // timeout, gives false, and so does any exception, such as an unresolvable host
                // name or a null address.
                ret = ping.Send(IPAddress).Status == IPStatus.Success;
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Init a service with a desired start mode
        /// </summary>
        /// <param name="ServiceName">Name of the service</param>
        /// <param name="StartMode">Start mode (Auto, Manual, Disable)</param>
        /// <param name="ErrorMessage">Error message if a problem happened</param>
        /// <returns>True if set</returns>
        public static bool SetServiceStartMode(string ServiceName, ServiceStartMode StartMode, out string ErrorMessage)
        {
            bool ret = false;
            ErrorMessage = "";
            try
            {
                // Walks every Win32_Service instance looking for an exact, case-sensitive name
                // match, then calls the WMI ChangeStartMode method with the start mode's enum
                // name. WMI returns 0 on success, so any other return code leaves the result
                // false. If no instance matches, the loop ends with false and an empty error
                // message.
                ManagementClass m_objService = new ManagementClass("Win32_Service");
                foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                {
                    if (mngSoftware.GetPropertyValue("Name").ToString() == ServiceName)
                    {
                        object[] args = { StartMode.ToString() };
                        ret = Convert.ToUInt32(mngSoftware.InvokeMethod("ChangeStartMode", args)) == 0;
                        break;
                    }
                }
            }
            catch (Exception E)
            {
                ErrorMessage = E.Message;
            }

            return ret;
        }

        /// <summary>
        /// Init a service with a desired start mode
        /// </summary>
        /// <param name="ServiceName">Name of the service</param>
        /// <param name="StartMode">Start mode (Auto, Manual, Disable)</param>
        /// <param name="ErrorMessage">Error message if a problem happened</param>
        /// <returns>True if set</returns>
        public static bool SetServiceStartMode(string ServiceName, int StartMode, out string ErrorMessage)
        {
            // The integer is cast without a range check. A number with no enum member is passed on
            // as its digits, because Enum.ToString falls back to the numeric value.
            return SetServiceStartMode(ServiceName, (ServiceStartMode)StartMode, out ErrorMessage);
        }


        /// <summary>
        /// Get the details of a service (display name, status, start mode)
        /// </summary>
        /// <param name="ServiceName">Name of the service</param>
        /// <param name="ServiceDescription">Display name of the service</param>
        /// <param name="Status">Current status of the service</param>
        /// <param name="CanStop">True if the service can be stopped</param>
        /// <param name="StartMode">Start mode (Auto, Manual, Disable)</param>
        /// <param name="ErrorMessage">Error message if a problem happened</param>
        /// <returns>True if read</returns>
        public static bool GetServiceDetails(string ServiceName, out string ServiceDescription, out string Status, out bool CanStop, out int StartMode, out string ErrorMessage)
        {
            bool ret = false;
            ServiceDescription = "";
            Status = "";
            CanStop = false;
            ErrorMessage = "";
            // Manual is the fallback. It is kept when WMI has no matching instance or reports a
            // mode other than the three recognised ones, such as Boot or System.
            StartMode = (int)BigServiceCurrentStatus.Manual;
            ServiceController ctrl = null;
            try
            {
                // The constructor does not check that the service exists. Reading DisplayName on
                // the next lines is what throws for an unknown name, which ends in the catch with
                // false and the exception message.
                ctrl = new ServiceController(ServiceName);

                if (ctrl != null)
                {
                    ServiceDescription = ctrl.DisplayName;
                    Status = ctrl.Status.ToString();
                    CanStop = ctrl.CanStop;

                    ManagementClass m_objService = new ManagementClass("Win32_Service");
                    foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                    {
                        if (mngSoftware.GetPropertyValue("Name").ToString() == ServiceName)
                        {
                            // The upper-cased AUTO prefix test in the next branch also accepts
                            // mode strings that differ from the enum name Automatic. Manual and
                            // Disabled must match their enum names exactly.
                            if (mngSoftware.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Manual.ToString())
                            {
                                StartMode = (int)BigServiceCurrentStatus.Manual;
                                break;
                            }
                            else if (mngSoftware.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Automatic.ToString() || mngSoftware.GetPropertyValue("StartMode").ToString().ToUpper().StartsWith("AUTO"))
                            {
                                StartMode = (int)BigServiceCurrentStatus.Auto;
                                break;
                            }
                            else if (mngSoftware.GetPropertyValue("StartMode").ToString() == ServiceStartMode.Disabled.ToString())
                            {
                                StartMode = (int)BigServiceCurrentStatus.Disable;
                                break;
                            }
                        }
                    }

                    // Success depends only on the ServiceController reads. A service that WMI does
                    // not list still returns true, with the fallback start mode.
                    ret = true;
                }
            }
            catch (Exception E)
            {
                ErrorMessage = E.Message;
            }

            return ret;
        }

        public static bool StartService(string ServiceName, out string ErrorMessage)
        {
            bool ret = false;

            ErrorMessage = "";
            // A service that does not exist gives false with an empty error message, and WMI is
            // never queried.
            if (Exist(ServiceName) == true)
            {
                ServiceController mService = null;
                TimeSpan mTimeout;
                mTimeout = TimeSpan.FromMilliseconds(TIMEOUT_STARTSTOP_SERVICE);

                try
                {
                    ManagementClass m_objService = new ManagementClass("Win32_Service");
                    foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                    {
                        // Case-insensitive, matching the comparison Exist uses.
                        if (mngSoftware.GetPropertyValue("Name").ToString().ToLower() == ServiceName.ToLower())
                        {
                            mService = new ServiceController(ServiceName);
                            // A service that is neither Stopped nor StopPending is not started
                            // again. The result is true only if it is already Running, so
                            // StartPending or Paused give false at once, without waiting.
                            if (!mService.Status.Equals(ServiceControllerStatus.Stopped) && !mService.Status.Equals(ServiceControllerStatus.StopPending))
                            {
                                ret = mService.Status == ServiceControllerStatus.Running;
                                break;
                            }

                            mService.Start();
                            // WaitForStatus throws when 60 s pass without reaching Running. The
                            // catch turns that into false with the exception message.
                            mService.WaitForStatus(ServiceControllerStatus.Running, mTimeout);
                            if (mService.Status != ServiceControllerStatus.Running)
                            {
                            }
                            else
                                ret = true;

                            break;
                        }
                    }
                }
                catch (Exception E)
                {
                    ErrorMessage = E.Message;
                }
            }

            return ret;
        }

        public static List<string> GetWelbeRia2ServiceNameList()
        {
            // Lists installed services whose name starts with srvBIG (any case), except
            // srvBIGOmnia and the names in the exclusion list. Three fixed gateway names are then
            // appended in finally, so they are always present. If WMI enumeration throws, a fixed
            // fallback list is appended instead, after any names already collected before the
            // failure.
            List<string> ret = new List<string>();
            try
            {
                List<string> mServicesToAvoidAdd = new List<string>();
                mServicesToAvoidAdd.Add("srvBIGcalraViaGateway");
                mServicesToAvoidAdd.Add("srvBIGCommunicator");
                mServicesToAvoidAdd.Add("srvBIGControlloAccessiV");
                mServicesToAvoidAdd.Add("srvBIGCore");
                mServicesToAvoidAdd.Add("srvBIGGsm");
                mServicesToAvoidAdd.Add("srvBIGLogic");
                mServicesToAvoidAdd.Add("srvBIGKramer2000Gateway");
                mServicesToAvoidAdd.Add("srvBIGLaCrosseWSGateway");
                mServicesToAvoidAdd.Add("srvBIGMasterGateway");
                mServicesToAvoidAdd.Add("srvBIGMBusGateway");
                mServicesToAvoidAdd.Add("srvBIGOvaGateway");
                mServicesToAvoidAdd.Add("srvBIGVivaldiCA1Gateway");
                mServicesToAvoidAdd.Add("srvBIGVivaldiCA4Gateway");
                mServicesToAvoidAdd.Add("srvBIGVivaldiCA20Gateway");

                ManagementClass m_objService = new ManagementClass("Win32_Service");
                foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                {
                    // The prefix and srvBIGOmnia tests compare upper-cased names. The exclusion
                    // test is an exact, case-sensitive Contains, so a name that differs only in
                    // letter case from an excluded one is still added.
                    if (mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVBIG") &&
                        mngSoftware.GetPropertyValue("Name").ToString().ToUpper() != "srvBIGOmnia".ToUpper() &&
                        !mServicesToAvoidAdd.Contains(mngSoftware.GetPropertyValue("Name").ToString()))
                        ret.Add(mngSoftware.GetPropertyValue("Name").ToString());
                }
            }
            catch
            {
                ret.Add("srvBIG5577CardProgrammerGateway");
                ret.Add("srvBIGWCPCardProgrammerGateway");
                ret.Add("srvBIGMBusGateway");
                ret.Add("srvBIGModbusGateway");
                ret.Add("srvBIGMBusGateway");
                ret.Add("srvBIGKabaSaflok6000Gateway");
                ret.Add("srvBIGSaltoISGateway");
                ret.Add("srvBIGRTULoggerGateway");
            }
            finally
            {
                ret.Add("srvMasterGateway");
                ret.Add("srvKonnexFalconGateway");
                ret.Add("srvKonnexFalcon.NETGateway");
            }
            return ret;
        }

        public static List<string> GetAllActiveServiceNameList()
        {
            List<string> ret = new List<string>();
            try
            {
                // Returns the list from GetAllActiveWCSServiceNameList, or an empty list if that
                // call throws.
                ret = Static.OperatingSystem.GetAllActiveWCSServiceNameList();
            }
            catch (Exception e)
            {

            }
            return ret;
        }

        /// <summary>
        /// Return Service List name to check
        /// </summary>
        /// <returns>Services list</returns>
        public static List<string> GetAllActiveWelbeRia2ServiceNameList()
        {
            List<string> ret = new List<string>();
            try
            {
                // Keeps every service whose name starts with srvBIG or srvKonnexFalcon (any case)
                // and whose start mode is not Disabled, whether or not it is currently running.
                ManagementClass m_objService = new ManagementClass("Win32_Service");
                foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                {
                    if (mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVBIG") || mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVKONNEXFALCON"))
                    {
                        if (mngSoftware.GetPropertyValue("StartMode").ToString() != "Disabled")
                            ret.Add(mngSoftware.GetPropertyValue("Name").ToString());
                    }
                }

                // More names come from the ServicesToCheck value as a semicolon-separated list,
                // with MSSQL$SQLWELBERIA used when the value is empty. Names already collected are
                // not added twice, so "A;B" adds A and B unless either is already present.
                string SqlDbServiceToCheck = Static.Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "ServicesToCheck", "", true);
                if (SqlDbServiceToCheck == "")
                    SqlDbServiceToCheck = "MSSQL$SQLWELBERIA";

                string[] Services = SqlDbServiceToCheck.Split(';');
                for (int i = 0; i < Services.Length; i++)
                {
                    if (ret.Contains(Services[i]) == false)
                        ret.Add(Services[i]);
                }
            }
            catch
            {
            }
            finally
            {
                // Appended in finally, so srvMasterGateway is in the result even when WMI or the
                // registry read failed.
                ret.Add("srvMasterGateway");
            }
            return ret;
        }


        public static List<string> GetAllActiveWCSServiceNameList()
        {
            List<string> ret = new List<string>();
            try
            {
                // Same pattern as GetAllActiveWelbeRia2ServiceNameList, with the three upper-cased
                // prefixes tested below. An error keeps whatever was collected so far, and
                // srvMasterGateway is always appended.
                ManagementClass m_objService = new ManagementClass("Win32_Service");
                foreach (ManagementObject mngSoftware in m_objService.GetInstances())
                {
                    if (mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVVIMAR") ||
                        mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVWCS") ||
                        mngSoftware.GetPropertyValue("Name").ToString().ToUpper().StartsWith("SRVKONNEXFALCON"))
                    {
                        if (mngSoftware.GetPropertyValue("StartMode").ToString() != "Disabled")
                            ret.Add(mngSoftware.GetPropertyValue("Name").ToString());
                    }
                }
            }
            catch
            {
            }
            finally
            {
                ret.Add("srvMasterGateway");
            }
            return ret;
        }


        public static bool Exist(string ServiceName)
        {
            // Case-insensitive search over the services that ServiceController.GetServices
            // returns. A null ServiceName throws as soon as one service is compared.
            return ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToLower() == ServiceName.ToLower()) != null;
        }

        public static bool StopService(string ServiceName, out string ErrorMessage)
        {
            // Returns true when the service ends up Stopped, and also when no service with that
            // name exists, so a missing service counts as stopped. A running service that reports
            // CanStop false is left alone and gives false with an empty message. A failed Stop or
            // a 60 s timeout gives false with the exception message.
            bool ret = false;
            ServiceController mService = null;

            TimeSpan mTimeout;
            mTimeout = TimeSpan.FromMilliseconds(TIMEOUT_STARTSTOP_SERVICE);
            try
            {
                ErrorMessage = "";
                if (Exist(ServiceName))
                {
                    try
                    {
                        mService = new ServiceController(ServiceName);
                        if (mService.Status != ServiceControllerStatus.Stopped)
                        {
                            if (mService.CanStop == true)
                            {
                                mService.Stop();
                                mService.WaitForStatus(ServiceControllerStatus.Stopped, mTimeout);
                                if (mService.Status == ServiceControllerStatus.Stopped)
                                    ret = true;
                            }
                        }
                        else
                            ret = mService.Status == ServiceControllerStatus.Stopped;
                    }
                    catch (Exception e)
                    {
                        ErrorMessage = e.Message;
                    }
                }
                else
                    ret = true;
            }
            catch (Exception E)
            {
                ret = false;
                ErrorMessage = E.Message;
            }

            return ret;
        }

        /// <summary>
        /// Check if services are stopped and restart them
        /// </summary>
        /// <returns></returns>
        public static bool CheckAndRestartStoppedServices(List<string> ServicesBIGinstalled, out string TraceExecution, out List<string> UnStartedServices)
        {
            // Handles the names in order and leaves running services alone. For any other service
            // it waits out a pending state, forces a stuck one to stop, then starts it and waits
            // for Running. Every step is appended to TraceExecution, and names that do not end up
            // Running go into UnStartedServices. The result becomes false only when an exception
            // occurs, not merely because a service stayed stopped.
            TraceExecution = "";
            bool ret = true;
            int secondsCheck = 0;

            UnStartedServices = new List<string>();
            try
            {
                for (int i = 0; i < ServicesBIGinstalled.Count; i++)
                {
                    try
                    {
                        using (ServiceController sc = new ServiceController(ServicesBIGinstalled[i]))
                        {
                            if (sc.Status != ServiceControllerStatus.Running)
                            {
                                TraceExecution += Environment.NewLine + "*** Service " + ServicesBIGinstalled[i] + " NOT RUNNING but " + sc.Status.ToString();

                                // wait for start, stop pending to non pending
                                secondsCheck = 0;
                                // Polls every 5 s for at most 100 rounds, so a pending state gets
                                // about 500 s to settle before it is forced down.
                                while ((sc.Status == ServiceControllerStatus.StartPending || sc.Status == ServiceControllerStatus.StopPending) && secondsCheck < 100)
                                {
                                    Thread.Sleep(5000);
                                    sc.Refresh();
                                    secondsCheck++;
                                }

                                secondsCheck = 0;
                                if (sc.Status == ServiceControllerStatus.StartPending || sc.Status == ServiceControllerStatus.StopPending)
                                {
                                    // Still pending after that wait, so the service is stopped and
                                    // polled every second for up to 100 s. If Stop throws, the
                                    // handlers below record the service as not started.
                                    sc.Stop();
                                    while (sc.Status != ServiceControllerStatus.Stopped && secondsCheck < 100)
                                    {
                                        Thread.Sleep(1000);
                                        sc.Refresh();
                                        secondsCheck++;
                                    }
                                }

                                // Stopped and Paused services also reach this branch. Start then
                                // gets up to 60 one-second polls to reach Running.
                                if (sc.Status != ServiceControllerStatus.Running)
                                {
                                    // start service
                                    secondsCheck = 0;
                                    sc.Start();
                                    while (sc.Status != ServiceControllerStatus.Running && secondsCheck < 60)
                                    {
                                        Thread.Sleep(1000);
                                        sc.Refresh();
                                        secondsCheck++;
                                    }
                                }

                                // Refreshed once more so the verdict reflects the latest state,
                                // not the value from the last poll.
                                sc.Refresh();
                                if (sc.Status == ServiceControllerStatus.Running)
                                    TraceExecution += Environment.NewLine + "    Service " + ServicesBIGinstalled[i] + " RESTARTED!";
                                else
                                {
                                    TraceExecution += Environment.NewLine + "    Service " + ServicesBIGinstalled[i] + " status = " + sc.Status.ToString();
                                    UnStartedServices.Add(ServicesBIGinstalled[i]);
                                }
                            }
                            else
                                TraceExecution += Environment.NewLine + "    Service " + ServicesBIGinstalled[i] + " correctly running!";
                        }
                    }
                    catch (ArgumentException e)
                    {
                        ret = false;
                        TraceExecution += Environment.NewLine + "CheckAndRestartStoppedServices ArgumentExceptionerror -> " + e.Message;
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                    catch (Win32Exception en)
                    {
                        ret = false;
                        TraceExecution += Environment.NewLine + "CheckAndRestartStoppedServices Win32Exception -> " + en.Message;
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                    catch (Exception e)
                    {
                        ret = false;
                        TraceExecution += Environment.NewLine + "CheckAndRestartStoppedServices error -> " + e.Message;
                        UnStartedServices.Add(ServicesBIGinstalled[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached only when the failure is outside the per-service handlers, such as a
                // null list. Names not yet processed are then missing from UnStartedServices.
                ret = false;
                TraceExecution += Environment.NewLine + "CheckAndRestartStoppedServices error -> " + e.Message;
            }
            return ret;
        }

        /// <summary>
        /// Create a service Gateway
        /// </summary>
        /// <param name="GatewayKind">Desired kind of GatewayService</param>
        /// <param name="Error">Error string</param>
        /// <returns>True if ok</returns>
        public static bool InstallService(GatewayKind GatewayKind, out string Error)
        {
            // Maps the gateway kind to its executable file name and runs the installer classes
            // inside that assembly to register it. CISA maps to no executable but still counts as
            // success. Any other unmapped kind gives false with an error naming the kind.
            bool ret = true;
            Error = "";

            try
            {
                string ExeFiileName = "";
                switch (GatewayKind)
                {
                    case GatewayKind.KNX:
                        ExeFiileName = "KNXFalcon.NETGateway.exe";
                        break;
                    case GatewayKind.GSM:
                        ExeFiileName = "BIGGSMGateway.exe";
                        break;
                    case GatewayKind.Modbus:
                        ExeFiileName = "BIGModBusGateway.exe";
                        break;
                    case GatewayKind.SipClients:
                        ExeFiileName = "BIGPBXGateway.exe";
                        break;
                    case GatewayKind.MBus:
                        ExeFiileName = "BIGMBusGateway.exe";
                        break;
                    case GatewayKind.BlueWave:
                        ExeFiileName = "BIGBlueWaveGateway.exe";
                        break;
                    case GatewayKind.DormaKabaSaflokSystem6000:
                        ExeFiileName = "BIGDormaKabaSaflokSystem6000Gateway.exe";
                        break;
                    case GatewayKind.IntesisWMP:
                        ExeFiileName = "BIGIntesisWMPGateway.exe";
                        break;
                    case GatewayKind.SaltoIS:
                        ExeFiileName = "BIGSaltoISGateway.exe";
                        break;
                    case GatewayKind.InnoEdgePlate:
                        ExeFiileName = "BIGInnoEdgeGateway.exe";
                        break;
                    case GatewayKind.Wiegand:
                        ExeFiileName = "BIGWiegandGateway.exe";
                        break;
                    case GatewayKind.Saxos:
                        ExeFiileName = "BIGGAMGateway.exe";
                        break;
                    case GatewayKind.Telegram:
                        ExeFiileName = "BIGTelegramGateway.exe";
                        break;
                    // Both card-programmer kinds install the same executable.
                    case GatewayKind.MelvetoWCPCardPrg:
                    case GatewayKind.MifareCardPrg:
                        ExeFiileName = "BIGMifareCardProgrammerGateway.exe";
                        break;
                    case GatewayKind.CardPrg5577:
                        ExeFiileName = "BIG5577CardProgrammerGateway.exe";
                        break;
                    case GatewayKind.BACNET:
                        ExeFiileName = "BIGBACNETGateway.exe";
                        break;
                    case GatewayKind.ADS:
                        ExeFiileName = "BIGADSGateway.exe";
                        break;
                    case GatewayKind.Network:
                        ExeFiileName = "BIGNetworkGateway.exe";
                        break;
                    case GatewayKind.DAHUA:
                        ExeFiileName = "BIGDahuaGateway.exe";
                        break;
                    case GatewayKind.Security:
                        ExeFiileName = "BIGSecurityGateway.exe";
                        break;
                    case GatewayKind.LoRa:
                        ExeFiileName = "BIGLoraGateway.exe";
                        break;
                    case GatewayKind.Clinos:
                        ExeFiileName = "BIGClinosGateway.exe";
                        break;
                    case GatewayKind.Crestron:
                        ExeFiileName = "BIGCrestronGateway.exe";
                        break;
                    case GatewayKind.AuroraInverter:
                        ExeFiileName = "BIGAuroraGateway.exe";
                        break;
                    case GatewayKind.OmisRFF:
                        ExeFiileName = "BIGOmisGateway.exe";
                        break;
                    case GatewayKind.PlateRecognizer:
                        ExeFiileName = "BIGPlateRecognizerGateway.exe";
                        break;
                    case GatewayKind.Lutron:
                        ExeFiileName = "BIGLutronGateway.exe";
                        break;
                    case GatewayKind.CISA:
                        ExeFiileName = "";
                        break;
                        default:
                        ExeFiileName = "";
                        break;
                }
                if (ExeFiileName != "")
                {
                    // Install a service that already exists in the executable directory 
                    // as a program resource.
                    IDictionary StateSaver = new Hashtable();
                    string[] cmdline = { };
                    AssemblyInstaller AssemblyInstaller1 = new AssemblyInstaller(ExeFiileName, cmdline); ;
                    AssemblyInstaller1.UseNewContext = true;
                    // Install records its progress in StateSaver and Commit reads that state back,
                    // so both must receive the same dictionary. A failed Install throws before
                    // Commit, and the message is returned in Error.
                    AssemblyInstaller1.Install(StateSaver);
                    AssemblyInstaller1.Commit(StateSaver);
                }
                else if (GatewayKind != GatewayKind.CISA)
                {
                    ret = false;
                    Error = "No service found for gateway " + GatewayKind.ToString();
                }
            }
            catch (Exception e)
            {
                ret = false;
                Error = e.Message;
            }
            return ret;
        }


        /// <summary>
        /// Activate recover option on a service. If it receive a crash or an error it tries to restart it 3 times.
        /// </summary>
        /// <param name="serviceName">Service name</param>
        /// <param name="Error">String of errors</param>
        /// <returns>True if set</returns>
        public static bool SetRecoveryOptions(string serviceName, out string Error)
        {
            bool ret = true;
            Error = "";
            int exitCode;
            using (var process = new Process())
            {
                var startInfo = process.StartInfo;
                startInfo.FileName = "sc";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Runs sc failure on the service with three restart actions, each with a 0 ms
                // delay, and a reset period of 0. Double quotes are removed from the name so it
                // stays a single quoted argument, and a null name becomes empty.
                startInfo.Arguments = string.Format("failure \"{0}\" actions= restart/0/restart/0/restart/0// reset= 0", (serviceName ?? "").Replace("\"", ""));

                process.Start();
                // Waits for sc to finish, with no time limit.
                process.WaitForExit();

                exitCode = process.ExitCode;
            }

            // A nonzero exit code from sc is recorded in Error as "ExitCode" followed by the
            // number. It does not change the return value.
            if (exitCode != 0)
                Error = "ExitCode " + exitCode.ToString();
            
            return ret;
        }
    }
}

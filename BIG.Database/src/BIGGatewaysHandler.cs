/*
 * Keeps, for one gateway kind, in-memory caches of gateway records together with their relation
 * and workstation records, all keyed by gateway ID, and drives the Windows service that runs that
 * kind. AddNewGateway picks a free port, saves a new gateway and relation, and caches them.
 * AddGateway caches an existing gateway, and DeleteGateway deletes one and removes it from the
 * caches. AddNewGateway and DeleteGateway raise a restart flag, and ReloadServiceAfterChange,
 * called afterwards, acts on the service only while that flag is set. Index-based getters walk
 * each cache by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Security.Principal;
using System.ComponentModel;
using System.IO;

namespace BIG.Database
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGGatewaysHandler : IBIGGatewaysHandler
    {
        private Static.Enum.GatewayKind gatewayKind = Static.Enum.GatewayKind.KNXGateway;
        /// <summary>
        /// The three caches share gateway ID as their key. AddGateway puts an entry in all three,
        /// possibly with null values, while AddNewGateway fills only gateways and gatewayRelations.
        /// </summary>
        private Dictionary<int, BIGGatewayDB> gateways = new Dictionary<int, BIGGatewayDB>();
        private Dictionary<int, BIGGatewaysRelationsDB> gatewayRelations = new Dictionary<int, BIGGatewaysRelationsDB>();
        private Dictionary<int, BIGWorkstationDB> gatewayWorkstations = new Dictionary<int, BIGWorkstationDB>();

        private BIG.Shared.Classes.Logger bigLogger;
        private BIGQuery bigquery;
        /// <summary>
        /// Set by AddNewGateway, DeleteGateway or NeedRestartService. ReloadServiceAfterChange
        /// reads it but does not reset it.
        /// </summary>
        private bool needRestartService = false;

        private int allowedByLicence = -1;

        /// <summary>
        /// The logger may be null, and every log call below checks for that. BigQuery is used for
        /// all database work without a null check, so it must be supplied.
        /// </summary>
        public BIGGatewaysHandler(Static.Enum.GatewayKind gatewayKind, ref BIG.Shared.Classes.Logger BigLogger, BIGQuery BigQuery)
        {
            this.gatewayKind = gatewayKind;
            this.bigLogger = BigLogger;
            this.bigquery = BigQuery;
        }
        /// <summary>
        /// Write-only: callers can force or cancel the next service reload but cannot read the
        /// flag.
        /// </summary>
        public bool NeedRestartService
        {
            set { needRestartService = value; }
        }
        public int AllowedByLicence
        {
            get { return allowedByLicence; }
            set { allowedByLicence = value; }
        }
        /// <summary>
        /// Returns false only when an exception escapes the steps below. Errors that the service
        /// helpers report through their out strings are appended to Error but leave the result
        /// true. While the flag is false, it returns true with an empty Error straight away.
        /// </summary>
        public bool ReloadServiceAfterChange(out string Error)
        {
            bool retValue = true;
            Error = "";
            try
            {
                if (needRestartService)
                {
                    // log
                    if (bigLogger != null)
                        bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " need restart...");
                    // end log
                    string errorStop = "";
                    string errorSec = "";
                    // Stop
                    Static.OperatingSystem.StopService(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), out errorStop);
                    Error += errorStop;
                    // log
                    if (bigLogger != null)
                        bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " stop service!" + errorStop);
                    // end log
                    // Check need restart
                    bool needRestart = false;
                    // Only InvalidOperationException is swallowed here. needRestart keeps the
                    // value it had when that exception was thrown, so the decision can rest on the
                    // gateways checked up to then.
                    try
                    {
                        // needRestart turns true at the first gateway whose workstation lookup
                        // fails, or whose workstation equals this machine's WorkstationGUID.
                        // Otherwise the service ends stopped and disabled. With no cached gateways
                        // the loop never runs, so that is always the outcome.
                        foreach (KeyValuePair<int, BIGGatewayDB> g in gateways)
                        {
                            BIGWorkstationDB workstation;
                            // A failed lookup alone is enough to restart, and the settings file is
                            // not read in that case.
                            if (bigquery.GetWorkstationByGateway(g.Value.InstanceGUID, out workstation) == false)
                            {
                                // log
                                if (bigLogger != null)
                                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " need to start on step 1");
                                // end log
                                needRestart = true;
                                break;
                            }
                            else
                            {
                                // log
                                if (bigLogger != null)
                                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " need to start on step 2");
                                // end log
                                WorkstationSettings BIGWorkstationSetting = Newtonsoft.Json.JsonConvert.DeserializeObject<WorkstationSettings>(File.ReadAllText((AppDomain.CurrentDomain.BaseDirectory + "WorkstationSetting.json")));
                                // The settings file in the application base folder is read and
                                // parsed again for each gateway that has a workstation. If the
                                // file is missing or unreadable, the exception reaches the outer
                                // catch, so the method returns false with the service left
                                // stopped.
                                if (workstation.BIGWorkstation == BIGWorkstationSetting.WorkstationGUID)
                                {
                                    needRestart = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException ex) { }
                    // log
                    if (bigLogger != null)
                        bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " need restart: " + needRestart.ToString() +"!");
                    // end log


                    if (needRestart)
                    {
                        // Install and recovery setup happen only when the service does not exist
                        // yet. An install failure skips the recovery options, but the service is
                        // still stopped, set to automatic and started.
                        string errorInstall = "";
                        // Install
                        if (!Static.OperatingSystem.Exist(StringToEnum.ServiceNameFromGatewayKind(gatewayKind)))
                        {
                            if(!Static.OperatingSystem.InstallService(gatewayKind, out errorInstall))
                            {
                                // log
                                if (bigLogger != null)
                                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " installed service error" + errorInstall);
                                // end log
                                Error += errorInstall;
                            }
                            else
                            {
                                // log
                                if (bigLogger != null)
                                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " installed service!");
                                // end log

                                // re set recovery service
                                if (!Static.OperatingSystem.SetRecoveryOptions(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), out errorInstall))
                                {
                                    // log
                                    if (bigLogger != null)
                                        bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " recovery option service error" + errorInstall);
                                    // end log
                                    Error += errorInstall;
                                }
                            }
                        }
                        // Stop
                        Static.OperatingSystem.StopService(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), out errorStop);
                        // Automatic
                        Static.OperatingSystem.SetServiceStartMode(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), ServiceStartMode.Automatic, out errorInstall);
                        // Start
                        Static.OperatingSystem.StartService(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), out errorSec);
                        // log
                        if (bigLogger != null)
                            bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " setted automatic and started!" + errorInstall + "|" + errorSec);
                        // end log
                        Error += errorInstall + errorSec;
                    }
                    else
                    {
                        // Stop
                        Static.OperatingSystem.StopService(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), out errorStop);
                        // Disabled
                        Static.OperatingSystem.SetServiceStartMode(StringToEnum.ServiceNameFromGatewayKind(gatewayKind), ServiceStartMode.Disabled, out errorSec);
                        // log
                        if (bigLogger != null)
                            bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "+++gateway handler " + this.gatewayKind.ToString() + " setted disabled and stopped!" + errorStop + "|" + errorSec);
                        // end log
                        Error += errorStop + errorSec;
                    }
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ReloadServiceAfterChange", ex.Message);
                // Any other exception ends up here, including one from the first StopService call.
                retValue = false;
                Error += ex.Message;
            }
            return retValue;
        }
        public Static.Enum.GatewayKind GatewayKind
        {
            get { return gatewayKind; }
            set { gatewayKind = value; }
        }
        public int GatewayCount
        {
            get { return gateways.Keys.Count; }
        }
        public BIGGatewayDB GetGatewayByID(int IDGateway)
        {
            // Returns null for an ID that is not cached instead of throwing.
            return gateways.ContainsKey(IDGateway) ? gateways[IDGateway] : null;
        }
        /// <summary>
        /// Position follows the dictionary's enumeration order, which Dictionary does not
        /// guarantee, so an index holds only between changes to the cache. An index at or past
        /// Count gives null. A negative index throws inside the try, is logged, and also gives
        /// null.
        /// </summary>
        public BIGGatewayDB GetGateway(int Index)
        {
            try
            {
                return Index < gateways.Keys.Count ? gateways[gateways.Keys.ToArray()[Index]] : null;
            } catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "GetGateway", "GetGateway index " + Index.ToString() + " failed!", ex.Message);
                return null;
            }
        }

        public BIGGatewaysRelationsDB GetGatewayRelationByID(int IDGateway)
        {
            return gatewayRelations.ContainsKey(IDGateway) ? gatewayRelations[IDGateway] : null;
        }
        /// <summary>
        /// Same positional lookup as GetGateway but without the try, so a negative Index throws to
        /// the caller. The value may be null when AddGateway found no relation; GetWorkstation
        /// below behaves the same way.
        /// </summary>
        public BIGGatewaysRelationsDB GetGatewayRelation(int Index)
        {
            return Index < gatewayRelations.Keys.Count ? gatewayRelations[gatewayRelations.Keys.ToArray()[Index]] : null;
        }

        public BIGWorkstationDB GetWorkstationByID(int IDGateway)
        {
            return gatewayWorkstations.ContainsKey(IDGateway) ? gatewayWorkstations[IDGateway] : null;
        }
        public BIGWorkstationDB GetWorkstation(int Index)
        {
            return Index < gatewayWorkstations.Keys.Count ? gatewayWorkstations[gatewayWorkstations.Keys.ToArray()[Index]] : null;
        }
        /// <summary>
        /// The gateway's link rows are deleted before the workstation is checked. An unknown
        /// IDWorkstation therefore leaves the gateway with no link in the database, returns false,
        /// and leaves the cached entry as it was. On success the cached entry is added or replaced.
        /// </summary>
        public bool SetWorkstationForGateway(int IDGateway, int IDWorkstation)
        {
            bool retValue = false;
            bigquery.ExecuteNonQueryRequest("DELETE FROM WORKSTATIONS_GATEWAYS WHERE ID_GATEWAY = " + IDGateway.ToString(), 30);
            
            BIGWorkstationDB workstation;
            if (bigquery.GetWorkstationByID(IDWorkstation, out workstation))
            {
                bigquery.ExecuteNonQueryRequest("INSERT INTO WORKSTATIONS_GATEWAYS ([ID_BIG_WORKSTATION],[ID_GATEWAY])  VALUES (" + IDWorkstation.ToString() + ", " + IDGateway.ToString() + ")", 30);
                this.gatewayWorkstations[IDGateway] = workstation;
                retValue = true;
            }
            return retValue;
        }
        // added for master gateway settings
        private List<string> GetMyIPs()
        {
            // Collects only the IPv4 addresses of the host's DNS entry, in the order DNS returns
            // them. Any exception yields the addresses collected so far, which may be none.
            List<string> retValue = new List<string>();
            try
            {
                foreach (var ip in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) // IPV4 Address   InterNetwork - IPV6 Address   InterNetworkV6
                        retValue.Add(ip.ToString());
                }
                return retValue;
            } catch(Exception ex)
            {
                return retValue;
            }
        }
        /// <summary>
        /// Returns this, for chaining, and sets the restart flag even when an exception cut the
        /// work short and was only logged.
        /// </summary>
        public BIGGatewaysHandler AddNewGateway(string UserName)
        {
            try
            {
                // search first port free
                int newPort = 0;
                // Each kind starts the search at its own base port. Visio, BACnet and Heos share
                // 8001, and both IOT kinds share 10000, so the search moves the later ones past
                // the taken ports. A kind not listed starts at 0.
                switch(this.GatewayKind)
                {
                    case Static.Enum.GatewayKind.KNXGateway:
                        newPort = 6501;
                        break;
                    case Static.Enum.GatewayKind.Visio:
                        newPort = 8001;
                        break;
                    case Static.Enum.GatewayKind.Yeelight:
                        newPort = 9090;
                        break;
                    case Static.Enum.GatewayKind.Konnex:
                        newPort = 7731;
                        break;
                    case Static.Enum.GatewayKind.SMBGateway:
                        newPort = 2308;
                        break;
                    case Static.Enum.GatewayKind.DMXGateway:
                        newPort = 8100;
                        break;
                    case Static.Enum.GatewayKind.SMBStandAloneGateway:
                        newPort = 7100;
                        break;
                    case Static.Enum.GatewayKind.ModbusSlaveGateway:
                        newPort = 6601;
                        break;
                    case Static.Enum.GatewayKind.AirPlayGateway:
                        newPort = 7200;
                        break;
                    case Static.Enum.GatewayKind.BACnetGateway:
                        newPort = 8001;
                        break;
                    case Static.Enum.GatewayKind.Heos:
                        newPort = 8001;
                        break;
                    case Static.Enum.GatewayKind.TelegramGateway:
                        newPort = 8002;
                        break;
                    case Static.Enum.GatewayKind.IOTStandalone:
                        newPort = 10000;
                        break;
                    case Static.Enum.GatewayKind.IOTGateway:
                        newPort = 10000;
                        break;
                    case Static.Enum.GatewayKind.MQTTGateway:
                        newPort = 10001;
                        break;
                    case Static.Enum.GatewayKind.DaikinAppGateway:
                        newPort = 8003;
                        break;

                    case Static.Enum.GatewayKind.JBLGateway:
                        newPort = 8004;
                        break;

                    case Static.Enum.GatewayKind.DahuaGateway:
                        newPort = 37777;
                        break;

                    case Static.Enum.GatewayKind.XIAOMIGateway:
                        newPort = 8012;
                        break;
                    case Static.Enum.GatewayKind.TESmartManager:
                        newPort = 8013;
                        break;
                }
                // Starts true so the loop runs. Only the catch clears it, and its break leaves at
                // once anyway.
                Boolean findedPort = true;
                // The search covers the gateways of every kind saved in the database as well as this handler's.
                List<BIGGatewayDB> allGateways;
                bigquery.GetGateways(bigquery.ConnectionString, out allGateways);
                // First throws when no gateway uses the port, which ends the search. The finally
                // block runs on that exit too, so the catch steps back first and the port is the
                // free one. Example: base 6501 with 6501 taken gives 6502.
                while (findedPort)
                {
                    try
                    {
                        // The handler's own cached gateways are searched along with the database
                        // list, so a gateway cached here counts as taken.
                        this.gateways.Values.Concat(allGateways).First(g => g.Port == newPort);
                    }
                    catch (Exception ex)
                    {
                        findedPort = false;
                        --newPort;
                        break;
                    }
                    finally
                    {
                        ++newPort;
                    }
                }

                // is topology
                string myIp = "127.0.0.1";
                // When the registry value differs from the loopback address, the new gateway
                // records this host's first IPv4 address. With no IPv4 address found, it keeps
                // loopback.
                if (Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayHost", "", false, null) != "127.0.0.1")
                {
                    List<string> myIPs = GetMyIPs();
                    if (myIPs.Count() > 0)
                        myIp = myIPs[0];
                }

                // The record is saved before it is cached, and the cache key is g.ID as it stands
                // after SaveChanges.
                BIGGatewayDB g = new BIGGatewayDB(ref bigLogger, bigquery.ConnectionString, bigquery.TraceActive);
                g.InstanceGUID = Guid.NewGuid().ToString().ToUpper();
                g.Kind = this.GatewayKind;
                g.Description = this.GatewayKind.ToString();
                g.Active = true;
                g.IP = myIp;
                g.Port = newPort;
                g.PcName = "LOCALHOST";
                g.SaveChanges(UserName);
                // Add throws on a duplicate ID. The catch below logs it and the relation step is
                // skipped.
                gateways.Add(g.ID, g);

                // An existing relation for the new ID is reused. Otherwise one is created with
                // master gateway ID 1, the same port and a loopback host, whatever IP was chosen
                // above.
                BIGGatewaysRelationsDB gr = bigquery.GetGatewaysRelationsByIDGateway(g.ID);
                if (gr == null) 
                {
                    gr = new BIGGatewaysRelationsDB(ref bigLogger, bigquery.ConnectionString, true);
                    gr.IdMastergateway = 1;
                    gr.IdFinalgateway = g.ID;
                    gr.FgPort = newPort;
                    gr.FgHost = "127.0.0.1";
                    gr.SaveChanges(UserName);
                }
                gatewayRelations.Add(g.ID, gr);
            } catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddNewGateway", ex.Message);
            }
            this.needRestartService = true;
            return this;
        }
        /// <summary>
        /// A failure is logged and stops the method at that step, so a gateway can stay cached
        /// without its relation or workstation entry. A relation lookup that finds nothing caches
        /// null. This path does not raise the restart flag.
        /// </summary>
        public void AddGateway(BIGGatewayDB Gateway)
        {
            try
            {
                this.gateways.Add(Gateway.ID, Gateway);
                this.gatewayRelations.Add(Gateway.ID, bigquery.GetGatewaysRelationsByIDGateway(Gateway.ID));
                BIGWorkstationDB w = null;
                // The lookup's bool result is not checked; whatever it leaves in w is cached.
                bigquery.GetWorkstationByGateway(Gateway.InstanceGUID, out w);
                this.gatewayWorkstations.Add(Gateway.ID, w);
            } catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddGateway", ex.Message);
            }
        }
        /// <summary>
        /// The database record is deleted before the caches are cleared, so if Delete throws, the
        /// gateway stays cached and false is returned. An ID that is not cached returns false with
        /// nothing deleted. The restart flag is set in every case.
        /// </summary>
        public bool DeleteGateway(int IDFinalGateway, string UserName)
        {
            bool retValue = true;
            try
            {
                if (gateways.ContainsKey(IDFinalGateway))
                {
                    gateways[IDFinalGateway].Delete(UserName);
                    gateways.Remove(IDFinalGateway);
                    gatewayRelations.Remove(IDFinalGateway);
                    gatewayWorkstations.Remove(IDFinalGateway);
                }
                else
                    retValue = false;
            } catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "DeleteGateway", ex.Message);
                retValue = false;
            }
            this.needRestartService = true;
            return retValue;
        }
    }
}

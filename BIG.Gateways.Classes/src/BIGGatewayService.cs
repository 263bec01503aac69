using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Xml;

using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Base of every gateway Windows service. A service only names its registry key, settings
    /// file, defaults and final gateway; this class runs the service's life:
    /// on start it opens the log, waits the starting delay, reads where the settings are (registry
    /// key GetServiceKeyRegName: SettingsFromDB, SettingsFolder, StartingDelay, TCPPort, LogPath,
    /// LogLevel), finds the gateway instances of its kind on this PC (GATEWAYS rows with
    /// PC_NAME 'LOCALHOST', or the Gateway nodes of the settings file) and runs the
    /// BIGGatewayServer that GetFinalGatewayServer returns for each, on the instance's TCP port.
    /// The database is the one of HKLM SOFTWARE\BIG\WelbeRia2 DBConnectionString.
    /// </summary>
    public abstract class BIGGatewayService : ServiceBase
    {
        protected const string WELBERIA_KEY = "SOFTWARE\\BIG\\WelbeRia2";
        protected const string LOCAL_PC_NAME = "LOCALHOST";

        protected Logger bigLogger;

        private readonly string gatewayDisplayName;
        private readonly GatewayKind gatewayKind;
        private readonly List<BIGGatewayServer> finalGatewayServers = new List<BIGGatewayServer>();
        private Thread startThread;
        private volatile bool stopping;
        private bool readSettingsFromDB = true;
        private string dbConnectionString = "";

        public string GatewayDisplayName { get { return gatewayDisplayName; } }
        public GatewayKind GatewayKind { get { return gatewayKind; } }

        /// <summary>
        /// The final gateways this service runs (one per instance of its kind on this PC).
        /// </summary>
        public IList<BIGGatewayServer> FinalGatewayServers
        {
            get
            {
                lock (finalGatewayServers)
                {
                    return finalGatewayServers.ToArray();
                }
            }
        }

        protected BIGGatewayService(string DisplayName, GatewayKind Kind)
        {
            gatewayDisplayName = DisplayName;
            gatewayKind = Kind;
        }

        #region What each gateway service supplies

        /// <summary>Registry key (HKLM) of the service's own settings.</summary>
        protected abstract string GetServiceKeyRegName();

        /// <summary>Name of the gateway's settings file, used when settings are not in the database.</summary>
        protected abstract string GetGatewaySettingsFileName();

        /// <summary>Seconds to wait after the start before the gateways are started.</summary>
        protected abstract int GetServiceDefaultStartingDelay();

        /// <summary>TCP port of a gateway instance that has none configured.</summary>
        protected abstract int GetGatewayDefaultPort();

        /// <summary>The final gateway of one instance (DBID is its GATEWAYS.ID, 0 without database).</summary>
        protected abstract BIGGatewayServer GetFinalGatewayServer(string DBConnectionString, int TCPPort, int DBID, string InstanceGUID);

        /// <summary>Work of the service after its gateways are started.</summary>
        protected abstract void ExecActionOnStartService(string DBConnectionString);

        /// <summary>Work of the service before its gateways are stopped.</summary>
        protected abstract void ExecActionOnStopService();

        #endregion

        #region Service life

        protected override void OnStart(string[] args)
        {
            stopping = false;
            string serviceKey = GetServiceKeyRegName();

            string logPath = Registry.GetKeyFromReg(serviceKey, "LogPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"), true, "HKEY_LOCAL_MACHINE");
            int logLevel = Registry.GetKeyFromRegAsInt(serviceKey, "LogLevel", Logger.LOG_ALWAYS, true, "HKEY_LOCAL_MACHINE");
            try
            {
                Directory.CreateDirectory(logPath);
            }
            catch (Exception)
            {
            }
            bigLogger = new Logger(logPath, string.IsNullOrEmpty(ServiceName) ? gatewayKind.ToString() : ServiceName, logLevel);
            bigLogger.WriteLogHeader(gatewayDisplayName);
            bigLogger.LogAlways(gatewayDisplayName + " service starting...", GetType().Name, "OnStart");

            // The gateways start on their own thread, so the service control manager gets its
            // answer at once whatever the starting delay.
            startThread = new Thread(StartGateways);
            startThread.IsBackground = true;
            startThread.Start();
        }

        protected override void OnStop()
        {
            stopping = true;
            bigLogger?.LogAlways(gatewayDisplayName + " service stopping...", GetType().Name, "OnStop");

            try
            {
                ExecActionOnStopService();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, "OnStop");
            }

            StopGateways();

            bigLogger?.LogAlways(gatewayDisplayName + " service stopped", GetType().Name, "OnStop");
        }

        protected override void OnShutdown()
        {
            OnStop();
        }

        private void StartGateways()
        {
            string serviceKey = GetServiceKeyRegName();
            try
            {
                int startingDelay = Registry.GetKeyFromRegAsInt(serviceKey, "StartingDelay", GetServiceDefaultStartingDelay(), true, "HKEY_LOCAL_MACHINE");
                for (int s = 0; s < startingDelay * 10 && !stopping; s++)
                {
                    Thread.Sleep(100);
                }
                if (stopping)
                {
                    return;
                }

                readSettingsFromDB = Registry.GetKeyFromRegAsBool(serviceKey, "SettingsFromDB", true, true, "HKEY_LOCAL_MACHINE");
                int defaultPort = Registry.GetKeyFromRegAsInt(serviceKey, "TCPPort", GetGatewayDefaultPort(), true, "HKEY_LOCAL_MACHINE");

                List<GatewayInstance> instances;
                if (readSettingsFromDB)
                {
                    dbConnectionString = ConnectionString.GetConnectionStringForDotNet2(Registry.GetKeyFromReg(WELBERIA_KEY, "DBConnectionString", "", false, "HKEY_LOCAL_MACHINE"));
                    instances = ReadInstancesFromDB(defaultPort);
                }
                else
                {
                    dbConnectionString = "";
                    string settingsFolder = Registry.GetKeyFromReg(serviceKey, "SettingsFolder", AppDomain.CurrentDomain.BaseDirectory, true, "HKEY_LOCAL_MACHINE");
                    instances = ReadInstancesFromFile(Path.Combine(settingsFolder, GetGatewaySettingsFileName()), defaultPort);
                }

                if (instances.Count == 0)
                {
                    bigLogger.LogWarning("No " + gatewayKind.ToString() + " gateway configured on this PC", GetType().Name, "StartGateways");
                }

                foreach (GatewayInstance instance in instances)
                {
                    if (stopping)
                    {
                        return;
                    }
                    StartGateway(instance);
                }

                ExecActionOnStartService(dbConnectionString);
                bigLogger.LogAlways(gatewayDisplayName + " service started (" + instances.Count.ToString() + " gateway(s))", GetType().Name, "StartGateways");
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, "StartGateways");
            }
        }

        private void StartGateway(GatewayInstance Instance)
        {
            try
            {
                bigLogger.LogAlways("Starting " + gatewayKind.ToString() + " gateway " + Instance.InstanceGUID + " (" + Instance.Description + ") on TCP port " + Instance.TCPPort.ToString(), GetType().Name, "StartGateway");

                BIGGatewayServer server = GetFinalGatewayServer(dbConnectionString, Instance.TCPPort, Instance.DBID, Instance.InstanceGUID);
                server.Name = Instance.Description;
                server.OnExitServiceRequest += FinalGateway_OnExitServiceRequest;
                server.OnRestartServiceRequest += FinalGateway_OnRestartServiceRequest;
                lock (finalGatewayServers)
                {
                    finalGatewayServers.Add(server);
                }

                if (!server.Start(readSettingsFromDB))
                {
                    bigLogger.LogError("Gateway " + Instance.InstanceGUID + " did not start", GetType().Name, "StartGateway");
                }
            }
            catch (Exception ex)
            {
                bigLogger.LogException(ex, GetType().Name, "StartGateway", Instance.InstanceGUID);
            }
        }

        private void StopGateways()
        {
            BIGGatewayServer[] servers;
            lock (finalGatewayServers)
            {
                servers = finalGatewayServers.ToArray();
                finalGatewayServers.Clear();
            }

            foreach (BIGGatewayServer server in servers)
            {
                try
                {
                    server.OnExitServiceRequest -= FinalGateway_OnExitServiceRequest;
                    server.OnRestartServiceRequest -= FinalGateway_OnRestartServiceRequest;
                    server.Stop();
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, "StopGateways", server.InstanceGUID);
                }
            }

            try
            {
                if (startThread != null && startThread.IsAlive)
                {
                    startThread.Abort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A gateway asks to end the service (e.g. its device cannot be reached): the service stops,
        /// and the service control manager's recovery actions restart it.
        /// </summary>
        private void FinalGateway_OnExitServiceRequest(string InstanceGUID)
        {
            bigLogger?.LogWarning("Gateway " + InstanceGUID + " asked to end the service", GetType().Name, "OnExitServiceRequest");
            new Thread(() =>
            {
                try
                {
                    Stop();
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, "OnExitServiceRequest");
                }
            }).Start();
        }

        /// <summary>
        /// A gateway asks for a restart (System/Restart variable): every gateway is stopped and
        /// started again with the settings read anew.
        /// </summary>
        private void FinalGateway_OnRestartServiceRequest()
        {
            bigLogger?.LogWarning("Restart requested", GetType().Name, "OnRestartServiceRequest");
            new Thread(() =>
            {
                try
                {
                    ExecActionOnStopService();
                    StopGateways();
                    stopping = false;
                    startThread = new Thread(StartGateways);
                    startThread.IsBackground = true;
                    startThread.Start();
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, "OnRestartServiceRequest");
                }
            }).Start();
        }

        #endregion

        #region Gateway instances

        private class GatewayInstance
        {
            public int DBID;
            public string InstanceGUID;
            public string Description;
            public int TCPPort;
        }

        private List<GatewayInstance> ReadInstancesFromDB(int DefaultPort)
        {
            List<GatewayInstance> instances = QueryInstances(DefaultPort);

            if (instances.Count == 0)
            {
                // First start on this PC: the gateway is registered as the product does for a new
                // gateway (a final gateway is also related to the local master gateway).
                string error;
                bool created;
                if (gatewayKind == GatewayKind.Master)
                {
                    MasterGatewaySettings settings = new MasterGatewaySettings(Guid.NewGuid().ToString().ToUpper(), true, dbConnectionString);
                    settings.Kind = Convert.ToInt32(gatewayKind);
                    settings.Active = true;
                    settings.Description = gatewayDisplayName;
                    settings.PCName = LOCAL_PC_NAME;
                    settings.Port = DefaultPort;
                    created = settings.SaveSettings(false);
                    error = created ? "" : "unable to save the gateway settings";
                }
                else
                {
                    created = BIGGatewayServer.CreateNewFinalGateway(true, dbConnectionString, "", DefaultPort, gatewayDisplayName, gatewayKind, out error);
                }

                if (created)
                {
                    bigLogger.LogAlways("New " + gatewayKind.ToString() + " gateway registered on port " + DefaultPort.ToString(), GetType().Name, "ReadInstancesFromDB");
                    instances = QueryInstances(DefaultPort);
                }
                else
                {
                    bigLogger.LogError("Unable to register a new " + gatewayKind.ToString() + " gateway: " + error, GetType().Name, "ReadInstancesFromDB");
                }
            }

            return instances;
        }

        private List<GatewayInstance> QueryInstances(int DefaultPort)
        {
            List<GatewayInstance> instances = new List<GatewayInstance>();
            try
            {
                using (SqlConnection connection = new SqlConnection(dbConnectionString))
                using (SqlCommand cmd = new SqlCommand("SELECT ID, INSTANCEGUID, DESCRIPTION, PORT FROM GATEWAYS WHERE KIND=@Kind AND UPPER(PC_NAME)=@PCName AND ISNULL(ACTIVE,1)=1 ORDER BY ID", connection))
                {
                    cmd.Parameters.AddWithValue("@Kind", (int)gatewayKind);
                    cmd.Parameters.AddWithValue("@PCName", LOCAL_PC_NAME);
                    connection.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (Convert.IsDBNull(reader["INSTANCEGUID"]))
                            {
                                continue;
                            }
                            int port = Convert.IsDBNull(reader["PORT"]) ? 0 : Convert.ToInt32(reader["PORT"]);
                            instances.Add(new GatewayInstance
                            {
                                DBID = Convert.ToInt32(reader["ID"]),
                                InstanceGUID = reader["INSTANCEGUID"].ToString(),
                                Description = Convert.IsDBNull(reader["DESCRIPTION"]) ? gatewayDisplayName : reader["DESCRIPTION"].ToString(),
                                TCPPort = port > 0 ? port : DefaultPort
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.LogException(ex, GetType().Name, "QueryInstances");
            }
            return instances;
        }

        /// <summary>
        /// The Gateway nodes (InstanceGUID, Description, Port, Pc_Name attributes) of the settings
        /// file that belong to this PC.
        /// </summary>
        private List<GatewayInstance> ReadInstancesFromFile(string SettingsFile, int DefaultPort)
        {
            List<GatewayInstance> instances = new List<GatewayInstance>();
            try
            {
                if (!File.Exists(SettingsFile))
                {
                    bigLogger.LogWarning("Settings file " + SettingsFile + " not found", GetType().Name, "ReadInstancesFromFile");
                    return instances;
                }

                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(SettingsFile);
                foreach (XmlElement gateway in document.SelectNodes("Settings//Gateway[@InstanceGUID]"))
                {
                    string pcName = gateway.GetAttribute("Pc_Name");
                    if (pcName != "" && pcName.ToUpper() != LOCAL_PC_NAME)
                    {
                        continue;
                    }
                    int port;
                    if (!int.TryParse(gateway.GetAttribute("Port"), out port) || port <= 0)
                    {
                        port = DefaultPort;
                    }
                    instances.Add(new GatewayInstance
                    {
                        DBID = 0,
                        InstanceGUID = gateway.GetAttribute("InstanceGUID"),
                        Description = gateway.HasAttribute("Description") ? gateway.GetAttribute("Description") : gatewayDisplayName,
                        TCPPort = port
                    });
                }
            }
            catch (Exception ex)
            {
                bigLogger.LogException(ex, GetType().Name, "ReadInstancesFromFile");
            }
            return instances;
        }

        #endregion
    }
}

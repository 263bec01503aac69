using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BIG.Gateways;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using Knx.Bus.Common;
using Knx.Bus.Common.Configuration;
using Knx.Bus.Common.GroupValues;
using Knx.Falcon.Sdk;
using Melveto.TalteTiaPlus;
using Xunit;

namespace BIG.Tests
{
    public class GatewayTests
    {
        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static object Scalar(string sql)
        {
            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cn.Open();
                return cmd.ExecuteScalar();
            }
        }

        // The master kind with settings from file reads the master's own settings file.
        [Fact]
        public void TheMasterKindFromFileReadsTheMasterSettingsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "MasterGateway_settings.xml"), "<Settings><Gateway InstanceGUID=\"M1\" Pc_Name=\"\" Description=\"Master\"/></Settings>");

            BIGGatewayKind kind = new BIGGatewayKind("Master", 5, false, "", folder, "Advanced", BIG.Static.Enum.GatewayKind.Master);

            BasicGatewaySettings gateway = Assert.Single(kind.ArrayAttachedGateways);
            Assert.Equal((int)BIG.Static.Enum.GatewayKind.Master, gateway.Kind);
            Assert.Equal("Master", gateway.Description);
        }

        // A Crestron kind's XML details, loaded back, give the Crestron kind and its service.
        [Fact]
        public void ACrestronKindLoadedFromItsXMLDetailsKeepsTheCrestronService()
        {
            BIGGatewayKind kind = new BIGGatewayKind("Crestron", 5, false, "", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), "Advanced", BIG.Static.Enum.GatewayKind.Crestron);

            BIGGatewayKind loaded = new BIGGatewayKind(System.Xml.Linq.XElement.Parse(kind.GetXMLDetails()));

            Assert.Equal(BIG.Static.Enum.GatewayKind.Crestron, loaded.Kind);
            Assert.Equal("srvBIGCrestronGateway", loaded.WindowsServiceName);
        }

        // Removing the other gateways of a kind from a database that cannot be reached fails
        // to its caller instead of returning as if they were gone.
        [Fact]
        public void RemovingTheOtherGatewaysFromADatabaseThatCannotBeReachedFails()
        {
            string unreachable = "Data Source=127.0.0.1," + FreePort() + ";Initial Catalog=BIG;User ID=sa;Password=x;Connect Timeout=2;";
            BIGGatewayKind kind = new BIGGatewayKind("Salto", 5, true, unreachable, "", "Advanced", BIG.Static.Enum.GatewayKind.SaltoIS);

            Assert.ThrowsAny<Exception>(() => kind.RemoveOtherGateways("G1"));
        }

        // When the retries on an address run out and the next address is blank, the next
        // disconnect again waits before it reconnects.
        [Fact]
        public void ADisconnectAfterTheRetriesRanOutOnABlankNextAddressWaitsAgain()
        {
            Logger logger = null;
            BIGDeviceSwappable device = new BIGDeviceSwappable(ref logger, 1);
            device._devicePhysicalAddresses = new[] { "10.0.0.1", "" };
            device.MaxConnectionRetry = 2;
            device.WaitTimeBetweenConnectionRetry = 300;
            device.CurrentDeviceDisconnected();
            device.CurrentDeviceDisconnected();

            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            device.CurrentDeviceDisconnected();
            Assert.True(watch.ElapsedMilliseconds >= 250, "reconnected without waiting");
        }

        // A final gateway's client built while the master is unreachable still starts from the
        // database.
        [Fact]
        public void AFinalGatewayClientStartsWhenTheMasterWasUnreachable()
        {
            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            BIGGatewayClient4FinalGateway gateway = new BIGGatewayClient4FinalGateway(BIG.Static.Enum.GatewayKind.Crestron, ref logger, TestDatabase.ConnectionString, 0, Guid.NewGuid().ToString().ToUpper());
            try
            {
                Assert.True(gateway.Start(true));
            }
            finally
            {
                gateway.Stop();
            }
        }

        // A final gateway's client built with its instance GUID alone takes the cryptography its
        // gateway row turns on.
        [Fact]
        public void AFinalGatewayClientBuiltWithItsInstanceGUIDUsesTheCryptographyOfItsGatewayRow()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            string key = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.RijndaelCSP, "FinalGatewayKey", "PLACEHOLDERKEY16");
            Scalar("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION, USECRYPTOGRAPHY, CRYPTOKEY) VALUES (1, '" + guid + "', 70, 'LOCALHOST', 0, 'Crestron', 1, '" + key + "')");
            TcpListener master = new TcpListener(IPAddress.Loopback, 0);
            master.Start();
            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            BIGGatewayClient4FinalGateway gateway = null;
            // The client finds the master through the registry; this machine's values come back after.
            using (Microsoft.Win32.RegistryKey registry = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\BIG\\WelbeRia2"))
            {
                object host = registry.GetValue("MasterGatewayHost"), port = registry.GetValue("MasterGatewayPort");
                registry.SetValue("MasterGatewayHost", "127.0.0.1");
                registry.SetValue("MasterGatewayPort", ((IPEndPoint)master.LocalEndpoint).Port);
                try
                {
                    gateway = new BIGGatewayClient4FinalGateway(BIG.Static.Enum.GatewayKind.Crestron, ref logger, TestDatabase.ConnectionString, 0, guid);
                    Assert.Equal("FinalGatewayKey", gateway.GatewayCryptoKey);
                }
                finally
                {
                    if (gateway != null) gateway.Stop();
                    master.Stop();
                    if (host == null) registry.DeleteValue("MasterGatewayHost", false); else registry.SetValue("MasterGatewayHost", host);
                    if (port == null) registry.DeleteValue("MasterGatewayPort", false); else registry.SetValue("MasterGatewayPort", port);
                }
            }
        }

        // A value set through a query on each node of an iterator lands in the iterated document,
        // and the iteration goes on.
        [Fact]
        public void AValueSetByXMLQueryLandsInTheIteratedDocument()
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml("<Root><Gateway Host=\"a\"><Port>1</Port></Gateway><Gateway Host=\"c\"><Port>2</Port></Gateway></Root>");
            System.Xml.XPath.XPathNodeIterator gateways = document.CreateNavigator().Select("/Root/Gateway");
            while (gateways.MoveNext())
            {
                Assert.True(BIG.Static.XML.SetXMLValueByXMLQuery(ref gateways, "/Gateway/@Host", "b"));
                Assert.True(BIG.Static.XML.SetXMLValueByXMLQuery(ref gateways, "/Gateway/Port", "9"));
            }
            Assert.Equal("<Root><Gateway Host=\"b\"><Port>9</Port></Gateway><Gateway Host=\"b\"><Port>9</Port></Gateway></Root>", document.OuterXml);
        }

        [Fact]
        public void TCPServerAndClientExchangeLines()
        {
            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            int port = FreePort();
            BIGTCPServer server = new BIGTCPServer(port, ref logger);
            string atServer = null, atClient = null;
            ManualResetEvent serverGot = new ManualResetEvent(false), clientGot = new ManualResetEvent(false);
            server.LineReceived += (sender, data) => { atServer = data; serverGot.Set(); };

            TcpClient tcp = null;
            for (int i = 0; i < 50 && tcp == null; i++)
            {
                try { tcp = new TcpClient("127.0.0.1", port); }
                catch (SocketException) { Thread.Sleep(100); }
            }
            Assert.NotNull(tcp);
            BIGTCPClient client = new BIGTCPClient(ref logger, tcp);
            client.LineReceived += (sender, data) => { atClient = data; clientGot.Set(); };
            client.BeginRead();

            client.SendData("hello");
            Assert.True(serverGot.WaitOne(10000));
            Assert.Contains("hello", atServer);
            Assert.True(server.SendData("world"));
            Assert.True(clientGot.WaitOne(10000));
            Assert.Contains("world", atClient);
        }

        // A gateway's message whose end comes in a later read than its start reaches the client
        // whole, after the message before it.
        [Fact]
        public void AMessageSplitBetweenTwoReadsReachesTheGatewayClientWhole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            BIGGatewayClient client = new BIGGatewayClient(logger, "tests");
            System.Collections.Concurrent.ConcurrentBag<int> codes = new System.Collections.Concurrent.ConcurrentBag<int>();
            ManualResetEvent both = new ManualResetEvent(false);
            client.OnGatewayClientInfoMessage += (s, id, guid, code, level, description, parameters, spontaneous) => { codes.Add(code); if (codes.Count == 2) both.Set(); };
            try
            {
                client.Host = "127.0.0.1";
                client.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Assert.True(client.Connect());
                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(10000));
                using (TcpClient gateway = accept.Result)
                {
                    string second = BIG.Static.MakeMessage.MakeInfoMessage(2, true, "G", BIG.Static.Enum.InfoLevel.Info, 3002, "second") + "\r\n";
                    byte[] start = System.Text.Encoding.UTF8.GetBytes(BIG.Static.MakeMessage.MakeInfoMessage(1, true, "G", BIG.Static.Enum.InfoLevel.Info, 3001, "first") + "\r\n" + second.Substring(0, second.Length / 2));
                    byte[] rest = System.Text.Encoding.UTF8.GetBytes(second.Substring(second.Length / 2));
                    gateway.GetStream().Write(start, 0, start.Length);
                    Thread.Sleep(1000);
                    gateway.GetStream().Write(rest, 0, rest.Length);
                    Assert.True(both.WaitOne(10000), "the split message did not come whole");
                    Assert.Equal(new[] { 3001, 3002 }, codes.OrderBy(c => c));
                }
            }
            finally
            {
                client.Disconnect();
                listener.Stop();
            }
        }

        // A client of the master gateway writes a group address: the master routes it to the
        // Falcon KNX gateway, which puts it on the bus (the Falcon stand-in's in-memory bus, where
        // the test plays a device); the device's answer comes back to the client as an update.
        [Fact]
        public void AWriteRoutedByTheMasterReachesTheBusAndABusChangeComesBack()
        {
            string cs = TestDatabase.ConnectionString;
            string falconGuid = Guid.NewGuid().ToString().ToUpper(), masterGuid = Guid.NewGuid().ToString().ToUpper();
            int falconPort = FreePort(), masterPort = FreePort();
            int falconId = Convert.ToInt32(Scalar("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, '" + falconGuid + "', 10, 'LOCALHOST', " + falconPort + ", 'Falcon'); SELECT SCOPE_IDENTITY()"));
            int masterId = Convert.ToInt32(Scalar("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, '" + masterGuid + "', 1, 'LOCALHOST', " + masterPort + ", 'Master'); SELECT SCOPE_IDENTITY()"));
            Scalar("INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY, ID_FINALGATEWAY, FG_HOST, FG_PORT) VALUES (" + masterId + ", " + falconId + ", '127.0.0.1', " + falconPort + ")");
            Scalar("INSERT INTO GATEWAYS_SETTINGS (ID_GATEWAY, NAME, VALUE) VALUES (" + falconId + ", 'BusConnectionEDIGuid', '.NET')");
            Scalar("INSERT INTO GATEWAYS_SETTINGS (ID_GATEWAY, NAME, VALUE) VALUES (" + falconId + ", 'BusConnectionParameter', 'Tunneling,IPAddress=127.0.0.1,IPPort=3671,UseNat=False')");
            int kind = Convert.ToInt32(Scalar("INSERT INTO DEVICE_KINDS (NAME, GATEWAYDATAFORMAT, HILEVELDATAFORMAT, GATEWAY_KIND) VALUES ('Switch', 'DPT1.001', 'BOOLEAN', 10); SELECT SCOPE_IDENTITY()"));
            foreach (string address in new[] { "1/1/1", "1/1/2" })
                Scalar("INSERT INTO ADDRESSES (INSTANCEGUID, ADDRESS, NAME, ID_DEVICE_KIND, ACTIVE) VALUES ('" + falconGuid + "', '" + address + "', 'Light " + address + "', " + kind + ", 1)");

            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            FalconNETGateway falcon = new FalconNETGateway(ref logger, cs, falconPort, falconId, falconGuid);
            MasterGateway master = new MasterGateway(ref logger, cs, masterPort, masterId, masterGuid);
            Bus device = new Bus(new KnxIpRoutingConnectorParameters("224.0.23.12", new IndividualAddress("1.1.5")));
            BIGGatewayClient client = new BIGGatewayClient(logger, "tests");
            try
            {
                Assert.True(falcon.Start(true));
                Assert.True(master.Start(true));
                ManualResetEvent deviceGot = new ManualResetEvent(false), clientGot = new ManualResetEvent(false);
                string clientValue = null;
                device.GroupValueReceived += e => { if (e.Address.ToString() == "1/1/1" && e.IsWrite) deviceGot.Set(); };
                device.Connect();
                client.Host = "127.0.0.1";
                client.Port = masterPort;
                client.OnGatewayClientDataMessage += (s, id, guid, address, tech, value, format, priority, updateCase, timeStamp, source) =>
                {
                    if (address == "1/1/2") { clientValue = value; clientGot.Set(); }
                };
                Assert.True(client.Connect());
                Thread.Sleep(3000);

                long messageID;
                Assert.True(client.Write(out messageID, falconGuid, "1/1/1", "1", BIG.Static.Enum.Priority.PriorityLow, BIG.Static.Enum.WriteCase.Write, 0, ""));
                Assert.True(deviceGot.WaitOne(15000), "the write did not reach the bus");

                device.WriteValue(new GroupAddress("1/1/2"), new GroupValue(true), Priority.Low);
                Assert.True(clientGot.WaitOne(15000), "the bus change did not come back");
                Assert.Equal("01", clientValue);
            }
            finally
            {
                client.Disconnect();
                device.Disconnect();
                master.Stop();
                falcon.Stop();
            }
        }

        // A GetInfo a client sends through the master to a final gateway (the card programmer,
        // with no programmer present) comes back under the client's own message ID.
        [Fact]
        public void AnInfoAnswerRoutedByTheMasterKeepsTheClientsMessageID()
        {
            string cs = TestDatabase.ConnectionString;
            string finalGuid = Guid.NewGuid().ToString().ToUpper(), masterGuid = Guid.NewGuid().ToString().ToUpper();
            int finalPort = FreePort(), masterPort = FreePort();
            int finalId = Convert.ToInt32(Scalar("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, '" + finalGuid + "', 20, 'LOCALHOST', " + finalPort + ", 'Card programmer'); SELECT SCOPE_IDENTITY()"));
            int masterId = Convert.ToInt32(Scalar("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, '" + masterGuid + "', 1, 'LOCALHOST', " + masterPort + ", 'Master'); SELECT SCOPE_IDENTITY()"));
            Scalar("INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY, ID_FINALGATEWAY, FG_HOST, FG_PORT) VALUES (" + masterId + ", " + finalId + ", '127.0.0.1', " + finalPort + ")");

            Logger logger = new Logger(Path.GetTempPath(), "GatewayTests", 0);
            CardProgrammerGateway final = new CardProgrammerGateway(ref logger, cs, finalPort, finalId, finalGuid);
            MasterGateway master = new MasterGateway(ref logger, cs, masterPort, masterId, masterGuid);
            BIGGatewayClient client = new BIGGatewayClient(logger, "tests");
            try
            {
                Assert.True(final.Start(true));
                Assert.True(master.Start(true));
                long answerID = -1;
                ManualResetEvent answered = new ManualResetEvent(false);
                client.OnGatewayClientInfoMessage += (s, id, guid, code, level, description, parameters, spontaneous) =>
                {
                    if (!spontaneous && (code == 3000 || code == 3001)) { answerID = id; answered.Set(); }
                };
                client.Host = "127.0.0.1";
                client.Port = masterPort;
                Assert.True(client.Connect());
                Thread.Sleep(3000);

                long requestID;
                Assert.True(client.GetInfo(out requestID, finalGuid, 5001));
                Assert.True(answered.WaitOne(15000), "no answer to the GetInfo");
                Assert.Equal(requestID, answerID);
            }
            finally
            {
                client.Disconnect();
                master.Stop();
                final.Stop();
            }
        }
    }
}

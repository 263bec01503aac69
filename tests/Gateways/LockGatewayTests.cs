using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using Melveto.TalteTia.Gateways;
using Melveto.TalteTiaPlus;
using Xunit;

namespace BIG.Tests
{
    // The lock gateways as their services create them, against the VingCard and Salto host
    // stand-ins (stubs/VingCard, stubs/Salto) and, for the card programmer, no programmer at all.
    public class LockGatewayTests
    {
        static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "VingCard")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Runs one statement with @p0, @p1, … as parameters; returns the first column of the first row.
        static object Sql(string sql, params object[] values)
        {
            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                cn.Open();
                return cmd.ExecuteScalar();
            }
        }

        static int Insert(string sql, params object[] values)
        {
            return Convert.ToInt32(Sql(sql + "; SELECT SCOPE_IDENTITY()", values));
        }

        static void Setting(string name, string value)
        {
            Sql("DELETE FROM SETTINGS WHERE NAME = @p0", name);
            Sql("INSERT INTO SETTINGS (NAME, VALUE) VALUES (@p0, @p1)", name, value);
        }

        // A lock gateway row, a door device of it and its addresses; returns the gateway's id.
        static int LockRows(int kind, string guid, int port, string physicalAddress, string accessCode, params string[] addresses)
        {
            int id = Insert("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, @p0, @p1, 'LOCALHOST', @p2, 'Lock')", guid, kind, port);
            int deviceKind = Insert("INSERT INTO DEVICE_KINDS (NAME, GATEWAYDATAFORMAT, HILEVELDATAFORMAT, GATEWAY_KIND) VALUES ('Lock event', 'BOOLEAN', 'BOOLEAN', @p0)", kind);
            int known = Insert("INSERT INTO KNOWN_DEVICES (DEVICE_DESCRIPTION, GATEWAY_KIND) VALUES ('Lock', @p0)", kind);
            int device = Insert("INSERT INTO DEVICES (ACTIVE, INSTANCEGUID, PHYSICAL_ADDRESS, ACCESS_CODE, ID_MELVETO_DEVICE, DESCRIPTION) VALUES (1, @p0, @p1, @p2, @p3, 'Door')", guid, physicalAddress, accessCode, known);
            foreach (string address in addresses)
            {
                int a = Insert("INSERT INTO ADDRESSES (INSTANCEGUID, ADDRESS, NAME, ID_DEVICE_KIND, ACTIVE) VALUES (@p0, @p1, @p1, @p2, 1)", guid, address, deviceKind);
                Sql("INSERT INTO ADDRESSES_DEVICES (ID_ADDRESS, ID_DEVICE, SEND_FLAG) VALUES (@p0, @p1, 1)", a, device);
            }
            return id;
        }

        static void ActiveEvents(string table, params int[] codes)
        {
            foreach (int code in codes)
            {
                Sql("DELETE FROM " + table + " WHERE EVENT_CODE = @p0", code);
                Sql("INSERT INTO " + table + " (EVENT_CODE, EVENT_NAME, ACTIVE) VALUES (@p0, @p1, 1)", code, "Event " + code);
            }
        }

        // Starts a stand-in script; its stderr lines are kept, and the start waits for its first line.
        static Process StandIn(string script, string arguments, StringBuilder log)
        {
            ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(Root, script) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            Process process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            Assert.True(WaitUntil(() => { lock (log) return log.Length > 0; }, 10000), script + " did not start");
            return process;
        }

        static void Kill(Process process)
        {
            try { if (process != null && !process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
        }

        static string Post(int port, string path, string json)
        {
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                return web.UploadString("http://127.0.0.1:" + port + path, "POST", json);
            }
        }

        static bool WaitUntil(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        // A client connected straight to the gateway's TCP port, keeping each address's last value.
        static BIGGatewayClient Client(int port, ConcurrentDictionary<string, string> values)
        {
            Logger logger = new Logger(Path.GetTempPath(), "LockGatewayTests", 0);
            BIGGatewayClient client = new BIGGatewayClient(logger, "tests");
            client.Host = "127.0.0.1";
            client.Port = port;
            client.OnGatewayClientDataMessage += (s, id, guid, address, tech, value, format, priority, updateCase, timeStamp, source) => values[address] = value;
            Assert.True(client.Connect());
            Assert.True(WaitUntil(() => client.ConnectionStatus, 10000), "the client did not connect to the gateway");
            return client;
        }

        // The VingCard gateway first has a wrong password: the lock server refuses the session and
        // the gateway reports its device connection broken (3000). With the password mended and
        // its settings reloaded it connects (3001); a card held at door 12 then reaches it through
        // the lock server's event callback and comes back as the door's event address: 67 guest
        // card accepted, 320 no access. When the lock server goes away, it reports 3000 again.
        [Fact]
        public void VingCardRefusedLoginIsReportedAndACardAtTheDoorComesBack()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort(), serverPort = FreePort();
            int id = LockRows(380, guid, port, "12", null, "12/67", "12/320");
            Setting("AssaAbloyActive", "1");
            Setting("AssaAbloyServer", "http://127.0.0.1:" + serverPort);
            Setting("AssaAbloyUsername", "admin");
            Setting("AssaAbloyPassword", "wrong");
            ActiveEvents("ASSA_ABLOY_EVENT", 67, 320);

            // The VingCard client encodes its URLs with HttpUtility. Under Mono, System.Web looks
            // its encoder up in the web configuration the first time, and from then on answers
            // ConfigurationManager from there: the App.config sections other tests of this
            // process read would be gone. The default encoder, given here, needs no look-up.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();

            StringBuilder log = new StringBuilder();
            Process server = StandIn("stubs/VingCard/vingcard_server.py", "--port " + serverPort + " --user admin:secret --door 12", log);
            Logger logger = new Logger(Path.GetTempPath(), "LockGatewayTests", 0);
            AssaAbloyVingCardGateway gateway = new AssaAbloyVingCardGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            BIGGatewayClient client = null;
            try
            {
                Assert.True(gateway.Start(true));
                ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();
                client = Client(port, values);
                ConcurrentQueue<int> infoCodes = new ConcurrentQueue<int>();
                client.OnGatewayClientInfoMessage += (s, messageID, instance, infoCode, level, description, parameters, spontaneous) => infoCodes.Enqueue(infoCode);
                Func<int, bool> infoCame = code => { int c; while (infoCodes.TryDequeue(out c)) if (c == code) return true; return false; };

                Assert.True(WaitUntil(() => { lock (log) return log.ToString().Contains("/api/v1/sessions HTTP/1.1\" 401"); }, 10000), "the gateway did not try to log in");
                long requestID;
                Assert.True(client.GetInfo(out requestID, guid, 5001));
                Assert.True(WaitUntil(() => infoCame(3000), 10000), "no device connection broken");

                Setting("AssaAbloyPassword", "secret");
                Assert.True(client.ReloadSettings(out requestID, guid));
                Assert.True(WaitUntil(() => infoCame(3001), 15000), "the gateway did not connect with the mended password");

                Assert.Contains("\"cardNameID\": 1", Post(serverPort, "/standin/cards", "{\"cardType\":\"guest\",\"doors\":[\"32768\"]}"));
                // The card is held again until the gateway's callback is there to deliver its event.
                Assert.True(WaitUntil(() => !Post(serverPort, "/standin/doors/12/card", "{\"cardNameID\":1}").Contains("\"delivered\": 0"), 10000), "the gateway never subscribed to the lock events");
                Assert.True(WaitUntil(() => values.ContainsKey("12/67"), 10000), "the accepted card did not come back");
                Assert.Equal("1", values["12/67"]);

                Assert.Contains("\"eventCode\": 320", Post(serverPort, "/standin/doors/12/card", "{\"cardNameID\":99}"));
                Assert.True(WaitUntil(() => values.ContainsKey("12/320"), 10000), "the refused card did not come back");
                Assert.Equal("1", values["12/320"]);

                // The gateway checks its lock server every 10 s; once it finds it gone it ends its
                // session and its event poll, which until then retries at once (Stop leaves it be).
                Kill(server);
                Assert.True(WaitUntil(() => infoCame(3000), 20000), "the lost lock server was not reported");
            }
            finally
            {
                client?.Disconnect();
                gateway.Stop();
                Kill(server);
            }
        }

        // An employee card opens door 12 (event 0x1002), a maid card is taken at door 13 (0x1003)
        // before door 12's latch opens (0x100B): door 12 is marked as opened by an employee.
        [Fact]
        public void VingCardLatchAtADoorTakesTheCardOfThatDoor()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort();
            int id = LockRows(380, guid, port, "12", null, "12/IsGuestMode", "12/IsMaid", "12/IsEmployee");
            Insert("INSERT INTO DEVICES (ACTIVE, INSTANCEGUID, PHYSICAL_ADDRESS, ID_MELVETO_DEVICE, DESCRIPTION) VALUES (1, @p0, '13', @p1, 'Door')", guid, Sql("SELECT ID_MELVETO_DEVICE FROM DEVICES WHERE INSTANCEGUID = @p0", guid));
            Setting("AssaAbloyActive", "0");

            Logger logger = new Logger(Path.GetTempPath(), "LockGatewayTests", 0);
            AssaAbloyVingCardGateway gateway = new AssaAbloyVingCardGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            BIGGatewayClient client = null;
            try
            {
                Assert.True(gateway.Start(true));
                ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();
                client = Client(port, values);
                long writeID;
                Assert.True(client.Write(out writeID, guid, "12/4098", "1", Priority.PriorityLow, WriteCase.Write, 0, ""));
                Assert.True(client.Write(out writeID, guid, "13/4099", "1", Priority.PriorityLow, WriteCase.Write, 0, ""));
                Assert.True(client.Write(out writeID, guid, "12/4107", "1", Priority.PriorityLow, WriteCase.Write, 0, ""));
                Assert.True(WaitUntil(() => values.ContainsKey("12/IsEmployee") || values.ContainsKey("12/IsMaid"), 10000), "the latch did not come back");
                Assert.False(values.ContainsKey("12/IsMaid"));
                Assert.Equal("1", values["12/IsEmployee"]);
            }
            finally
            {
                client?.Disconnect();
                gateway.Stop();
            }
        }

        // A key held at door 101 goes from the Salto host to the gateway's listening port; the
        // gateway sets the door's event address: 17 opened with the key, 92 not authorized.
        [Fact]
        public void SaltoKeyAtTheDoorComesBackAsItsEventAddress()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort(), listeningPort = FreePort(), httpPort = FreePort();
            int id = LockRows(390, guid, port, "S101", "101", "S101/17", "S101/92");
            Setting("SaltoActive", "1");
            Setting("SaltoListeningPort", listeningPort.ToString());
            Setting("SaltoServer", "http://127.0.0.1:" + httpPort + "/");
            ActiveEvents("SALTO_EVENT", 17, 92);

            Logger logger = new Logger(Path.GetTempPath(), "LockGatewayTests", 0);
            SaltoGateway gateway = new SaltoGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            BIGGatewayClient client = null;
            Process host = null;
            try
            {
                Assert.True(gateway.Start(true));
                ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();
                client = Client(port, values);

                StringBuilder log = new StringBuilder();
                host = StandIn("stubs/Salto/salto_host.py", "--http-port " + httpPort + " --gateway-port " + listeningPort + " --door 101:Room101", log);
                Assert.True(WaitUntil(() => { lock (log) return log.ToString().Contains("connected to gateway port"); }, 10000), "the Salto host did not reach the gateway");

                Post(httpPort, "/users", "{\"userName\":\"@Guest\",\"cardSerialNumber\":\"04A1B2C3\",\"doors\":[\"101\"]}");
                Assert.Contains("\"sent\": true", Post(httpPort, "/doors/101/key", "{\"cardSerialNumber\":\"04A1B2C3\"}"));
                Assert.True(WaitUntil(() => values.ContainsKey("S101/17"), 10000), "the opening did not come back");
                Assert.Equal("1", values["S101/17"]);

                Assert.Contains("\"operationID\": 92", Post(httpPort, "/doors/101/key", "{\"cardSerialNumber\":\"FFFFFFFF\"}"));
                Assert.True(WaitUntil(() => values.ContainsKey("S101/92"), 10000), "the refusal did not come back");
                Assert.Equal("1", values["S101/92"]);
            }
            finally
            {
                client?.Disconnect();
                gateway.Stop();
                Kill(host);
            }
        }

        // With no USB card programmer present, reading a card gets the device's "not open"
        // error, and a write whose value is not CodPlant|Password|CardType|Expiration gets the
        // gateway's command error.
        [Fact]
        public void CardProgrammerWithoutAProgrammerAnswersNACK()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort();
            int id = Insert("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, @p0, 20, 'LOCALHOST', @p1, 'Card programmer')", guid, port);

            Logger logger = new Logger(Path.GetTempPath(), "LockGatewayTests", 0);
            CardProgrammerGateway gateway = new CardProgrammerGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            BIGGatewayClient client = null;
            try
            {
                Assert.True(gateway.Start(true));
                client = Client(port, new ConcurrentDictionary<string, string>());
                ConcurrentDictionary<long, string> answers = new ConcurrentDictionary<long, string>();
                client.OnGatewayClientConfirmationMessage += (s, messageID, instance, result, errorCode, description, parameters) => answers[messageID] = result + " " + errorCode + " " + description;

                long readID, writeID;
                Assert.True(client.Read(out readID, guid, "AC_CARDDATA", 0, Priority.PriorityLow, 0));
                Assert.True(WaitUntil(() => answers.ContainsKey(readID), 10000), "no answer to the read");
                Assert.Equal("NACK 61442 Card programmer not open", answers[readID]);

                Assert.True(client.Write(out writeID, guid, "AC_CARDDATA", "bad", Priority.PriorityLow, WriteCase.Write, 0, ""));
                Assert.True(WaitUntil(() => answers.ContainsKey(writeID), 10000), "no answer to the write");
                Assert.Equal("NACK 60001 AC_CARDDATA Command error", answers[writeID]);
            }
            finally
            {
                client?.Disconnect();
                gateway.Stop();
            }
        }
    }
}

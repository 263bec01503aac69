using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using DevExpress.XtraEditors;
using Melveto.TalteTiaPlus;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // The access-control screens of the WCS console (037): the Salto, VingCard (Assa Abloy) and CISA
    // settings, the CISA zones/categories and the CISA time slots. Each is opened behind the login
    // (ConsoleJobs.LogIn) and driven through its own handlers; what it saves is read back by a new
    // instance, and what it sends goes to the BIGServer3 stand-in or to the card programmer gateway.
    // The Salto and VingCard gateways it makes are started on the saved settings against their
    // stand-ins (stubs/Salto, stubs/VingCard).
    public class AccessControlJobsTests
    {
        static T Open<T>(Func<T> create) where T : Form
        {
            T form = create();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static bool WaitUntil(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return true;
        }

        static string ServerValue(string address)
        {
            string value;
            return Globals.BIGSrv3.GetAddressValue("00000000-0000-0000-0000-000000000000", address, out value) ? value : null;
        }

        // Starts a stand-in script (stubs/…); its stderr lines are kept in log.
        static Process StandIn(string script, string arguments, System.Text.StringBuilder log)
        {
            ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(ConsoleJobs.Root, script) + " " + arguments) { UseShellExecute = false, RedirectStandardError = true };
            Process process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            return process;
        }

        static void Kill(Process process)
        {
            try { if (process != null && !process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Salto: server and listening port are saved as they are left, a port that is not a number
        // gets the form's message and goes back to the loaded one; switching the interface on and
        // closing creates the Salto gateway and tells the server SALTO_ACTIVE. That gateway, started
        // on these settings, is reached by the Salto host stand-in. Opened again, the form shows
        // what was saved.
        [UIFact]
        public void SaltoSettingsAreSavedTheGatewayListensOnThemAndABadPortGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            Globals.Salto_AccessControlInterfaceActive = false;
            Globals.ExistSaltoDevice = false;
            int httpPort = FreePort();
            string server = "http://127.0.0.1:" + httpPort + "/";
            string port = FreePort().ToString();
            using (AccessControlConfiguration_Salto form = Open(() => new AccessControlConfiguration_Salto()))
            {
                ConsoleJobs.Find<CheckEdit>(form, "chkActive").Checked = true;
                ConsoleJobs.Find<TextEdit>(form, "txtServer").Text = server;
                ConsoleJobs.Raise(form, "txtServer_Leave");
                TextEdit txtPort = ConsoleJobs.Find<TextEdit>(form, "txtSaltoPort");
                string loaded = txtPort.Text;
                txtPort.Text = "81O1";
                Assert.Equal("Porta del Gateway non corretta!!!", ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtSaltoPort_Leave")));
                Assert.Equal(loaded, txtPort.Text);
                txtPort.Text = port;
                ConsoleJobs.Raise(form, "txtSaltoPort_Leave");
                ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
            }
            Assert.True(WaitUntil(() => ServerValue("SALTO_ACTIVE") == "True", 10000), "SALTO_ACTIVE did not reach the server");
            Assert.NotEqual("", Globals.CurrentSaltoGatewayInstanceGuid);
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM GATEWAYS WHERE INSTANCEGUID=@p0 AND ACTIVE=1", Globals.CurrentSaltoGatewayInstanceGuid)));

            // The Salto gateway made here, started on these settings, is reached by the Salto host
            // on the port the form saved.
            Logger logger = new Logger(Path.GetTempPath(), "AccessControlJobsTests", 0);
            Melveto.TalteTia.Gateways.SaltoGateway gateway = new Melveto.TalteTia.Gateways.SaltoGateway(ref logger, TestDatabase.ConnectionString, FreePort(), Globals.CurrentSaltoGatewayID, Globals.CurrentSaltoGatewayInstanceGuid);
            System.Text.StringBuilder log = new System.Text.StringBuilder();
            Process host = null;
            try
            {
                Assert.True(gateway.Start(true));
                host = StandIn("stubs/Salto/salto_host.py", "--http-port " + httpPort + " --gateway-port " + port + " --door 101:Room101", log);
                Assert.True(WaitUntil(() => { lock (log) return log.ToString().Contains("connected to gateway port " + port); }, 15000), "the Salto host did not reach the gateway: " + log);
            }
            finally
            {
                gateway.Stop();
                Kill(host);
            }

            using (AccessControlConfiguration_Salto form = Open(() => new AccessControlConfiguration_Salto()))
            {
                Assert.True(ConsoleJobs.Find<CheckEdit>(form, "chkActive").Checked);
                Assert.Equal(server, ConsoleJobs.Find<TextEdit>(form, "txtServer").Text);
                Assert.Equal(port, ConsoleJobs.Find<TextEdit>(form, "txtSaltoPort").Text);
                form.Close();
            }
        }

        // Salto switched on for the first time and closed with nothing else edited: the addresses of
        // the plant's Salto locks are made for the new interface.
        [UIFact]
        public void SaltoSwitchedOnAndClosedWithNothingElseEditedMakesTheAddressesOfTheSaltoLocks()
        {
            ConsoleJobs.LogIn();
            // A Salto lock model with its door-open state, and a lock of that model on a door.
            int model = ConsoleJobs.Insert("INSERT INTO KNOWN_DEVICES (MANUFACTURER, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, DEVICE_DESCRIPTION, VENDOR) VALUES ('SALTO', @p0, @p1, @p2, 'Salto lock', 'SALTO')",
                (int)BIG.Static.Enum.DeviceFamily.Lock, (int)BIG.Static.Enum.ManufacturerSystem.Salto, new Random().Next(100000, 900000));
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT) VALUES ('DoorOpen', 'DPT1.001')");
            ConsoleJobs.Insert("INSERT INTO MELVETO_DEVICE_DEVICE_KIND (DESCRIPTION, ID_DEVICE_KIND, ID_MELVETO_DEVICE, PROPERTY_IDENTIFICATION, FROMDATABANK) VALUES ('Door open', @p0, @p1, 1, 1)", kind, model);
            Globals.IDSaltoLock = model;
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            string door = new Random().Next(4000, 5000).ToString();
            ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID, PHYSICAL_ADDRESS) VALUES (@p0, 'Door', @p1, @p2)", model, instance, door);
            Globals.Salto_AccessControlInterfaceActive = false;
            Globals.ExistSaltoDevice = false;

            using (AccessControlConfiguration_Salto form = Open(() => new AccessControlConfiguration_Salto()))
            {
                ConsoleJobs.Find<CheckEdit>(form, "chkActive").Checked = true;
                ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM ADDRESSES WHERE INSTANCEGUID=@p0 AND ADDRESS=@p1", instance, door + "/DoorOpen")));
        }

        // Salto events and default alarms: an event switched on (and its alarm) in the events grid and
        // two default alarms are saved at once; closing then tells the Salto gateway to reload its
        // settings through the server. Opened again, the form shows them, and closed with nothing
        // edited it asks the gateway for nothing.
        [UIFact]
        public void SaltoEventsAndAlarmsAreSavedAndOnlyAnEditAsksTheGatewayToReload()
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int gatewayID = ConsoleJobs.Insert("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, @p0, 390, 'LOCALHOST', @p1, 'Salto')", guid, FreePort());
            int code = 90000 + new Random().Next(9999);
            int eventID = ConsoleJobs.Insert("INSERT INTO SALTO_EVENT (EVENT_CODE, EVENT_NAME, ACTIVE_BY_DEFAULT, ACTIVE, CREATE_ALARM) VALUES (@p0, @p1, 0, 0, 0)", code, "Event " + code);
            ConsoleJobs.LogIn();
            Globals.BIGSrv3.PopulateGatewaysInfo();
            BIG.Static.DB.SetSetting(TestDatabase.ConnectionString, "SaltoDefaultAlarms", "False|False|False|False|False|False");
            Globals.Salto_AccessControlInterfaceActive = true;
            Globals.CurrentSaltoGatewayID = gatewayID;
            Globals.CurrentSaltoGatewayInstanceGuid = guid;

            using (ServerResults results = new ServerResults())
            {
                using (AccessControlConfiguration_Salto form = Open(() => new AccessControlConfiguration_Salto()))
                {
                    DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, "grdSaltoEventsControl").MainView;
                    view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(r => Convert.ToInt32(view.GetRowCellValue(r, "ID")) == eventID);
                    ConsoleJobs.Raise(form, "SaltoEvents_chkActiveEditValueChanging", null, new DevExpress.XtraEditors.Controls.ChangingEventArgs(false, true));
                    ConsoleJobs.Raise(form, "SaltoEvents_chkCreateAlarmEditValueChanging", null, new DevExpress.XtraEditors.Controls.ChangingEventArgs(false, true));
                    Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM SALTO_EVENT WHERE ID=@p0 AND ACTIVE=1 AND CREATE_ALARM=1", eventID)));
                    ConsoleJobs.Find<CheckEdit>(form, "chkAlarmDoorOpen").Checked = true;
                    ConsoleJobs.Find<CheckEdit>(form, "chkAlarmLowBattery").Checked = true;
                    Assert.Equal("True|False|False|False|True|False", BIG.Static.DB.GetSetting(TestDatabase.ConnectionString, "SaltoDefaultAlarms", "", true));
                    ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
                }
                Assert.True(WaitUntil(() => results.Reloads(guid) > 0, 10000), "the gateway was not asked to reload");

                int reloads = results.Reloads(guid);
                using (AccessControlConfiguration_Salto form = Open(() => new AccessControlConfiguration_Salto()))
                {
                    DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, "grdSaltoEventsControl").MainView;
                    int row = Enumerable.Range(0, view.RowCount).Single(r => Convert.ToInt32(view.GetRowCellValue(r, "ID")) == eventID);
                    Assert.True(Convert.ToBoolean(view.GetRowCellValue(row, "Active")));
                    Assert.True(Convert.ToBoolean(view.GetRowCellValue(row, "CreateAlarm")));
                    Assert.True(ConsoleJobs.Find<CheckEdit>(form, "chkAlarmDoorOpen").Checked);
                    Assert.True(ConsoleJobs.Find<CheckEdit>(form, "chkAlarmLowBattery").Checked);
                    Assert.False(ConsoleJobs.Find<CheckEdit>(form, "chkAlarmDoorOpenGuest").Checked);
                    ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
                }
                WaitUntil(() => false, 1000);
                Assert.Equal(reloads, results.Reloads(guid));
            }
        }

        // The server's operation results, as the console's event sink receives them.
        sealed class ServerResults : IDisposable
        {
            readonly System.Runtime.InteropServices.ComTypes.IConnectionPoint point;
            readonly int cookie;
            readonly System.Collections.Concurrent.ConcurrentQueue<string> reloads = new System.Collections.Concurrent.ConcurrentQueue<string>();

            public ServerResults()
            {
                BIGServer3EventSink sink = new BIGServer3EventSink();
                sink.OnEventOperationResult += (id, result, operation, instance, address, value, error, description) =>
                {
                    if (operation == (int)BIGServer3.OperationKind.okWriteSetup_ReloadSettings && result == (int)BIGServer3.OperationResult.orACK)
                        reloads.Enqueue(instance);
                };
                Guid events = typeof(BIGServer3.IBIGServer3Events).GUID;
                ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)Globals.BIGSrv3).FindConnectionPoint(ref events, out point);
                point.Advise(sink, out cookie);
            }

            public int Reloads(string guid)
            {
                return reloads.Count(g => string.Equals(g, guid, StringComparison.OrdinalIgnoreCase));
            }

            public void Dispose()
            {
                point.Unadvise(cookie);
            }
        }

        // VingCard (Assa Abloy): server, user and password are saved as they are left; switching the
        // interface on and closing creates the gateway and tells the server ASSAABLOY_VINGCARD_ACTIVE.
        // That gateway, started on these settings, logs in at the VingCard server stand-in.
        [UIFact]
        public void AssaAbloySettingsAreSavedAndTheGatewayLogsInWithThemAtTheLockServer()
        {
            ConsoleJobs.LogIn();
            Globals.AssaAbloy_AccessControlInterfaceActive = false;
            Globals.ExistAssaAbloyDevice = false;
            int serverPort = FreePort();
            string server = "http://127.0.0.1:" + serverPort;
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (AccessControlConfiguration_AssaAbloy form = Open(() => new AccessControlConfiguration_AssaAbloy()))
            {
                ConsoleJobs.Find<CheckEdit>(form, "chkActive").Checked = true;
                ConsoleJobs.Find<TextEdit>(form, "txtServer").Text = server;
                ConsoleJobs.Raise(form, "txtServer_Leave");
                ConsoleJobs.Find<TextEdit>(form, "txtUser").Text = user;
                ConsoleJobs.Raise(form, "txtUser_Leave");
                ConsoleJobs.Find<TextEdit>(form, "txtPassword").Text = "secret";
                ConsoleJobs.Raise(form, "txtPassword_Leave");
                ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
            }
            Assert.True(WaitUntil(() => ServerValue("ASSAABLOY_VINGCARD_ACTIVE") == "True", 10000), "ASSAABLOY_VINGCARD_ACTIVE did not reach the server");
            Assert.NotEqual("", Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid);

            // The VingCard gateway made here, started on these settings, opens a session on the
            // VingCard server with the user and password the form saved.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            System.Text.StringBuilder log = new System.Text.StringBuilder();
            Process lockServer = StandIn("stubs/VingCard/vingcard_server.py", "--port " + serverPort + " --user " + user + ":secret --door 12", log);
            Logger logger = new Logger(Path.GetTempPath(), "AccessControlJobsTests", 0);
            Melveto.TalteTia.Gateways.AssaAbloyVingCardGateway gateway = new Melveto.TalteTia.Gateways.AssaAbloyVingCardGateway(ref logger, TestDatabase.ConnectionString, FreePort(), Globals.CurrentAssaAbloyVingCardGatewayID, Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid);
            try
            {
                Assert.True(WaitUntil(() => { lock (log) return log.Length > 0; }, 10000), "the VingCard server did not start");
                Assert.True(gateway.Start(true));
                Assert.True(WaitUntil(() => { lock (log) return log.ToString().Contains("/api/v1/sessions HTTP/1.1\" 20"); }, 15000), "the gateway did not log in: " + log);
            }
            finally
            {
                gateway.Stop();
                Kill(lockServer);
            }

            using (AccessControlConfiguration_AssaAbloy form = Open(() => new AccessControlConfiguration_AssaAbloy()))
            {
                Assert.True(ConsoleJobs.Find<CheckEdit>(form, "chkActive").Checked);
                Assert.Equal(server, ConsoleJobs.Find<TextEdit>(form, "txtServer").Text);
                Assert.Equal(user, ConsoleJobs.Find<TextEdit>(form, "txtUser").Text);
                Assert.Equal("secret", ConsoleJobs.Find<TextEdit>(form, "txtPassword").Text);
                form.Close();
            }
        }

        // CISA: the plant's card programmer is a card programmer gateway on this machine (no USB
        // programmer). A key that is not a number, or a base block over the card's own blocks, gets
        // the form's message; "apply to the programmer" saves the keys and sends them, the gateway
        // takes them (Upper, Mid, Lower of key A, then of key B) and the form says so. Opened again,
        // the form shows the saved keys and defaults.
        [UIFact]
        public void CisaKeysAreSavedAndReachTheCardProgrammerAndABadKeyGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort();
            int id = ConsoleJobs.Insert("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, @p0, 20, 'LOCALHOST', @p1, 'Card programmer')", guid, port);
            Type functions = typeof(Globals).Assembly.GetType("Melveto.WCS.Package.PlantsFunctions");
            System.Collections.IList plants = (System.Collections.IList)functions.GetField("Plants").GetValue(null);
            object[] plantsBefore = plants.Cast<object>().ToArray();
            object indexBefore = functions.GetField("CurrentPlantIndex").GetValue(null);
            UsePlantWithCardProgrammer(port);
            Logger logger = new Logger(Path.GetTempPath(), "AccessControlJobsTests", 0);
            CardProgrammerGateway gateway = new CardProgrammerGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            Globals.CISA_AccessControlInterfaceActive = true;
            try
            {
                Assert.True(gateway.Start(true));
                Globals.CardProgrammerGateway = new BIGGatewayClient("CardProgrammerGateway") { Host = "127.0.0.1", Port = port, TransactTimeout = 30000 };
                Assert.True(Globals.CardProgrammerGateway.Connect());
                Assert.True(WaitUntil(() => Globals.CardProgrammerGateway.ConnectionStatus, 10000), "the console did not connect to the card programmer gateway");

                bool office;
                using (AccessControlConfiguration_CISA form = Open(() => new AccessControlConfiguration_CISA()))
                {
                    TextEdit lowerA = ConsoleJobs.Find<TextEdit>(form, "editCISALowerKeyA");
                    lowerA.Text = "12x";
                    Assert.Equal("Valore del Lower Key A NON VALIDO!!!", ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "editCISALowerKeyA_Leave")));
                    Assert.Equal("0", lowerA.Text);

                    for (int i = 0; i < Keys.Length; i++)
                        ConsoleJobs.Find<TextEdit>(form, Keys[i]).Text = (0x1111 * (i + 1)).ToString();

                    // A base block over the card's own blocks (4-7 and 8-11 by default) gets the
                    // form's colliding-sectors message and is not saved; a free one is.
                    SpinEdit sector = ConsoleJobs.Find<SpinEdit>(form, "editCISASector");
                    sector.Value = 20;
                    sector.Value = 9;
                    Application.DoEvents();
                    CheckInOut colliding = Application.OpenForms.OfType<CheckInOut>().Single();
                    Assert.Equal("ErrorCollidingSectorsWCSCisa", colliding.Text);
                    colliding.Close();
                    Assert.Equal("20", BIG.Static.DB.GetSetting(TestDatabase.ConnectionString, "CisaSectorBlock", "", true));
                    CheckEdit chkOffice = ConsoleJobs.Find<CheckEdit>(form, "chkCISAOfficeDefault");
                    office = !chkOffice.Checked;
                    chkOffice.Checked = office;
                    Assert.Equal("Dati Aggiornati CORRETTAMENTE!!!", ConsoleJobs.MessageOf(() => ConsoleJobs.Find<SimpleButton>(form, "btnUpdateKeyCISA").PerformClick()));
                    ConsoleJobs.Find<SimpleButton>(form, "btnExit").PerformClick();
                }
                object device = typeof(CardProgrammerGateway).GetField("VWCCPD", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gateway);
                Assert.Equal("111122223333", BitConverter.ToString((byte[])device.GetType().GetProperty("AccessControlCISAKeyA").GetValue(device)).Replace("-", ""));
                Assert.Equal("44445555666", BitConverter.ToString((byte[])device.GetType().GetProperty("AccessControlCISAKeyB").GetValue(device)).Replace("-", "").Substring(0, 11));

                using (AccessControlConfiguration_CISA form = Open(() => new AccessControlConfiguration_CISA()))
                {
                    for (int i = 0; i < Keys.Length; i++)
                        Assert.Equal((0x1111 * (i + 1)).ToString(), ConsoleJobs.Find<TextEdit>(form, Keys[i]).Text);
                    Assert.Equal(office, ConsoleJobs.Find<CheckEdit>(form, "chkCISAOfficeDefault").Checked);
                    form.Close();
                }
            }
            finally
            {
                Globals.CardProgrammerGateway?.Disconnect();
                Globals.CardProgrammerGateway = null;
                gateway.Stop();
                plants.Clear();
                foreach (object plant in plantsBefore)
                    plants.Add(plant);
                functions.GetField("CurrentPlantIndex").SetValue(null, indexBefore);
            }
        }

        // CISA: when the main window connects to the card programmer gateway it sends the six
        // saved key parts, and the programmer takes key A and key B each from its own three parts.
        [UIFact]
        public void TheMainWindowSendsTheSavedCisaKeysToTheCardProgrammerItConnectsTo()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            string guid = Guid.NewGuid().ToString().ToUpper();
            int port = FreePort();
            int id = ConsoleJobs.Insert("INSERT INTO GATEWAYS (ACTIVE, INSTANCEGUID, KIND, PC_NAME, PORT, DESCRIPTION) VALUES (1, @p0, 20, 'LOCALHOST', @p1, 'Card programmer')", guid, port);
            string[] settings = { "CISACardAccessControlUpperKeyA", "CISACardAccessControlMidKeyA", "CISACardAccessControlLowerKeyA", "CISACardAccessControlUpperKeyB", "CISACardAccessControlMiddleKeyB", "CISACardAccessControlLowerKeyB" };
            for (int i = 0; i < settings.Length; i++)
                Assert.True(BIG.Static.DB.SetSetting(TestDatabase.ConnectionString, settings[i], (0x1A1A + 0x1111 * i).ToString()));
            Logger logger = new Logger(Path.GetTempPath(), "AccessControlJobsTests", 0);
            CardProgrammerGateway gateway = new CardProgrammerGateway(ref logger, TestDatabase.ConnectionString, port, id, guid);
            try
            {
                Assert.True(gateway.Start(true));
                Globals.CardProgrammerGateway = new BIGGatewayClient("CardProgrammerGateway") { Host = "127.0.0.1", Port = port, TransactTimeout = 30000 };
                Assert.True(Globals.CardProgrammerGateway.Connect());
                Assert.True(WaitUntil(() => Globals.CardProgrammerGateway.ConnectionStatus, 10000), "the console did not connect to the card programmer gateway");
                using (MainForm main = new MainForm())
                    ConsoleJobs.WhileModal(f => f is CheckInOut, f => f.Close(), () =>
                        typeof(MainForm).GetMethod("CPGateway_OnGatewayClientConnectionStatusChange", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(main, new object[] { Globals.CardProgrammerGateway, true }));
                object device = typeof(CardProgrammerGateway).GetField("VWCCPD", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gateway);
                Assert.Equal("1A1A2B2B3C3C", BitConverter.ToString((byte[])device.GetType().GetProperty("AccessControlCISAKeyA").GetValue(device)).Replace("-", ""));
                Assert.Equal("4D4D5E5E6F6F", BitConverter.ToString((byte[])device.GetType().GetProperty("AccessControlCISAKeyB").GetValue(device)).Replace("-", ""));
            }
            finally
            {
                Globals.CardProgrammerGateway?.Disconnect();
                Globals.CardProgrammerGateway = null;
                gateway.Stop();
            }
        }

        static readonly string[] Keys = { "editCISAUpperKeyA", "editCISAMiddleKeyA", "editCISALowerKeyA", "editCISAUpperKeyB", "editCISAMiddleKeyB", "editCISALowerKeyB" };

        // The plant the console picked at start, as its WCSPlants.config entry reads, with one card
        // programmer on this machine.
        static void UsePlantWithCardProgrammer(int port)
        {
            Assembly console = typeof(Globals).Assembly;
            XElement node = XElement.Parse(
                "<Server Default=\"True\" UID=\"" + Guid.NewGuid() + "\"><Name><![CDATA[Test]]></Name><ConnectionString>" + System.Security.SecurityElement.Escape(TestDatabase.ConnectionString) +
                "</ConnectionString><WCSHost>127.0.0.1</WCSHost><WCSPort>4321</WCSPort><WCSUseCrypto>False</WCSUseCrypto><WCSCrytoKey></WCSCrytoKey><CardProgrammers>" +
                "<CardProgrammer UID=\"" + Guid.NewGuid() + "\"><Name><![CDATA[Desk]]></Name><Host>127.0.0.1</Host><Port>" + port + "</Port><UseCrypto>False</UseCrypto><CrytoKey></CrytoKey></CardProgrammer>" +
                "</CardProgrammers></Server>");
            object plant = Activator.CreateInstance(console.GetType("Melveto.WCS.Package.Plant"), node);
            Type functions = console.GetType("Melveto.WCS.Package.PlantsFunctions");
            System.Collections.IList plants = (System.Collections.IList)functions.GetField("Plants").GetValue(null);
            plants.Clear();
            plants.Add(plant);
            functions.GetField("CurrentPlantIndex").SetValue(null, 0);
        }

        // CISA zones and categories: a new zone is saved at once, its name and notes as they are
        // typed; a new category takes the common-access area picked for it; opened again the list
        // shows them. A zone deleted (and confirmed) is gone from the database.
        [UIFact]
        public void CisaZonesAndCategoriesMadeInTheirConfigurationAreThereWhenOpenedAgain()
        {
            ConsoleJobs.LogIn();
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            string zone = "Zone " + suffix, category = "Category " + suffix, area = "Pool " + suffix;
            int areaID = ConsoleJobs.Insert("INSERT INTO ENVIRONMENT (TYPE_ENVIRONMENT, DESCRIPTION_ENVIRONMENT, CUSTOM_DESCRIPTION) VALUES (@p0, @p1, @p1)", (int)BIG.Static.Enum.EnvironmentType.Environment, area);

            using (CISAZoneCategoryConfigurationfrm form = Open(() => new CISAZoneCategoryConfigurationfrm(BIG.Static.Enum.EnvironmentType.Zone_WeekProgram)))
            {
                ConsoleJobs.Find<SimpleButton>(form, "btnNewZoneCategory").PerformClick();
                ConsoleJobs.Find<TextEdit>(form, "txtName").Text = zone;
                ConsoleJobs.Find<MemoEdit>(form, "txtNotes").Text = "north wing";
                form.Close();
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM ENVIRONMENT WHERE DESCRIPTION_ENVIRONMENT=@p0 AND TYPE_ENVIRONMENT=@p1", zone, (int)BIG.Static.Enum.EnvironmentType.Zone_WeekProgram)));

            using (CISAZoneCategoryConfigurationfrm form = Open(() => new CISAZoneCategoryConfigurationfrm(BIG.Static.Enum.EnvironmentType.Environment_WeekProgram) { ZoneCategory = BIG.Static.Enum.EnvironmentType.Environment_WeekProgram }))
            {
                ConsoleJobs.Find<SimpleButton>(form, "btnNewZoneCategory").PerformClick();
                ConsoleJobs.Find<TextEdit>(form, "txtName").Text = category;
                ConsoleJobs.Find<ComboBoxEdit>(form, "cboListCommonAccess").SelectedItem = area;
                form.Close();
            }
            Assert.Equal(areaID, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_RELATED_ENVIRONMENT FROM ENVIRONMENT WHERE DESCRIPTION_ENVIRONMENT=@p0 AND TYPE_ENVIRONMENT=@p1", category, (int)BIG.Static.Enum.EnvironmentType.Environment_WeekProgram)));

            using (CISAZoneCategoryConfigurationfrm form = Open(() => new CISAZoneCategoryConfigurationfrm(BIG.Static.Enum.EnvironmentType.Environment_WeekProgram) { ZoneCategory = BIG.Static.Enum.EnvironmentType.Environment_WeekProgram }))
            {
                Focus(form, category);
                Assert.Equal(category, ConsoleJobs.Find<TextEdit>(form, "txtName").Text);
                Assert.Equal(area, ConsoleJobs.Find<ComboBoxEdit>(form, "cboListCommonAccess").SelectedItem);
                form.Close();
            }
            using (CISAZoneCategoryConfigurationfrm form = Open(() => new CISAZoneCategoryConfigurationfrm(BIG.Static.Enum.EnvironmentType.Zone_WeekProgram)))
            {
                Focus(form, zone);
                Assert.Equal(zone, ConsoleJobs.Find<TextEdit>(form, "txtName").Text);
                Assert.Equal("north wing", ConsoleJobs.Find<MemoEdit>(form, "txtNotes").Text);
                ConsoleJobs.WhileModal(f => f is CheckInOut, box => box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(),
                    () => ConsoleJobs.Find<SimpleButton>(form, "btnDeleteZoneCategory").PerformClick());
                form.Close();
            }
            Assert.Equal(0, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM ENVIRONMENT WHERE DESCRIPTION_ENVIRONMENT=@p0 AND TYPE_ENVIRONMENT=@p1", zone, (int)BIG.Static.Enum.EnvironmentType.Zone_WeekProgram)));
        }

        static void Focus(CISAZoneCategoryConfigurationfrm form, string name)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, "grdZoneCategoryControl").MainView;
            view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(r => (string)view.GetRowCellValue(r, "EnvironmentDescription") == name);
        }

        // CISA time slots: a new card schedule opens with its first shift open every day; a day
        // switched on in the second shift and a time picked for it are saved by "confirm", and the
        // schedule opened again by its ID shows them; a change left with Esc is not saved.
        [UIFact]
        public void ACisaTimeSlotChangedAndConfirmedIsThereWhenOpenedAgain()
        {
            ConsoleJobs.LogIn();
            int id;
            using (TimeSlotSetCISA form = Open(() => new TimeSlotSetCISA(1)))
            {
                id = form.CurrentTimeSlot.ID;
                Assert.True(id > 1);
                Assert.Equal("00:00", ConsoleJobs.Find<TextEdit>(form, "txtCISATS1F1start").Text);
                Assert.Equal("23:45", ConsoleJobs.Find<TextEdit>(form, "txtCISATS1F1end").Text);
                ConsoleJobs.Raise(form, "pcDays_Click", ConsoleJobs.Find<Control>(form, "pcWednesdayTS2"));
                ConsoleJobs.WhileModal(f => f is Melveto.WCS.Package.TimeEdit, te =>
                {
                    NumericUpDown[] hoursMinutes = te.Controls.OfType<NumericUpDown>().ToArray();
                    hoursMinutes[0].Value = 8;
                    hoursMinutes[1].Value = 30;
                    te.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => ConsoleJobs.Raise(form, "txtCISATSTime_Click", ConsoleJobs.Find<TextEdit>(form, "txtCISATS2F1start")));
                Assert.Equal("08:30", ConsoleJobs.Find<TextEdit>(form, "txtCISATS2F1start").Text);
                ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick();
                Assert.True(form.Confirmation);
            }

            using (TimeSlotSetCISA form = Open(() => new TimeSlotSetCISA(id)))
            {
                Assert.Equal(id, form.CurrentTimeSlot.ID);
                Assert.Equal(true, ConsoleJobs.Find<Control>(form, "pcWednesdayTS2").Tag);
                Assert.Equal(false, ConsoleJobs.Find<Control>(form, "pcThursdayTS2").Tag);
                Assert.Equal("08:30", ConsoleJobs.Find<TextEdit>(form, "txtCISATS2F1start").Text);
                // A day switched on and then left with Esc is not saved.
                ConsoleJobs.Raise(form, "pcDays_Click", ConsoleJobs.Find<Control>(form, "pcThursdayTS2"));
                ConsoleJobs.Find<SimpleButton>(form, "btnEsc").PerformClick();
                Assert.False(form.Confirmation);
            }
            using (TimeSlotSetCISA form = Open(() => new TimeSlotSetCISA(id)))
            {
                Assert.Equal(false, ConsoleJobs.Find<Control>(form, "pcThursdayTS2").Tag);
                form.Close();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // KNX and system screens of the WCS console (037): the Falcon gateway's bus connection
    // (KNXConfiguration), the ETS project import (ETSImport, BIG.ETS.Import) with its address lock
    // rules (ETSImportAddressLock), and the backup and restore of the main window.
    public class KNXSystemJobsTests
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        // The Falcon gateway the main window's load selects (the first KNX gateway); made as the
        // Configuration screen makes it when the plant has none yet.
        static void SelectFalconGateway()
        {
            List<BIGGatewayDB> gates;
            Globals.BigQuery.GetGatewaysByKind(GatewayKind.KNX, out gates);
            if (gates.Count == 0)
            {
                string error;
                BIG.Gateways.Classes.BIGGatewayServer.CreateNewFinalGateway(true, Globals.BigQuery.ConnectionString, "", 6501, "Falcon Gateway - WCS", GatewayKind.KNX, out error);
                Globals.BigQuery.GetGatewaysByKind(GatewayKind.KNX, out gates);
            }
            Globals.CurrentFalconGatewayID = gates[0].ID;
            Globals.CurrentFalconGatewayDescription = gates[0].Description;
            Globals.CurrentFalconGatewayInstanceGuid = gates[0].InstanceGUID;
        }

        // Answers the file dialog (Mono's own) that a step opens with the given path.
        static void WhileChoosing(FileDialog dialog, string path, Action action)
        {
            ConsoleJobs.WhileModal(f => f.Modal && f.GetType().Name == "DialogForm", box =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick();
            }, action);
        }

        // Runs action, answering the first system message box with the button that has the text.
        static string Answer(string button, Action action)
        {
            string message = null;
            ConsoleJobs.WhileModal(f => f.GetType().Name == "MessageBoxForm", box =>
            {
                message = (string)box.GetType().GetField("msgbox_text", Private).GetValue(box);
                box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            }, action);
            return message;
        }

        // Opens KNXConfiguration from its place in the main window (Connection parameters) and
        // hands the screen, once loaded, to handle.
        static void WithKNXConfiguration(Action<KNXConfiguration> handle)
        {
            bool opened = false;
            ConsoleJobs.WhileModal(f => f is KNXConfiguration && f.Visible && !ConsoleJobs.Field<bool>(f, "AnotherFunctionIsRun")
                && ConsoleJobs.Find<LookUpEdit>(f, "cmbKind").Properties.DataSource != null,
                f => { opened = true; handle((KNXConfiguration)f); },
                () => ConsoleJobs.Field<DevExpress.XtraBars.BarItem>(MainForm.WCSMainForm, "btnConnectionParameter").PerformClick());
            Assert.True(opened);
        }

        [UIFact]
        public void TheFalconGatewayConnectionSavedInKNXConfigurationIsReadBackAndAnEmptyIPAddressGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            SelectFalconGateway();
            Globals.LocalPcName = Environment.MachineName;
            string port = new Random().Next(3700, 3999).ToString();
            WithKNXConfiguration(form =>
            {
                ConsoleJobs.Find<LookUpEdit>(form, "cmbKind").EditValue = 0; // KNXnet/IP tunnelling
                ConsoleJobs.Find<TextEdit>(form, "txtIPAddress").Text = "127.0.0.1";
                ConsoleJobs.Find<TextEdit>(form, "txtIPPort").Text = port;
                ConsoleJobs.Find<CheckEdit>(form, "chkIPNAT").Checked = true;
                ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick();
            });
            string parameter = (string)ConsoleJobs.Scalar("SELECT VALUE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=@p0 AND NAME='BusConnectionParameter'", Globals.CurrentFalconGatewayID);
            Assert.Contains("IpAddr='127.0.0.1';Port='" + port + "';NAT='on'", parameter);
            Assert.Equal("FalconEibnetEdi.EibnetEdi", ConsoleJobs.Scalar("SELECT VALUE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=@p0 AND NAME='BusConnectionEDIGuid'", Globals.CurrentFalconGatewayID));

            // Opened again, the screen shows the saved connection; the IP address is required.
            object[] shown = null;
            string message = null;
            WithKNXConfiguration(form =>
            {
                shown = new object[] { Convert.ToInt32(ConsoleJobs.Find<LookUpEdit>(form, "cmbKind").EditValue), ConsoleJobs.Find<TextEdit>(form, "txtIPAddress").Text,
                    ConsoleJobs.Find<TextEdit>(form, "txtIPPort").Text, ConsoleJobs.Find<CheckEdit>(form, "chkIPNAT").Checked };
                ConsoleJobs.Find<TextEdit>(form, "txtIPAddress").Text = "";
                ConsoleJobs.WhileModal(f => f is CheckInOut, box => { message = box.Text; box.Close(); },
                    () => ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick());
                ConsoleJobs.Find<SimpleButton>(form, "btnEsc").PerformClick();
            });
            Assert.Equal(new object[] { 0, "127.0.0.1", port, true }, shown);
            Assert.Equal(CheckInOutDefaultFormType.ErrorKNXConfiguration.ToString(), message);
            Assert.Equal(parameter, ConsoleJobs.Scalar("SELECT VALUE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=@p0 AND NAME='BusConnectionParameter'", Globals.CurrentFalconGatewayID));
        }

        [UIFact]
        public void TheRoutingPortSavedInKNXConfigurationIsReadBack()
        {
            ConsoleJobs.LogIn();
            SelectFalconGateway();
            Globals.LocalPcName = Environment.MachineName;
            string port = new Random().Next(3700, 3999).ToString();
            WithKNXConfiguration(form =>
            {
                ConsoleJobs.Find<LookUpEdit>(form, "cmbKind").EditValue = 1; // KNXnet/IP routing
                ConsoleJobs.Find<TextEdit>(form, "txtRoutingPort").Text = port;
                ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick();
            });
            Assert.Contains("Port='" + port + "';", (string)ConsoleJobs.Scalar("SELECT VALUE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=@p0 AND NAME='BusConnectionParameter'", Globals.CurrentFalconGatewayID));

            // Opened again, the screen shows the saved port, not the standard one.
            string shown = null;
            WithKNXConfiguration(form =>
            {
                shown = ConsoleJobs.Find<TextEdit>(form, "txtRoutingPort").Text;
                ConsoleJobs.Find<SimpleButton>(form, "btnEsc").PerformClick();
            });
            Assert.Equal(port, shown);
        }

        // A small ETS 5/6 project export: main group 30 with a middle group holding two group
        // addresses named after the test.
        static string MakeProject(string folder, string tag, int sub)
        {
            const string ns = "http://knx.org/xml/project/20";
            int middle = 30 << 11 | 7 << 8;
            string installation =
                "<KNX xmlns=\"" + ns + "\"><Project Id=\"P-0001\"><Installations><Installation Name=\"\">" +
                "<GroupAddresses><GroupRanges>" +
                "<GroupRange Id=\"P-0001-0_GR-1\" Name=\"Test " + tag + "\" RangeStart=\"" + (30 << 11) + "\" RangeEnd=\"" + ((31 << 11) - 1) + "\">" +
                "<GroupRange Id=\"P-0001-0_GR-2\" Name=\"Floor " + tag + "\" RangeStart=\"" + middle + "\" RangeEnd=\"" + (middle + 255) + "\">" +
                "<GroupAddress Id=\"P-0001-0_GA-1\" Address=\"" + (middle + sub) + "\" Name=\"Light " + tag + "\" DatapointType=\"DPST-1-1\" />" +
                "<GroupAddress Id=\"P-0001-0_GA-2\" Address=\"" + (middle + sub + 1) + "\" Name=\"Dimmer " + tag + "\" DatapointType=\"DPST-5-1\" />" +
                "</GroupRange></GroupRange></GroupRanges></GroupAddresses>" +
                "</Installation></Installations></Project></KNX>";
            string file = Path.Combine(folder, "Project " + tag + ".knxproj");
            using (FileStream stream = File.Create(file))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (string[] entry in new[] {
                    new[] { "knx_master.xml", "<KNX xmlns=\"" + ns + "\"><MasterData><Manufacturers><Manufacturer Id=\"M-0083\" Name=\"MDT technologies\" /></Manufacturers></MasterData></KNX>" },
                    new[] { "P-0001/project.xml", "<KNX xmlns=\"" + ns + "\"><Project Id=\"P-0001\"><ProjectInformation Name=\"Project " + tag + "\" GroupAddressStyle=\"ThreeLevel\" /></Project></KNX>" },
                    new[] { "P-0001/0.xml", installation } })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry[0]).Open(), new UTF8Encoding(false)))
                        writer.Write(entry[1]);
                }
            }
            return file;
        }

        static IEnumerable<TreeListNode> All(IEnumerable<TreeListNode> nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                yield return node;
                foreach (TreeListNode child in All(node.Nodes.Cast<TreeListNode>()))
                    yield return child;
            }
        }

        [UIFact]
        public void AnETSExportImportedInETSImportPutsItsGroupAddressesInTheDatabaseAndTheirLockIsKept()
        {
            ConsoleJobs.LogIn();
            SelectFalconGateway();
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            int sub = new Random().Next(1, 250);
            string folder = Path.Combine(Path.GetTempPath(), "KNXSystemJobs-" + tag);
            Directory.CreateDirectory(folder);
            string project = MakeProject(folder, tag, sub);

            using (ETSImport form = new ETSImport())
            {
                form.Show();
                Application.DoEvents();
                // Importing before a file is chosen gets the form's message.
                Assert.Equal("Alcune directory dei files da importare non sono ancora state definite...",
                    ConsoleJobs.MessageOf(() => ConsoleJobs.Find<SimpleButton>(form, "btnImports").PerformClick()));

                WhileChoosing(ConsoleJobs.Field<OpenFileDialog>(form, "OpenETSFileDialog"), project,
                    () => ConsoleJobs.Find<SimpleButton>(form, "btnFileExportETS4").PerformClick());
                Assert.Equal(project, ConsoleJobs.Find<LabelControl>(form, "lblFileNameETS4Export").Text);

                // Confirmed, the import runs on its own thread and ends with the form's message.
                string done = null;
                Answer("Yes", () => ConsoleJobs.Find<SimpleButton>(form, "btnImports").PerformClick());
                ConsoleJobs.WhileModal(f => f.GetType().Name == "MessageBoxForm", box =>
                {
                    done = (string)box.GetType().GetField("msgbox_text", Private).GetValue(box);
                    box.Close();
                }, () =>
                {
                    DateTime until = DateTime.Now.AddSeconds(60);
                    while (done == null && DateTime.Now < until)
                        Application.DoEvents();
                });
                Assert.Equal("Importazione ETS avvenuta con successo!!!", done);
                Assert.True(form.NewETSImportExecute);
            }
            string guid = Globals.CurrentFalconGatewayInstanceGuid;
            BIGAddressDB light, dimmer;
            Assert.True(Globals.BigQuery.GetAddressByInstanceGUIDAndAddress("30/7/" + sub, guid, out light));
            Assert.Equal("Light " + tag, light.Name);
            Assert.True(Globals.BigQuery.GetAddressByInstanceGUIDAndAddress("30/7/" + (sub + 1), guid, out dimmer));
            Assert.Equal("Dimmer " + tag, dimmer.Name);
            Assert.False(light.UserLocked);

            // The import's rules (ETSImportAddressLock, opened from ETSImport): an address ticked
            // there is locked, and shown so when the rules are opened again.
            bool[] shown = null;
            using (ETSImport form = new ETSImport())
            {
                form.Show();
                Application.DoEvents();
                Func<Form, bool> loaded = f => f is ETSImportAddressLock && f.Visible && f.Enabled;
                Func<Form, TreeListNode[]> nodes = f => All(ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(f, "trlTreeNodes").Nodes.Cast<TreeListNode>())
                    .Where(n => Convert.ToInt32(n.Tag) == light.ID || Convert.ToInt32(n.Tag) == dimmer.ID).OrderBy(n => Convert.ToInt32(n.Tag) == dimmer.ID).ToArray();
                ConsoleJobs.WhileModal(loaded, f =>
                {
                    nodes(f)[0].Checked = true;
                    ConsoleJobs.Find<SimpleButton>(f, "btnOk").PerformClick();
                }, () => ConsoleJobs.Find<SimpleButton>(form, "btnRoles").PerformClick());
                ConsoleJobs.WhileModal(loaded, f =>
                {
                    shown = nodes(f).Select(n => n.Checked).ToArray();
                    ConsoleJobs.Find<SimpleButton>(f, "btnEsc").PerformClick();
                }, () => ConsoleJobs.Find<SimpleButton>(form, "btnRoles").PerformClick());
                form.Close();
            }
            Assert.Equal(true, ConsoleJobs.Scalar("SELECT USER_LOCKED FROM ADDRESSES WHERE ID=@p0", light.ID));
            Assert.Equal(false, ConsoleJobs.Scalar("SELECT USER_LOCKED FROM ADDRESSES WHERE ID=@p0", dimmer.ID));
            Assert.Equal(new[] { true, false }, shown);
        }

        // The texts the import's rules (ETSImportAddressLock) show for the tree of the gateway
        // instance, in tree order.
        static string[] ShownRules(string instance)
        {
            string previous = Globals.CurrentFalconGatewayInstanceGuid;
            Globals.CurrentFalconGatewayInstanceGuid = instance;
            try
            {
                using (ETSImportAddressLock form = new ETSImportAddressLock())
                {
                    form.Show();
                    Application.DoEvents();
                    Globals.frmMessageWaiting.Hide();
                    return All(ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(form, "trlTreeNodes").Nodes.Cast<TreeListNode>())
                        .Select(n => Convert.ToString(n.GetValue("TREE_NODE"))).ToArray();
                }
            }
            finally
            {
                Globals.CurrentFalconGatewayInstanceGuid = previous;
            }
        }

        const string TreeNode = "INSERT INTO TREENODES (HANDLE, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, NODE_NAME, FROM_ETS) VALUES (@p0, @p1, @p2, @p3, 0, @p4, 1)";
        const string Address = "INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, REQUIRE_CONFIRMATION, ISVARIABLE, DELETED) VALUES (@p0, @p1, @p2, 1, 0, 0)";

        [UIFact]
        public void AnAddressAtTheTopOfTheTreeIsShownInTheImportsRulesAndSoAreTheNodesAfterIt()
        {
            ConsoleJobs.LogIn();
            // A gateway's tree with an address (still to be confirmed) at its top and a group after it.
            string instance = Guid.NewGuid().ToString();
            ConsoleJobs.Insert(TreeNode, 1, ConsoleJobs.Insert(Address, "1", instance, "Light"), DBNull.Value, instance, "Light");
            ConsoleJobs.Insert(TreeNode, 2, -1, DBNull.Value, instance, "Floor");
            Assert.Equal(new[] { "1 Light", "2 - Floor" }, ShownRules(instance));
        }

        [UIFact]
        public void AllAddressesOfATwoLevelGroupAreShownInTheImportsRules()
        {
            ConsoleJobs.LogIn();
            // A main group holding its addresses (still to be confirmed) itself, as a two-level
            // ETS project is imported.
            string instance = Guid.NewGuid().ToString();
            int main = ConsoleJobs.Insert(TreeNode, 1, -1, DBNull.Value, instance, "Floor");
            ConsoleJobs.Insert(TreeNode, 1, ConsoleJobs.Insert(Address, "1/1", instance, "Light"), main, instance, "Light");
            ConsoleJobs.Insert(TreeNode, 2, ConsoleJobs.Insert(Address, "1/2", instance, "Dimmer"), main, instance, "Dimmer");
            Assert.Equal(new[] { "1 - Floor", "1/1 Light", "1/2 Dimmer" }, ShownRules(instance));
        }

        [UIFact]
        public void ABackupWrittenFromTheMainWindowIsRestoredAndARestoreWithoutWCSServiceGetsTheConsolesMessage()
        {
            ConsoleJobs.LogIn();
            string cn = TestDatabase.ConnectionString;
            string[] none = new string[0];
            string marker = "KNXSystemJobs " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string folder = Path.Combine(Path.GetTempPath(), marker.Replace(' ', '-'));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Plant.wcs");

            // The backup runs in the console itself on the plant's own PC (the local PC name the
            // master gateway gives), with the timers the main window's load starts (here without
            // their ticks), which the backup stops and starts again.
            MainForm main = MainForm.WCSMainForm;
            Globals.LocalPcName = Environment.MachineName;
            foreach (string timer in new[] { "_timerControlAlarmActive", "_timerRefreshEventsList", "_timerDataChangeDB" })
                if (ConsoleJobs.Field<object>(main, timer) == null)
                    typeof(MainForm).GetField(timer, Private).SetValue(main, new Timer { Interval = 10000 });
            if (ConsoleJobs.Field<object>(main, "_timerControlHardwareKeys") == null)
                typeof(MainForm).GetField("_timerControlHardwareKeys", Private).SetValue(main, new System.Timers.Timer(60000));

            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", none, none, "NAME", "KNXSystemJobsMarker", "VALUE", marker));
            string result = null;
            WhileChoosing(ConsoleJobs.Field<SaveFileDialog>(main, "SaveFileDialogBackup"), file,
                () => result = ConsoleJobs.MessageOf(() => ConsoleJobs.Field<DevExpress.XtraBars.BarItem>(main, "btnBackup").PerformClick()));
            foreach (string timer in new[] { "_timerControlAlarmActive", "_timerRefreshEventsList", "_timerDataChangeDB" })
                ConsoleJobs.Field<Timer>(main, timer).Stop();
            ConsoleJobs.Field<System.Timers.Timer>(main, "_timerControlHardwareKeys").Stop();
            Assert.Equal("Backup completato correttamente.", result);
            Assert.True(File.Exists(file));

            // The console hands a restore to WCS Service; with no service connected it says so.
            Assert.False(Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvWCSService"));
            Assert.Equal("Collegamento con WCS Service assente.",
                ConsoleJobs.MessageOf(() => ConsoleJobs.Field<DevExpress.XtraBars.BarItem>(main, "btnRestore").PerformClick()));

            // The restore as WCS Service runs it on the console's request (WCSBackupManager, 014;
            // the service passes WCS=true, which only copies its own key's connection string into
            // the gateways' key, left at the default here so the gateways' key keeps this plant's):
            // the database is back to what the backup holds, and the code the console waits for is
            // in the registry.
            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", none, none, "NAME", "KNXSystemJobsMarker", "VALUE", "after the backup"));
            BIGServer3.BIGServer server = null;
            WCSBackupManager manager = new WCSBackupManager(ref Globals.BigLogger, ref Globals.BigQuery, ref server, cn);
            manager.Restore(file);
            Assert.Equal(0, manager.RestoreResult);
            Assert.Equal("0", Registry.GetKeyFromReg("SOFTWARE\\BIG", "RestoreResult", ""));
            Assert.Equal(marker, DB.GetDatabaseParameter(cn, "SETTINGS", none, none, "NAME", "KNXSystemJobsMarker", "VALUE", ""));
        }
    }
}

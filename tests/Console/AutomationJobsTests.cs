using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIGServer3;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using Melveto.WCS.Package;
using Xunit;
using DateEdit = DevExpress.XtraEditors.DateEdit;

namespace BIG.Tests
{
    // Automation screens of the WCS console (037): scenarios, schedulings, logics, alarm types,
    // maintenance periods and actions on group addresses, each opened behind ConsoleJobs.LogIn and
    // driven through its own buttons and handlers.
    public class AutomationJobsTests
    {
        // The KNX gateway of the tests' plant, as the main window's load takes it from GATEWAYS.
        const string Gateway = "{6D1E3A52-7C1B-4B7E-9E0A-0A11A2B3C4D5}";

        static string Unique(string prefix)
        {
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static GridView View(Form form, string grid)
        {
            return (GridView)ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, grid).MainView;
        }

        // Focuses the grid row of the record with the given ID (the grids' hidden ID column).
        static void FocusRow(Form form, string grid, int id)
        {
            GridView view = View(form, grid);
            view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(r => Convert.ToInt32(view.GetRowCellValue(r, "ID")) == id);
            Application.DoEvents();
        }

        // A group address of the test's own (a 1-bit switch; 31/x/y, made unique by its row ID), placed
        // in the gateway's tree under a main and a middle group as an ETS import leaves it. Gives the
        // address ID and the tree node IDs of the two groups.
        static int NewAddress(out string groupAddress, out int mainNode, out int middleNode)
        {
            if (Globals.CurrentFalconGatewayInstanceGuid != Gateway)
                Globals.CurrentFalconGatewayInstanceGuid = Gateway;
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT, GATEWAYDATAFORMAT) VALUES (@p0, 'DPT1.001', 'DPT1.001')", Unique("Switch"));
            int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (INSTANCEGUID, NAME, ID_DEVICE_KIND, DELETED, ISVARIABLE, ACTIVE) VALUES (@p0, @p1, @p2, 0, 0, 1)", Gateway, Unique("Light"), kind);
            int middle = address / 256 % 8, sub = address % 256;
            groupAddress = "31/" + middle + "/" + sub;
            ConsoleJobs.Scalar("UPDATE ADDRESSES SET ADDRESS=@p0 WHERE ID=@p1", groupAddress, address);
            mainNode = ConsoleJobs.Insert("INSERT INTO TREENODES (HANDLE, NODE_NAME, ID_ADDRESS, INSTANCEGUID, ISVARIABLE, FROM_ETS) VALUES (31, @p0, -1, @p1, 0, 1)", Unique("Main"), Gateway);
            middleNode = ConsoleJobs.Insert("INSERT INTO TREENODES (HANDLE, NODE_NAME, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, FROM_ETS) VALUES (@p0, @p1, -1, @p2, @p3, 0, 1)", middle, Unique("Middle"), mainNode, Gateway);
            ConsoleJobs.Insert("INSERT INTO TREENODES (HANDLE, NODE_NAME, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, FROM_ETS) VALUES (@p0, '', @p1, @p2, @p3, 0, 1)", sub, address, middleNode, Gateway);
            return address;
        }

        // Opens the two groups in the screen's address tree (its BeforeExpand handler loads each level)
        // and focuses the address's node, as the user does before dragging it onto the grid.
        static void FocusAddress(Form form, int mainNode, int middleNode, int address)
        {
            DevExpress.XtraTreeList.TreeList tree = ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(form, "trlAddresses");
            TreeListNode main = tree.Nodes.Cast<TreeListNode>().Single(n => Equals(n.Tag, mainNode));
            ConsoleJobs.Raise(form, "trlAddresses_BeforeExpand", tree, new DevExpress.XtraTreeList.BeforeExpandEventArgs(main));
            TreeListNode middle = main.Nodes.Cast<TreeListNode>().Single(n => Equals(n.Tag, middleNode));
            ConsoleJobs.Raise(form, "trlAddresses_BeforeExpand", tree, new DevExpress.XtraTreeList.BeforeExpandEventArgs(middle));
            tree.FocusedNode = middle.Nodes.Cast<TreeListNode>().Single(n => n.Tag is BIGAddressDB && ((BIGAddressDB)n.Tag).ID == address);
        }

        // A drop of what the tree's focused node holds (the grids' drop handlers read the node).
        static DragEventArgs Drop()
        {
            return new DragEventArgs(null, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
        }

        // The address's value in the BIGServer3 stand-in once it is the one expected (or after 10 s).
        static string ServerValue(string groupAddress, string expected)
        {
            string value = null;
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!(Globals.BIGSrv3.GetAddressValue(Gateway, groupAddress, out value) && value == expected) && DateTime.Now < until)
                Application.DoEvents();
            return value;
        }

        // How many of the server's variables (their instance 22222222-…) have the address and a device kind
        // of the gateway kind and data format.
        static int Variables(string address, int gatewayKind, string format)
        {
            return Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM ADDRESSES INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND "
                + "WHERE ADDRESSES.INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND ADDRESSES.ADDRESS = @p0 AND DEVICE_KINDS.GATEWAY_KIND = @p1 AND DEVICE_KINDS.GATEWAYDATAFORMAT = @p2",
                address, gatewayKind, format));
        }

        [UIFact]
        public void ACommandEditTheServerFailsToSaveInScenarioConfigurationGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            int main, middle;
            string groupAddress;
            int address = NewAddress(out groupAddress, out main, out middle);
            using (ScenarioConfiguration form = new ScenarioConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.WhileModal(f => f is InputBox, box =>
                {
                    ((InputBox)box).TextBoxValue = Unique("Scenario");
                    box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, ConsoleJobs.Find<SimpleButton>(form, "btnNewScenario").PerformClick);
                FocusAddress(form, main, middle, address);
                ConsoleJobs.Raise(form, "grdScenariControl_DragDrop", null, Drop());
                GridView view = View(form, "grdScenariControl");
                view.FocusedRowHandle = 0;
                // The server can no longer reach its database when the command's value is changed.
                string database = Globals.BIGSrv3.DBConnectionString;
                Globals.BIGSrv3.DBConnectionString = "Data Source=127.0.0.1,1;Initial Catalog=BIG;User ID=sa;Password=x;Connect Timeout=2;";
                try
                {
                    Assert.Equal("Errore nel salvataggio dello scenario!!!", ConsoleJobs.MessageOf(() => view.SetRowCellValue(0, "Value", "1")));
                }
                finally
                {
                    Globals.BIGSrv3.DBConnectionString = database;
                }
                form.Close();
            }
        }

        [UIFact]
        public void AScenarioSavedInScenarioConfigurationRunsThroughTheServerAndATakenNameGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            int main, middle;
            string groupAddress;
            int address = NewAddress(out groupAddress, out main, out middle);
            string name = Unique("Scenario");
            using (ScenarioConfiguration form = new ScenarioConfiguration())
            {
                form.Show();
                Application.DoEvents();
                SimpleButton btnNewScenario = ConsoleJobs.Find<SimpleButton>(form, "btnNewScenario");
                // New scenario: the console's input box asks for its name.
                ConsoleJobs.WhileModal(f => f is InputBox, box =>
                {
                    ((InputBox)box).TextBoxValue = name;
                    box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, btnNewScenario.PerformClick);
                Assert.True(form.IsModified);

                // Its command: the address dragged from the tree, switched on (value 1).
                FocusAddress(form, main, middle, address);
                ConsoleJobs.Raise(form, "grdScenariControl_DragDrop", null, Drop());
                GridView view = View(form, "grdScenariControl");
                Assert.Equal(1, view.RowCount);
                view.FocusedRowHandle = 0;
                view.SetRowCellValue(0, "Value", "1");

                // Another scenario under a name already taken gets the form's message, and the input
                // box asks again (cancelled here).
                Form first = null;
                string message = ConsoleJobs.MessageOf(() => ConsoleJobs.WhileModal(f => f is InputBox && first != null && f != first,
                    box => box.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick(),
                    () => ConsoleJobs.WhileModal(f => f is InputBox, box =>
                    {
                        first = box;
                        ((InputBox)box).TextBoxValue = name.ToUpper();
                        box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }, btnNewScenario.PerformClick)));
                Assert.Equal("Esiste già uno scenario con questo nome!", message);
                form.Close();
            }
            int id = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM SCENARIOS WHERE NAME=@p0", name));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM SCENARIOS WHERE UPPER(NAME)=UPPER(@p0)", name)));
            // Its variables for the server and the logic manager, of the 'On - Off' kind of gateway kind 2 (Omnia).
            foreach (string variable in new[] { "Execute", "Stop", "Synchro", "Running" })
                Assert.Equal(1, Variables("Scenario/" + id + "/" + variable, 2, "Boolean"));

            // Opened again, the form lists it with its command.
            using (ScenarioConfiguration form = new ScenarioConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ComboBoxEdit scenarios = ConsoleJobs.Find<ComboBoxEdit>(form, "cboScenari");
                scenarios.SelectedIndex = scenarios.Properties.Items.IndexOf(name);
                GridView view = View(form, "grdScenariControl");
                Assert.Equal(1, view.RowCount);
                Assert.StartsWith(groupAddress + " ", Convert.ToString(view.GetRowCellValue(0, "Device")));
                Assert.Equal("1", Convert.ToString(view.GetRowCellValue(0, "Value")));
                form.Close();
            }

            // Run from the console's scenario dialog: the server reports the run through its events
            // and sends the command to the address.
            BIGServer3EventSink sink = new BIGServer3EventSink();
            IConnectionPoint point;
            Guid events = typeof(IBIGServer3Events).GUID;
            ((IConnectionPointContainer)Globals.BIGSrv3).FindConnectionPoint(ref events, out point);
            int cookie;
            point.Advise(sink, out cookie);
            List<bool> states = new List<bool>();
            ManualResetEvent ended = new ManualResetEvent(false);
            sink.OnEventScenarioRunning += (scenario, request, running) =>
            {
                if (scenario != id) return;
                lock (states) states.Add(running);
                if (!running) ended.Set();
            };
            try
            {
                using (ActiveScenario run = new ActiveScenario(id, name))
                {
                    run.Show();
                    run.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    // The server posts its events to this thread's message loop (the forms made it one).
                    DateTime until = DateTime.Now.AddSeconds(20);
                    while (!ended.WaitOne(50) && DateTime.Now < until)
                        Application.DoEvents();
                    Assert.True(ended.WaitOne(0), "the scenario did not end");
                    Assert.Equal("1", ServerValue(groupAddress, "1"));
                }
                lock (states) Assert.Equal(new[] { true, false }, states);
            }
            finally
            {
                point.Unadvise(cookie);
            }
        }

        [UIFact]
        public void ASchedulingEditedInSchedulingConfigurationIsThereWhenItOpensAgainAndAnEmptyNameGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            // A scenario and a calendar of the plant to link the scheduling to; the main window loads
            // the server's scenarios when it connects.
            string scenario = Unique("Scenario");
            string calendar = Unique("Calendar");
            ConsoleJobs.Insert("INSERT INTO SCENARIOS (NAME) VALUES (@p0)", scenario);
            ConsoleJobs.Insert("INSERT INTO CALENDARS (NAME, ACTIVE, KIND) VALUES (@p0, 1, 0)", calendar);
            Globals.BIGSrv3.PopulateScenarios();
            string name = Unique("Scheduling");
            using (SchedulingConfiguration form = new SchedulingConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<SimpleButton>(form, "btnNewScheduling").PerformClick();
                Application.DoEvents();
                TextEdit txtName = ConsoleJobs.Find<TextEdit>(form, "txtName");
                txtName.Text = name;
                ConsoleJobs.Find<CheckEdit>(form, "ckMonday").Checked = true;
                ConsoleJobs.Find<SpinEdit>(form, "speHour0").Text = "7";
                ConsoleJobs.Find<SpinEdit>(form, "speMinutes0").Text = "30";
                ComboBoxEdit scenarios = ConsoleJobs.Find<ComboBoxEdit>(form, "cboScenario");
                scenarios.SelectedIndex = scenarios.Properties.Items.IndexOf(scenario);
                ConsoleJobs.Find<CheckedComboBoxEdit>(form, "cboCalendar").Text = calendar;

                // The name is required: emptied, leaving the field or closing the form gets the form's
                // message, and the form stays open.
                txtName.Text = "";
                Assert.Equal("E' necessario definire un nome per la Schedulazione!!!", ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtName_Leave")));
                Assert.Equal("E' necessario definire un nome per la Schedulazione!!!", ConsoleJobs.MessageOf(form.Close));
                Assert.True(form.Visible);
                txtName.Text = name;
                form.Close();
            }
            int id = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM BIGLOGICS WHERE DESCRIPTION=@p0 AND DELETED=0", name));
            Assert.Equal("07:30", ConsoleJobs.Scalar("SELECT MONDAYTIME FROM BIGLOGIC_SCHEDULE WHERE ID_BIGLOGIC=@p0 AND ACTIVEONMONDAY=1", id));
            // Its variables, which the logic manager writes when it runs, of the DateTime and 'On - Off' kinds of gateway kind 1049 (SkVariables).
            Assert.Equal(1, Variables("Schedulation/" + id + "/LastExecution", 1049, "DateTime"));
            Assert.Equal(1, Variables("Schedulation/" + id + "/Active", 1049, "Boolean"));

            // Opened again, the scheduling shows what was saved.
            using (SchedulingConfiguration form = new SchedulingConfiguration())
            {
                form.Show();
                Application.DoEvents();
                FocusRow(form, "grdSchedulingControl", id);
                Assert.Equal(name, ConsoleJobs.Find<TextEdit>(form, "txtName").Text);
                Assert.True(ConsoleJobs.Find<CheckEdit>(form, "ckMonday").Checked);
                Assert.False(ConsoleJobs.Find<CheckEdit>(form, "ckTuesday").Checked);
                Assert.Equal("7", ConsoleJobs.Find<SpinEdit>(form, "speHour0").Text);
                Assert.Equal("30", ConsoleJobs.Find<SpinEdit>(form, "speMinutes0").Text);
                Assert.Equal(scenario, ConsoleJobs.Find<ComboBoxEdit>(form, "cboScenario").Text);
                Assert.Equal(calendar, ConsoleJobs.Find<CheckedComboBoxEdit>(form, "cboCalendar").Text);
                form.Close();
            }
        }

        [UIFact]
        public void ALogicCreatedInLogicsConfigurationIsListedWhenItOpensAgainAndCanBeDeleted()
        {
            ConsoleJobs.LogIn();
            string name = Unique("Logic");
            using (LogicsConfiguration form = new LogicsConfiguration())
            {
                form.Show();
                Application.DoEvents();
                // New: the input box asks the description, then the logic's editor opens on it.
                bool edited = false;
                ConsoleJobs.WhileModal(f => f is CommandsConfiguration, editor => { edited = true; editor.Close(); },
                    () => ConsoleJobs.WhileModal(f => f is InputBox, box =>
                    {
                        ((InputBox)box).TextBoxValue = name;
                        box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }, () => form.Controls.OfType<Button>().Single(b => b.Text == "+").PerformClick()));
                Assert.True(edited);
                form.Close();
            }
            int id = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM BIGLOGICS WHERE DESCRIPTION=@p0", name));

            // Opened again, it is listed; deleted after the confirmation, it is gone.
            using (LogicsConfiguration form = new LogicsConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ListBox list = form.Controls.OfType<ListBox>().Single();
                list.SelectedItem = list.Items.Cast<BIGLogicDB>().Single(l => l.ID == id);
                ConsoleJobs.WhileModal(f => f is CheckInOut, confirm => confirm.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(),
                    () => form.Controls.OfType<Button>().Single(b => b.Text == "-").PerformClick());
                Assert.DoesNotContain(list.Items.Cast<BIGLogicDB>(), l => l.ID == id);
                form.Close();
            }
            Assert.Equal(0, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM BIGLOGICS WHERE ID=@p0", id)));
        }

        // A logic's stored condition (TODAY = MONDAY, an AND row) stays when its editor is confirmed
        // with a new OR row left without operator and operands: the form's message, and nothing saved.
        [UIFact]
        public void ALogicsStoredConditionStaysWhenItsEditorIsConfirmedWithAnIncompleteRow()
        {
            ConsoleJobs.LogIn();
            int id = ConsoleJobs.Insert("INSERT INTO BIGLOGICS (DESCRIPTION, DELETED) VALUES (@p0, 0)", Unique("Logic"));
            ConsoleJobs.Insert("INSERT INTO BIGLOGIC_CONDITIONS (ID_BIGLOGIC, KIND, NEGATE, OPERAND1, OPERAND1_KIND, OPERAND2, OPERAND2_KIND, OPERATOR) VALUES (@p0, 0, 0, 'TODAY', 14, 'MONDAY', 14, 2)", id);
            List<BIGLogicDB> logics;
            Exception ex;
            Assert.True(Globals.BigQuery.GetBIGLogicsByWhereClause("1=1", out logics, out ex));
            using (CommandsConfiguration form = new CommandsConfiguration(logics.Single(l => l.ID == id)))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(1, View(form, "grdANDConditionsControl").RowCount);
                ConsoleJobs.Find<SimpleButton>(form, "btnAddConditionOR").PerformClick();
                Assert.Equal("ERRORE!!! Riga non completa!", ConsoleJobs.MessageOf(ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick));
                form.Close();
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLOGIC=@p0", id)));
        }

        [UIFact]
        public void AnAlarmTypeEditedInAlarmTypeConfigurationIsThereWhenItOpensAgainAndADefaultTypeIsNotDeleted()
        {
            ConsoleJobs.LogIn();
            string name = Unique("Alarm type");
            using (AlarmTypeConfiguration form = new AlarmTypeConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<SimpleButton>(form, "btnNewTypeAlarm").PerformClick();
                Application.DoEvents();
                ConsoleJobs.Find<Control>(form, "txtName").Text = name;
                ConsoleJobs.Find<Control>(form, "txtMessage").Text = "Door open";
                ConsoleJobs.Find<Control>(form, "txtMessageSolution").Text = "Close the door";
                ConsoleJobs.Find<ComboBoxEdit>(form, "cboLevel").SelectedItem = "3";
                ConsoleJobs.Find<CheckEdit>(form, "chkSendMail").Checked = true;
                ConsoleJobs.Find<Control>(form, "txtMailReceivers").Text = "desk@example.com";
                form.Close();
            }
            int id = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM TYPE_ALARM WHERE DESCRIPTION=@p0 AND MESSAGE='Door open' AND LEVEL=3", name));

            // Opened again, the type shows what was saved; a type the software ships with is kept.
            int builtIn = ConsoleJobs.Insert("INSERT INTO TYPE_ALARM (DESCRIPTION, MESSAGE, MESSAGE_SOLUTION, LEVEL, BACKCOLOR, IS_DEFAULTTYPE, ID_IMAGEON, ID_IMAGEOFF) VALUES (@p0, '', '', 1, '', 1, -1, -1)", Unique("Built-in"));
            using (AlarmTypeConfiguration form = new AlarmTypeConfiguration())
            {
                form.Show();
                Application.DoEvents();
                FocusRow(form, "grdTypeAlarmControl", id);
                Assert.Equal(name, ConsoleJobs.Find<Control>(form, "txtName").Text);
                Assert.Equal("Door open", ConsoleJobs.Find<Control>(form, "txtMessage").Text);
                Assert.Equal("Close the door", ConsoleJobs.Find<Control>(form, "txtMessageSolution").Text);
                Assert.Equal("3", ConsoleJobs.Find<ComboBoxEdit>(form, "cboLevel").Text);
                Assert.True(ConsoleJobs.Find<CheckEdit>(form, "chkSendMail").Checked);
                Assert.Equal("desk@example.com", ConsoleJobs.Find<Control>(form, "txtMailReceivers").Text);

                FocusRow(form, "grdTypeAlarmControl", builtIn);
                Assert.Equal("Impossibile eliminare questo tipo di allarme poichè è uno dei tipi di allarme di default del software!!!",
                    ConsoleJobs.MessageOf(ConsoleJobs.Find<SimpleButton>(form, "btnDeleteTypeAlarm").PerformClick));
                Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM TYPE_ALARM WHERE ID=@p0", builtIn)));
                form.Close();
            }
        }

        [UIFact]
        public void AMaintenancePeriodDefinedForARoomIsSavedAndBlocksTheRoomWhenItOpensAgain()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            room.NRoom = "M" + Guid.NewGuid().ToString("N").Substring(0, 6);
            room.EnvironmentDescription = "Room " + room.NRoom;
            room.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Room;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            DateTime start = DateTime.Today.AddDays(10);

            using (MaintenancePeriodDefinition form = new MaintenancePeriodDefinition(room, new object[0]))
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<DateEdit>(form, "dteStart").DateTime = start;
                ConsoleJobs.Find<DateEdit>(form, "dteEnd").DateTime = start.AddDays(2);
                ConsoleJobs.Find<SpinEdit>(form, "speStartHour").Text = "8";
                ConsoleJobs.Find<SpinEdit>(form, "speStartMinutes").Text = "15";
                ConsoleJobs.Find<SimpleButton>(form, "btnAddMaintenancePeriod").PerformClick();
                Application.DoEvents();
                Assert.Single(form.MaintenanceAdded);
            }
            Assert.Equal(start.AddHours(8).AddMinutes(15), ConsoleJobs.Scalar("SELECT DATE_ARRIVAL FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=@p0 AND STATE=@p1",
                room.ID, BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Maintenance)));

            // Opened again for the room: a period over the saved one, or one that ends before it
            // starts, gets the form's message and nothing is added.
            using (MaintenancePeriodDefinition form = new MaintenancePeriodDefinition(room, new object[0]))
            {
                form.Show();
                Application.DoEvents();
                DateEdit dteStart = ConsoleJobs.Find<DateEdit>(form, "dteStart"), dteEnd = ConsoleJobs.Find<DateEdit>(form, "dteEnd");
                SimpleButton add = ConsoleJobs.Find<SimpleButton>(form, "btnAddMaintenancePeriod");
                dteStart.DateTime = start.AddDays(1);
                dteEnd.DateTime = start.AddDays(3);
                Assert.Equal("Impossibile bloccare la stanza poichè nel periodo specificato sono presenti delle prenotazioni", ConsoleJobs.MessageOf(add.PerformClick));
                dteStart.DateTime = start.AddDays(5);
                dteEnd.DateTime = start.AddDays(4);
                Assert.Equal("Data di Fine Periodo minore a quella di Inizio Periodo!!!", ConsoleJobs.MessageOf(add.PerformClick));
                Assert.Empty(form.MaintenanceAdded);
                form.Close();
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=@p0", room.ID)));
        }

        [UIFact]
        public void AValueWrittenFromActionsReachesTheServerAndTheSameAddressIsNotDroppedTwice()
        {
            ConsoleJobs.LogIn();
            int main, middle;
            string groupAddress;
            int address = NewAddress(out groupAddress, out main, out middle);
            using (Actions form = new Actions(new System.Drawing.Size(1024, 768)))
            {
                form.Show();
                Application.DoEvents();
                // The address dragged from the tree onto the grid becomes a row; the value typed in it
                // is written by the row's write button.
                FocusAddress(form, main, middle, address);
                ConsoleJobs.Raise(form, "grdActionsControl_DragDrop", null, Drop());
                GridView view = View(form, "grdActionsControl");
                Assert.Equal(1, view.RowCount);
                Assert.Equal(groupAddress, view.GetRowCellValue(0, "Address"));
                view.FocusedRowHandle = 0;
                view.SetRowCellValue(0, "ValueToWrite", "1");
                ConsoleJobs.Raise(form, "grdActions_BtnWrite_ButtonClick", null, new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(null));
                Assert.Equal("1", ServerValue(groupAddress, "1"));

                // The address already in the grid is refused when dragged again.
                DragEventArgs again = Drop();
                ConsoleJobs.Raise(form, "grdActionsControl_DragEnter", null, again);
                Assert.Equal(DragDropEffects.None, again.Effect);
                form.Close();
            }
        }
    }
}

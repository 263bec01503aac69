using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // Plant-structure screens of the WCS console (037): each opened directly behind the kept hardware-key
    // check (ConsoleJobs.LogIn), driven through its own buttons and handlers, its saves checked in the
    // database and read back by a new instance of the screen.
    public class PlantStructureJobsTests
    {
        // The row handle of the grid row whose field holds value.
        static int RowOf(GridView view, string field, object value)
        {
            for (int i = 0; i < view.RowCount; i++)
                if (Equals(Convert.ToString(view.GetRowCellValue(i, field)), Convert.ToString(value)))
                    return i;
            return -1;
        }

        static System.Collections.Generic.IEnumerable<DevExpress.XtraTreeList.Nodes.TreeListNode> Nodes(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
            {
                yield return node;
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // Makes instance the gateway instance the console works on, for the time of job; the
        // previous one is put back as it was (without the setter's plant-code setting for it).
        static void OnGatewayInstance(string instance, Action job)
        {
            FieldInfo current = typeof(Globals).GetField("currentFalconGatewayInstanceGuid", BindingFlags.Static | BindingFlags.NonPublic);
            object previous = current.GetValue(null);
            Globals.CurrentFalconGatewayInstanceGuid = instance;
            try { job(); }
            finally { current.SetValue(null, previous); }
        }

        // The text of the message box that action opens, answered OK (closing it otherwise gives
        // Cancel, which some forms tell apart).
        static string Acknowledged(Action action)
        {
            string message = null;
            ConsoleJobs.WhileModal(f => f.GetType().Name == "MessageBoxForm", box =>
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                message = text != null ? (string)text.GetValue(box) : box.Text;
                box.DialogResult = DialogResult.OK;
            }, action);
            return message;
        }

        // Answers the console's input box with value.
        static void Answer(string value, Action action)
        {
            ConsoleJobs.WhileModal(f => f is InputBox, box =>
            {
                ((InputBox)box).TextBoxValue = value;
                box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }, action);
        }

        // Opens the configuration; with more than one bus gateway in the plant it first asks which one:
        // the one it shows.
        static void Open(Configuration form)
        {
            ConsoleJobs.WhileModal(f => f is GatewaySelection, gateways => gateways.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(), () =>
            {
                form.Show();
                Application.DoEvents();
            });
        }

        // Without the hardware key no room is licensed: the configuration then stays open on closing
        // and says so (the rooms were saved as they were edited).
        static void CloseConfiguration(Configuration form)
        {
            Assert.StartsWith("E' stato rilevato un numero di ambienti superiore alla quantità consentita", ConsoleJobs.MessageOf(form.Close));
            Globals.frmMessageWaiting.Hide();
        }

        // What Program.Main leaves before the main window: the plants of WCSPlants.config, one
        // chosen (here a new plant on this machine, with its default card programmer).
        static void WithPlant()
        {
            // Both are internal to the console.
            Type plants = typeof(Globals).Assembly.GetType("Melveto.WCS.Package.PlantsFunctions");
            FieldInfo current = plants.GetField("CurrentPlantIndex");
            if ((int)current.GetValue(null) >= 0)
                return;
            Type type = typeof(Globals).Assembly.GetType("Melveto.WCS.Package.Plant");
            object plant = Activator.CreateInstance(type, true);
            type.GetProperty("Host", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(plant, "127.0.0.1");
            type.GetProperty("ConnectionString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(plant, TestDatabase.ConnectionString);
            System.Collections.IList list = (System.Collections.IList)plants.GetField("Plants").GetValue(null);
            list.Add(plant);
            current.SetValue(null, list.Count - 1);
            // The main window's load then makes the card programmer's client (first programmer of
            // the plant); nothing is connected here.
            if (Globals.CardProgrammerGateway == null)
            {
                Globals.CardProgrammerGateway = new BIG.Gateways.Classes.BIGGatewayClient("CardProgrammerGateway");
                Globals.CardProgrammerGateway.Host = "LOCALHOST";
                Globals.CardProgrammerGateway.Port = 8001;
            }
        }

        // The property of the model, for addresses of the kind.
        static void Property(int model, string description, int number, int kind)
        {
            ConsoleJobs.Insert("INSERT INTO MELVETO_DEVICE_DEVICE_KIND (DESCRIPTION, ID_DEVICE_KIND, ID_MELVETO_DEVICE, PROPERTY_IDENTIFICATION) VALUES (@p0, @p1, @p2, @p3)", description, kind, model, number);
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Descendants(child))
                    yield return grandchild;
            }
        }

        [UIFact]
        public void ADeviceAddedInDevicesConfigurationIsInTheDatabaseAndAnEmptyManufacturerGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            int before = Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM KNOWN_DEVICES WHERE USERDEFINED=1"));
            int id;
            using (DevicesConfiguration form = new DevicesConfiguration())
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<SimpleButton>(form, "btnNew").PerformClick();
                Application.DoEvents();

                Assert.Equal(before + 1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM KNOWN_DEVICES WHERE USERDEFINED=1")));
                id = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MAX(ID) FROM KNOWN_DEVICES WHERE USERDEFINED=1"));
                Assert.Equal(3, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM MELVETO_DEVICE_DEVICE_KIND WHERE ID_MELVETO_DEVICE=@p0 AND FROMDATABANK=1", id)));

                // The new device is focused and its details shown; a manufacturer typed there is saved
                // when the field is left.
                TextEdit manufacturer = ConsoleJobs.Find<TextEdit>(form, "txtManufacturer");
                Assert.Equal("Manufacturer", manufacturer.Text);
                manufacturer.Text = "ACME";
                ConsoleJobs.Raise(form, "txtManufacturer_Leave", manufacturer);
                Assert.Equal("ACME", ConsoleJobs.Scalar("SELECT MANUFACTURER FROM KNOWN_DEVICES WHERE ID=@p0", id));

                // The manufacturer is required: left empty, the form says so and keeps the stored one.
                manufacturer.Text = "";
                Assert.Equal("E' necessario definire il produttore del dispositivo!",
                    ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtManufacturer_Leave", manufacturer)));
                Assert.Equal("ACME", ConsoleJobs.Scalar("SELECT MANUFACTURER FROM KNOWN_DEVICES WHERE ID=@p0", id));
                form.Close();
            }
            // Opened again, it lists the device as saved.
            using (DevicesConfiguration form = new DevicesConfiguration())
            {
                form.Show();
                Application.DoEvents();
                GridView devices = ConsoleJobs.Field<GridView>(form, "grdDeviceGridView");
                Assert.Equal("ACME", devices.GetRowCellValue(RowOf(devices, "ID", id), "Manufacturer"));
                form.Close();
            }
        }

        [UIFact]
        public void ADeviceKindsDisplayAndClickActionSavedInDeviceKindConfigurationAreReadBack()
        {
            ConsoleJobs.LogIn();
            string name = Unique("Kind ");
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, GATEWAY_KIND, GATEWAYDATAFORMAT, DISPLAYED, METHODS, DEFAULTCLICKACTION, SYSTEM_DEFINED) VALUES (@p0, 0, 'DPT1.001', 1, @p1, @p2, 0)",
                name, "Open=CMD_OPEN|Close=CMD_CLOSE", Globals.Method_NoActions);
            using (DeviceKindConfiguration form = new DeviceKindConfiguration())
            {
                form.Show();
                Application.DoEvents();
                GridView view = ConsoleJobs.Field<GridView>(form, "grdDeviceKindsView");
                view.FocusedRowHandle = RowOf(view, "ID", kind);
                Assert.True(view.FocusedRowHandle >= 0);
                // The shown check, unticked, is saved at once.
                ConsoleJobs.Raise(form, "ckDisplayed_EditValueChanging", null, new ChangingEventArgs(true, false));
                // The click-action cell opens the action picker instead of an editor.
                view.FocusedColumn = ConsoleJobs.Field<GridColumn>(form, "grdDeviceKinds_Col_DefaultClickAction");
                ConsoleJobs.WhileModal(f => f is ClickActionPopup, popup =>
                {
                    ListBox list = popup.Controls.OfType<ListBox>().Single();
                    list.SelectedItem = list.Items.Cast<ClickActionPopup.ClickMethod>().Single(m => m.Value == "CMD_CLOSE");
                    popup.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => ConsoleJobs.Raise(form, "grdDeviceKindsView_ShowingEditor", view, new CancelEventArgs()));
                form.Close();
            }
            Assert.Equal(false, ConsoleJobs.Scalar("SELECT DISPLAYED FROM DEVICE_KINDS WHERE ID=@p0", kind));
            // The kind keeps the method by its name (the Italian list's), in any language.
            Assert.Equal("Close", ConsoleJobs.Scalar("SELECT DEFAULTCLICKACTION FROM DEVICE_KINDS WHERE ID=@p0", kind));
            using (DeviceKindConfiguration form = new DeviceKindConfiguration())
            {
                form.Show();
                Application.DoEvents();
                GridView view = ConsoleJobs.Field<GridView>(form, "grdDeviceKindsView");
                int row = RowOf(view, "ID", kind);
                Assert.Equal(false, view.GetRowCellValue(row, "Displayed"));
                Assert.Equal("Close", view.GetRowCellValue(row, "DefaultClickAction_Language"));
                form.Close();
            }
        }

        [UIFact]
        public void AnAddressReadSetupSavedInAddressesObjectsConfigurationIsReadBack()
        {
            ConsoleJobs.LogIn();
            // The addresses listed are those of the gateway instance the console works on.
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            OnGatewayInstance(instance, () =>
            {
                int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ISVARIABLE, DELETED, READINTERVAL, SERVICEREAD) VALUES ('1/2/3', @p0, 'Light', 0, 0, 0, 0)", instance);
                using (AddressesObjectsConfiguration form = new AddressesObjectsConfiguration())
                {
                    form.Show();
                    Application.DoEvents();
                    GridView view = ConsoleJobs.Field<GridView>(form, "grdAddressesObjectsView");
                    Assert.Equal(1, view.RowCount);
                    Assert.Equal("1/2/3 Light", view.GetRowCellValue(0, "ADDRESS"));
                    view.FocusedRowHandle = 0;
                    // Periodic reading ticked starts at 10 s, then the interval is typed; read at service start ticked.
                    form.ckReadInterval_EditValueChanging(null, new ChangingEventArgs(false, true));
                    Assert.Equal(10, Convert.ToInt32(ConsoleJobs.Scalar("SELECT READINTERVAL FROM ADDRESSES WHERE ID=@p0", address)));
                    view.SetRowCellValue(0, ConsoleJobs.Field<GridColumn>(form, "grdAddressesObjects_Col_ReadIntervalValue"), 30);
                    form.ckServiceRead_EditValueChanging(null, new ChangingEventArgs(false, true));
                    form.Close();
                }
                Assert.Equal(30, Convert.ToInt32(ConsoleJobs.Scalar("SELECT READINTERVAL FROM ADDRESSES WHERE ID=@p0", address)));
                Assert.Equal(true, ConsoleJobs.Scalar("SELECT SERVICEREAD FROM ADDRESSES WHERE ID=@p0", address));
                using (AddressesObjectsConfiguration form = new AddressesObjectsConfiguration())
                {
                    form.Show();
                    Application.DoEvents();
                    GridView view = ConsoleJobs.Field<GridView>(form, "grdAddressesObjectsView");
                    Assert.Equal(true, view.GetRowCellValue(0, "READINTERVAL"));
                    Assert.Equal(30, Convert.ToInt32(view.GetRowCellValue(0, "READINTERVALVALUE")));
                    Assert.Equal(true, view.GetRowCellValue(0, "SERVICEREAD"));
                    form.Close();
                }
            });
        }

        [UIFact]
        public void ALogicConditionOnAnAddressStateSavedInCommandsConfigurationIsReadBackAndAnIncompleteRowGetsTheFormsMessage()
        {
            // A light on the bus (states On/Off), in the address tree of the gateway instance.
            string instance = Guid.NewGuid().ToString();
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, GATEWAY_KIND, STATES, METHODS) VALUES (@p0, 1, 'On=1|Off=0', 'On=1|Off=0')", Unique("Light "));
            int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ISVARIABLE, DELETED) VALUES ('1/1/7', @p0, 'Hall light', @p1, 0, 0)", instance, kind);
            // Its group-address tree as an ETS import leaves it: main group 1, middle group 1, address 7.
            const string node = "INSERT INTO TREENODES (HANDLE, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, NODE_NAME, FROM_ETS) VALUES (@p0, @p1, @p2, @p3, 0, @p4, 1)";
            int main = ConsoleJobs.Insert(node, 1, -1, DBNull.Value, instance, "Lights");
            int middle = ConsoleJobs.Insert(node, 1, -1, main, instance, "Hall");
            ConsoleJobs.Insert(node, 7, address, middle, instance, "Hall light");
            ConsoleJobs.LogIn();
            Assert.True(Globals.BIGSrv3.PopulateTree(true, true));
            int id = ConsoleJobs.Insert("INSERT INTO BIGLOGICS (DESCRIPTION, ACTIVE, DELETED) VALUES (@p0, 1, 0)", Unique("Logic "));
            BIGLogicDB logic;
            Exception error;
            Assert.True(Globals.BigQuery.GetBIGLogicByID(id, out logic, out error));

            OnGatewayInstance(instance, () =>
            {
                using (CommandsConfiguration form = new CommandsConfiguration(logic))
                {
                    form.Show();
                    Application.DoEvents();
                    GridView view = ConsoleJobs.Field<GridView>(form, "grdORConditionsView");
                    ConsoleJobs.Raise(form, "btnAddConditionOR_Click");
                    view.FocusedRowHandle = 0;
                    // A row without operator nor operands is not saved.
                    Assert.Equal("ERRORE!!! Riga non completa!", ConsoleJobs.MessageOf(() => ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick()));

                    // First operand: the address picked in the address tree (right-click menu of the cell).
                    typeof(CommandsConfiguration).GetField("CurrentgrdSelected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "OR");
                    FieldInfo column = typeof(CommandsConfiguration).GetField("CurrentColSelected", BindingFlags.Instance | BindingFlags.NonPublic);
                    column.SetValue(form, ConsoleJobs.Field<GridColumn>(form, "grdORConditions_Col_DeviceValue1"));
                    ConsoleJobs.WhileModal(f => f is AddressSelection, picker =>
                    {
                        TreeList tree = picker.Controls.OfType<TreeList>().Single();
                        // Opened as the operator does (its branches load on expanding).
                        TreeView shown = tree.Controls.OfType<TreeView>().Single();
                        shown.Nodes[0].Expand();
                        shown.Nodes[0].Nodes[0].Expand();
                        tree.FocusedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                        picker.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }, () => ConsoleJobs.Raise(form, "btnInsertAddress_ItemClick", null, new DevExpress.XtraBars.ItemClickEventArgs(null, null)));
                    Assert.Equal("1/1/7 Hall light", view.GetRowCellValue(0, "DeviceValue1"));
                    // Operator "=".
                    GridColumn op = ConsoleJobs.Field<GridColumn>(form, "grdORConditions_Col_Operator");
                    ConsoleJobs.Raise(form, "grdORConditionsView_CellValueChanging", view, new DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs(0, op, "2"));
                    view.SetRowCellValue(0, op, "2");
                    // Second operand: the state chosen in the value dialog among the address's states.
                    column.SetValue(form, ConsoleJobs.Field<GridColumn>(form, "grdORConditions_Col_DeviceValue2"));
                    ConsoleJobs.WhileModal(f => f is ValueDefinition, dialog =>
                    {
                        RadioGroup states = ConsoleJobs.Find<RadioGroup>(dialog, "rdGroup");
                        Assert.Equal(new[] { "On", "Off" }, states.Properties.Items.Cast<RadioGroupItem>().Select(i => i.Description));
                        states.SelectedIndex = 1;
                        ConsoleJobs.Find<SimpleButton>(dialog, "btnConfirmation").PerformClick();
                    }, () => ConsoleJobs.Raise(form, "Value_ItemClick", null, new DevExpress.XtraBars.ItemClickEventArgs(null, null)));
                    Assert.Equal("Off: 0", view.GetRowCellValue(0, "DeviceValue2"));
                    ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation").PerformClick();
                    Assert.False(form.Visible);
                }
            });
            string joined = instance + "_1/1/7";
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLOGIC=@p0 AND KIND=@p1 AND OPERAND1=@p2 AND OPERAND1_KIND=@p3 AND OPERATOR=@p4 AND OPERAND2='0' AND OPERAND2_KIND=@p5",
                id, (int)BIGLogicConditionKind.OR, joined, (int)BIGLogicOperandKind.DeviceValue, (int)BIGLogicOperator.Equal, (int)BIGLogicOperandKind.DeviceState)));

            // Opened again, the editor shows the condition as it was written.
            Assert.True(Globals.BigQuery.GetBIGLogicByID(id, out logic, out error));
            using (CommandsConfiguration form = new CommandsConfiguration(logic))
            {
                form.Show();
                Application.DoEvents();
                GridView view = ConsoleJobs.Field<GridView>(form, "grdORConditionsView");
                Assert.Equal(1, view.RowCount);
                Assert.Equal("1/1/7 Hall light", view.GetRowCellValue(0, "DeviceValue1"));
                Assert.Equal("2", Convert.ToString(view.GetRowCellValue(0, "Operator")));
                Assert.Equal("Off: 0", view.GetRowCellValue(0, "DeviceValue2"));
                form.Close();
            }
        }

        [UIFact]
        public void AnAddressAtTheTopOfTheTreeIsGivenItsNodeInTheAddressPicker()
        {
            // A gateway instance whose tree has an address at its top.
            string instance = Guid.NewGuid().ToString();
            int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ISVARIABLE, DELETED) VALUES ('1', @p0, 'Light', 0, 0)", instance);
            ConsoleJobs.Insert("INSERT INTO TREENODES (HANDLE, ID_ADDRESS, INSTANCEGUID, ISVARIABLE, NODE_NAME, FROM_ETS) VALUES (1, @p0, @p1, 0, 'Light', 1)", address, instance);
            ConsoleJobs.LogIn();
            OnGatewayInstance(instance, () =>
            {
                using (AddressSelection picker = new AddressSelection())
                {
                    picker.Show();
                    Application.DoEvents();
                    DevExpress.XtraTreeList.Nodes.TreeListNode node = Assert.Single(picker.Controls.OfType<TreeList>().Single().Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>());
                    Assert.Equal(address, Assert.IsType<BIGAddressDB>(node.Tag).ID);
                }
            });
        }

        [UIFact]
        public void ARoomsBedsAndClassificationSetInRoomSettingsAreReadBack()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("R");
            string category = Unique("Sea view ");

            using (RoomSettings form = new RoomSettings())
            {
                form.Show();
                Application.DoEvents();
                // A new value of the first classification list.
                Answer(category, () => ConsoleJobs.Raise(form, "btnAddC1_Click"));
                Assert.Contains(category, ConsoleJobs.Field<ListBoxControl>(form, "lstC1").Items.Cast<object>().Select(Convert.ToString));
                // The room's beds and classification, typed in its row.
                GridView view = ConsoleJobs.Field<GridView>(form, "grdRoomSettingsView");
                view.FocusedRowHandle = RowOf(view, "Room", room.NRoom);
                Assert.True(view.FocusedRowHandle >= 0);
                view.SetRowCellValue(view.FocusedRowHandle, ConsoleJobs.Field<GridColumn>(form, "grdRoomSettings_Col_Beds"), "3");
                view.SetRowCellValue(view.FocusedRowHandle, ConsoleJobs.Field<GridColumn>(form, "grdRoomSettings_Col_C1"), category);
                // Leaving saves the lists.
                ConsoleJobs.Raise(form, "btnEsc_Click");
                Assert.False(form.Visible);
            }
            Assert.Equal("3", Convert.ToString(ConsoleJobs.Scalar("SELECT BEDS FROM ENVIRONMENT WHERE ID=@p0", room.ID)));
            Assert.Equal(category, ConsoleJobs.Scalar("SELECT C1 FROM ENVIRONMENT WHERE ID=@p0", room.ID));
            using (RoomSettings form = new RoomSettings())
            {
                form.Show();
                Application.DoEvents();
                Assert.Contains(category, ConsoleJobs.Field<ListBoxControl>(form, "lstC1").Items.Cast<object>().Select(Convert.ToString));
                GridView view = ConsoleJobs.Field<GridView>(form, "grdRoomSettingsView");
                int row = RowOf(view, "Room", room.NRoom);
                Assert.Equal("3", view.GetRowCellValue(row, "Beds"));
                Assert.Equal(category, view.GetRowCellValue(row, "C1"));
                form.Close();
            }
        }

        [UIFact]
        public void ARoomsCleaningBusActionSetInCleaningFrigobarConfigurationIsReadBack()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("C");
            bool cleanBus;

            using (CleaningFrigobarConfiguration form = new CleaningFrigobarConfiguration())
            {
                form.Show();
                Application.DoEvents();
                CheckBox switchOn = form.Controls.OfType<CheckBox>().Single(c => c.Text == "CleanBus");
                cleanBus = !switchOn.Checked;
                switchOn.Checked = cleanBus;
                DataGridView grid = form.Controls.OfType<DataGridView>().Single();
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells[0].Value, room.NRoom));
                row.Cells[1].Value = CleanBusAction.ZeroOK_OneNotOK;
                row.Cells[2].Value = "4/1/1";
                form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal((int)CleanBusAction.ZeroOK_OneNotOK, Convert.ToInt32(ConsoleJobs.Scalar("SELECT KIND_CLEANING FROM ENVIRONMENT WHERE ID=@p0", room.ID)));
            Assert.Equal("4/1/1", ConsoleJobs.Scalar("SELECT ADDRESS_CLEANING FROM ENVIRONMENT WHERE ID=@p0", room.ID));

            using (CleaningFrigobarConfiguration form = new CleaningFrigobarConfiguration())
            {
                form.Show();
                Application.DoEvents();
                CheckBox switchOn = form.Controls.OfType<CheckBox>().Single(c => c.Text == "CleanBus");
                Assert.Equal(cleanBus, switchOn.Checked);
                DataGridViewRow row = form.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells[0].Value, room.NRoom));
                Assert.Equal((int)CleanBusAction.ZeroOK_OneNotOK, Convert.ToInt32(row.Cells[1].Value));
                Assert.Equal("4/1/1", row.Cells[2].Value);
                // The plant-wide switch is put back as it was.
                switchOn.Checked = !cleanBus;
                form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
        }

        [UIFact]
        public void AnEnvironmentAddedAndNumberedInConfigurationIsReadBackAndATakenNumberGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            WithPlant();
            BIGEnvironmentDB other = ConsoleJobs.NewRoom("N");
            string name = Unique("Env ");
            string number = Unique("E");
            int id;

            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                Globals.frmMessageWaiting.Hide();
                Answer(name, () => ConsoleJobs.Raise(form, "btnNewEnvironment_ItemClick", null, new DevExpress.XtraBars.ItemClickEventArgs(null, null)));
                TreeList environments = ConsoleJobs.Field<TreeList>(form, "trlAmbienti");
                BIGEnvironmentDB created = (BIGEnvironmentDB)environments.FocusedNode.Tag;
                id = created.ID;
                Assert.Equal(name, ConsoleJobs.Scalar("SELECT DESCRIPTION_ENVIRONMENT FROM ENVIRONMENT WHERE ID=@p0", id));
                // Its number, typed in the details.
                TextEdit txtNumber = ConsoleJobs.Field<TextEdit>(form, "txtEnvironmentNumber");
                txtNumber.Text = number;
                Assert.Equal(number, ConsoleJobs.Scalar("SELECT N_ROOM FROM ENVIRONMENT WHERE ID=@p0", id));
                // Another room's number is refused when the field is left, and the number is cleared.
                txtNumber.Text = other.NRoom;
                Assert.Equal("Un'altra stanza possiede già questo numero", ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtNRoom_Leave", txtNumber)));
                Assert.Equal("", Convert.ToString(ConsoleJobs.Scalar("SELECT N_ROOM FROM ENVIRONMENT WHERE ID=@p0", id)));
                txtNumber.Text = number;
                CloseConfiguration(form);
            }
            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                Globals.frmMessageWaiting.Hide();
                TreeList environments = ConsoleJobs.Field<TreeList>(form, "trlAmbienti");
                BIGEnvironmentDB shown = Nodes(environments.Nodes).Select(n => n.Tag).OfType<BIGEnvironmentDB>().SingleOrDefault(e => e.ID == id);
                Assert.NotNull(shown);
                Assert.Equal(number, shown.NRoom);
                CloseConfiguration(form);
            }
        }

        [UIFact]
        public void ARoomsOwnNumberLeftWhileAnotherFunctionRunsInConfigurationIsKeptWithoutTheTakenNumberMessage()
        {
            ConsoleJobs.LogIn();
            WithPlant();
            string number = Unique("K");
            int id;
            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                Globals.frmMessageWaiting.Hide();
                Answer(Unique("Env "), () => ConsoleJobs.Raise(form, "btnNewEnvironment_ItemClick", null, new DevExpress.XtraBars.ItemClickEventArgs(null, null)));
                id = ((BIGEnvironmentDB)ConsoleJobs.Field<TreeList>(form, "trlAmbienti").FocusedNode.Tag).ID;
                TextEdit txtNumber = ConsoleJobs.Field<TextEdit>(form, "txtEnvironmentNumber");
                txtNumber.Text = number;
                Assert.Equal(number, ConsoleJobs.Scalar("SELECT N_ROOM FROM ENVIRONMENT WHERE ID=@p0", id));
                // The field is left while another of the form's functions runs: the check then uses
                // the room the details were filled for, whose number no other room has.
                FieldInfo running = typeof(Configuration).GetField("_anotherFunctionIsRunning", BindingFlags.Instance | BindingFlags.NonPublic);
                running.SetValue(form, true);
                Assert.Null(ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtNRoom_Leave", txtNumber)));
                running.SetValue(form, false);
                CloseConfiguration(form);
            }
            Assert.Equal(number, ConsoleJobs.Scalar("SELECT N_ROOM FROM ENVIRONMENT WHERE ID=@p0", id));
        }

        // A card holder whose access code is not chosen yet: the access code then picked in its
        // details is saved.
        [UIFact]
        public void AnAccessCodePickedForACardHolderWithoutOneInConfigurationIsSaved()
        {
            ConsoleJobs.LogIn();
            WithPlant();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("A");
            // Opened once for the bus gateway it works on, whose devices its tree lists.
            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                CloseConfiguration(form);
            }
            // The holder model's access-code and guest-data properties, for the time of the test.
            ConsoleJobs.Scalar("UPDATE KNOWN_DEVICES SET PROPERTY_ACCESS_CODE=41, PROPERTY_GUEST_DATA=42 WHERE ID=@p0", Globals.IDMelvetoHolderDevice);
            try
            {
                string instance;
                int id = ConsoleJobs.NewDevice(room, Globals.IDMelvetoHolderDevice, out instance,
                    41, "6/4/1", "HolderPID_AccessCode", 42, "6/4/2", "HolderPID_GuestData");
                // On the gateway, whose group-address tree has a main group.
                ConsoleJobs.Scalar("UPDATE DEVICES SET INSTANCEGUID=@p0 WHERE ID=@p1", Globals.CurrentFalconGatewayInstanceGuid, id);
                ConsoleJobs.Insert("INSERT INTO TREENODES (HANDLE, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, NODE_NAME, FROM_ETS) VALUES (6, -1, NULL, @p0, 0, 'Access', 1)", Globals.CurrentFalconGatewayInstanceGuid);
                using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
                {
                    Open(form);
                    Globals.frmMessageWaiting.Hide();
                    TreeList devices = ConsoleJobs.Field<TreeList>(form, "trlDispositivi");
                    devices.FocusedNode = Nodes(devices.Nodes).Single(n => n.Tag is BIGDeviceDB && ((BIGDeviceDB)n.Tag).ID == id);
                    ComboBoxEdit accessCode = ConsoleJobs.Field<ComboBoxEdit>(form, "cmbDeviceAccessCode");
                    Assert.True(accessCode.Enabled);
                    accessCode.Text = "6/4/1 HolderPID_AccessCode";
                    CloseConfiguration(form);
                }
                Assert.Equal("6/4/1", ConsoleJobs.Scalar("SELECT ACCESS_CODE FROM DEVICES WHERE ID=@p0", id));
            }
            finally
            {
                ConsoleJobs.Scalar("UPDATE KNOWN_DEVICES SET PROPERTY_ACCESS_CODE=NULL, PROPERTY_GUEST_DATA=NULL WHERE ID=@p0", Globals.IDMelvetoHolderDevice);
            }
        }

        [UIFact]
        public void TheDateTimeSendingSetInGenericConfigurationIsReadBackAndAZeroIntervalGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            WithPlant();
            // Closing writes the plants file in the current folder: taken away again if it was not there.
            bool plantsFile = System.IO.File.Exists("WCSPlants.config");
            // Settings of a gateway instance of its own.
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            try
            {
                OnGatewayInstance(instance, () =>
                {
                    using (GenericConfiguration form = new GenericConfiguration())
                    {
                        form.Show();
                        Application.DoEvents();
                        CheckEdit send = ConsoleJobs.Field<CheckEdit>(form, "ckSendDateTime");
                        SpinEdit hour = ConsoleJobs.Field<SpinEdit>(form, "txtTimingUpdateDateTimeHour");
                        SpinEdit minute = ConsoleJobs.Field<SpinEdit>(form, "txtTimingUpdateDateTimeMinute");
                        Assert.False(send.Checked);
                        send.Checked = true;
                        Assert.True(hour.Enabled);
                        // Every hour and a half.
                        hour.Text = "1";
                        minute.Text = "30";
                        ConsoleJobs.Raise(form, "txtTimingUpdateDateTime_Leave", hour);
                        Assert.Equal("5400", ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE NAME=@p0", instance + "_DateTimeUpdateFreq"));
                        // No interval at all is refused, and the fields go back to the loaded ones.
                        hour.Text = "0";
                        minute.Text = "0";
                        Assert.Equal("Intervallo per l'aggiornamento di Data e Ora non corretto!!!",
                            ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(form, "txtTimingUpdateDateTime_Leave", hour)));
                        Assert.Equal("5400", ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE NAME=@p0", instance + "_DateTimeUpdateFreq"));
                        form.Close();
                    }
                    Assert.Equal("True", ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE NAME=@p0", instance + "_DateTimeUpdate"));
                    using (GenericConfiguration form = new GenericConfiguration())
                    {
                        form.Show();
                        Application.DoEvents();
                        Assert.True(ConsoleJobs.Field<CheckEdit>(form, "ckSendDateTime").Checked);
                        Assert.Equal("1", ConsoleJobs.Field<SpinEdit>(form, "txtTimingUpdateDateTimeHour").Text);
                        Assert.Equal("30", ConsoleJobs.Field<SpinEdit>(form, "txtTimingUpdateDateTimeMinute").Text);
                        form.Close();
                    }
                });
            }
            finally
            {
                if (!plantsFile)
                    System.IO.File.Delete("WCSPlants.config");
            }
        }

        [UIFact]
        public void AMasterZoneAddedInConfigurationIsReadBackAndAnEmptyNameGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            WithPlant();
            string name = Unique("Zone ");
            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                Globals.frmMessageWaiting.Hide();
                // Under the master zones' root of the areas tree.
                TreeList areas = ConsoleJobs.Field<TreeList>(form, "trlAree");
                areas.FocusedNode = Nodes(areas.Nodes).Single(n => Equals(n.Tag, "RootMasterZone"));
                string empty = null;
                ConsoleJobs.WhileModal(f => f is NewMasterZoneFunction, dialog =>
                {
                    SimpleButton confirm = ConsoleJobs.Find<SimpleButton>(dialog, "btnConfirmation");
                    empty = ConsoleJobs.MessageOf(confirm.PerformClick);
                    ConsoleJobs.Find<TextEdit>(dialog, "txtName").Text = name;
                    confirm.PerformClick();
                }, () => ConsoleJobs.Raise(form, "btnNewMasterZone_ItemClick", null, new DevExpress.XtraBars.ItemClickEventArgs(null, null)));
                Assert.Equal("E' necessario definire un nome per il nuovo oggetto!!!", empty);
                Assert.Equal(name, Assert.IsType<BIGMasterZoneDB>(areas.FocusedNode.Tag).Name);
                CloseConfiguration(form);
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM MASTER_ZONE WHERE NAME=@p0", name)));
            using (Configuration form = new Configuration(new System.Drawing.Size(1024, 768)))
            {
                Open(form);
                Globals.frmMessageWaiting.Hide();
                TreeList areas = ConsoleJobs.Field<TreeList>(form, "trlAree");
                Assert.Contains(name, Nodes(areas.Nodes).Select(n => n.Tag).OfType<BIGMasterZoneDB>().Select(z => z.Name));
                CloseConfiguration(form);
            }
        }

        [UIFact]
        public void ARoomMadeATemplateOfAnotherInRoomDetailDatapointConfigurationIsReadBackAndAnEmptyTemplateNameGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("D");
            BIGEnvironmentDB follower = ConsoleJobs.NewRoom("F");
            // The room's detail view, as the main window finds it.
            object found = ConsoleJobs.Scalar("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=@p0", room.ID);
            int view = found is int ? (int)found : ConsoleJobs.Insert("INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL) VALUES (@p0, 0)", room.ID);
            string template = Unique("Template ");

            using (RoomDetailDatapointConfiguration form = new RoomDetailDatapointConfiguration(DetailDataPointSubjet.Environment, view, room.ID, 800, null, new System.Drawing.Size(1024, 768), false))
            {
                form.Show();
                Application.DoEvents();
                CheckEdit isTemplate = ConsoleJobs.Field<CheckEdit>(form, "chkIsTemplate");
                TextEdit description = ConsoleJobs.Field<TextEdit>(form, "txtTemplateDescription");
                Assert.False(isTemplate.Checked, "template already");
                isTemplate.Checked = true;
                Assert.Equal("T_" + room.EnvironmentDescription, description.Text);
                // A template needs a name.
                description.Text = "";
                SimpleButton confirm = ConsoleJobs.Field<SimpleButton>(form, "btnConfirmation");
                Assert.Equal("Non è stato assegnato nessun nome al Template!", Acknowledged(confirm.PerformClick));
                Assert.False(form.Confirmation, "confirmed");
                description.Text = template;
                // The room it is the template of, picked among the rooms in the room/area picker.
                GridView associated = ConsoleJobs.Field<GridView>(form, "grdAssociatedEnvironmentsView");
                associated.FocusedColumn = ConsoleJobs.Field<GridColumn>(form, "grdAssociatedEnvironments_Col_EnvironmentDescription");
                ConsoleJobs.WhileModal(f => f is AddRoomArea, picker =>
                {
                    TreeList rooms = ConsoleJobs.Find<TreeList>(picker, "trlRoomArea");
                    DevExpress.XtraTreeList.Nodes.TreeListNode node = Nodes(rooms.Nodes).Single(n => n.Tag is BIGEnvironmentDB && ((BIGEnvironmentDB)n.Tag).ID == follower.ID);
                    picker.GetType().GetMethod("ToggleCheckState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picker, new object[] { node });
                    ConsoleJobs.Find<SimpleButton>(picker, "btnOk").PerformClick();
                }, () => ConsoleJobs.Raise(form, "grdAssociatedEnvironmentsView_ShowingEditor", associated, new CancelEventArgs()));
                Assert.Equal(1, associated.RowCount);
                Assert.Equal(follower.ID, Convert.ToInt32(associated.GetRowCellValue(0, "ID")));
                confirm.PerformClick();
                Assert.True(form.Confirmation);
            }
            Assert.Equal(true, ConsoleJobs.Scalar("SELECT VIRTUAL FROM CUSTOM_INTERFACE WHERE ID=@p0", view));
            Assert.Equal(template, ConsoleJobs.Scalar("SELECT TEMPLATE_DESCRIPTION FROM CUSTOM_INTERFACE WHERE ID=@p0", view));
            Assert.Equal(follower.ID.ToString(), ConsoleJobs.Scalar("SELECT ASSOCIATED_ROOMS FROM CUSTOM_INTERFACE WHERE ID=@p0", view));
            using (RoomDetailDatapointConfiguration form = new RoomDetailDatapointConfiguration(DetailDataPointSubjet.Environment, view, room.ID, 800, null, new System.Drawing.Size(1024, 768), false))
            {
                form.Show();
                Application.DoEvents();
                Assert.True(ConsoleJobs.Field<CheckEdit>(form, "chkIsTemplate").Checked);
                Assert.Equal(template, ConsoleJobs.Field<TextEdit>(form, "txtTemplateDescription").Text);
                GridView associated = ConsoleJobs.Field<GridView>(form, "grdAssociatedEnvironmentsView");
                Assert.Equal(1, associated.RowCount);
                Assert.Equal(follower.ID, Convert.ToInt32(associated.GetRowCellValue(0, "ID")));
                form.Close();
            }
        }

        // A thermostat added to a room that is part of a suite is linked to the suite too, with the
        // user, no access commands and no access scenarios.
        [UIFact]
        public void AThermostatAddedInRoomDetailDatapointConfigurationIsLinkedToTheRoomsSuiteWithTheUser()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("S");
            BIGEnvironmentDB suite = ConsoleJobs.NewRoom("U");
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_SUITE (ROOM_ID, SUITE_ID) VALUES (@p0, @p1)", room.ID, suite.ID);
            object found = ConsoleJobs.Scalar("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=@p0", room.ID);
            int view = found is int ? (int)found : ConsoleJobs.Insert("INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL) VALUES (@p0, 0)", room.ID);
            // A thermostat of the KNX gateway, which the device picker lists.
            int thermostat = ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID) VALUES (@p0, @p1, @p2)",
                Globals.IDMelvetoThermostatDevice, "Thermostat " + room.NRoom, Globals.CurrentFalconGatewayInstanceGuid ?? "");

            using (RoomDetailDatapointConfiguration form = new RoomDetailDatapointConfiguration(DetailDataPointSubjet.Environment, view, room.ID, 800, null, new System.Drawing.Size(1024, 768), false))
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Field<DevExpress.XtraTab.XtraTabControl>(form, "xtraTabControl1").SelectedTabPage = ConsoleJobs.Field<DevExpress.XtraTab.XtraTabPage>(form, "tabThermostat");
                ConsoleJobs.WhileModal(f => f is DeviceSelection, picker =>
                {
                    TreeList devices = picker.Controls.OfType<TreeList>().Single();
                    devices.FocusedNode = Nodes(devices.Nodes).Single(n => n.Tag is BIGDeviceDB && ((BIGDeviceDB)n.Tag).ID == thermostat);
                    picker.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => ConsoleJobs.Raise(form, "btnNewGenericAnalyticDevice_Click"));
                Assert.Equal(1, ConsoleJobs.Field<GridView>(form, "grdThermostatsView").RowCount);
                ConsoleJobs.Field<SimpleButton>(form, "btnConfirmation").PerformClick();
                Assert.True(form.Confirmation);
            }
            const string link = "SELECT {0} FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=@p0 AND ID_DEVICE=@p1";
            Assert.Equal(Globals.CurrentUserLogged.Username, ConsoleJobs.Scalar(string.Format(link, "USERNAME"), suite.ID, thermostat));
            Assert.Equal("", ConsoleJobs.Scalar(string.Format(link, "VALID_ACCESS_COMMANDS"), suite.ID, thermostat));
            Assert.Equal(-1, Convert.ToInt32(ConsoleJobs.Scalar(string.Format(link, "INVALID_ACCESS_IDSCENARIO"), suite.ID, thermostat)));
        }

        [UIFact]
        public void PopupCanBeChosenInRoomDetailDatapointConfigurationAsTheClickActionOfAWritableAddressWithoutMethods()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("W");
            object found = ConsoleJobs.Scalar("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=@p0", room.ID);
            int view = found is int ? (int)found : ConsoleJobs.Insert("INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL) VALUES (@p0, 0)", room.ID);
            // A setpoint on the bus (writable, of no kind with methods), the command of a box of the room.
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ISVARIABLE, DELETED, ACTIVE, READONLY) VALUES ('1/6/1', @p0, 'Setpoint', 0, 0, 1, 0)", instance);
            int box = ConsoleJobs.Insert("INSERT INTO WCS_STATEBOX (ID_CUSTOM_INTERFACE, ADDRESS_COMMAND, ADDRESS_STATE, INSTANCEGUID, ON_CLICK, VISIBLE) VALUES (@p0, '1/6/1', '', @p1, @p2, 1)", view, instance, Globals.Method_NoActions);
            Assert.True(Globals.BIGSrv3.PopulateTree(true, true));

            using (RoomDetailDatapointConfiguration form = new RoomDetailDatapointConfiguration(DetailDataPointSubjet.Environment, view, room.ID, 800, null, new System.Drawing.Size(1024, 768), false))
            {
                form.Show();
                Application.DoEvents();
                GridView boxes = ConsoleJobs.Field<GridView>(form, "grdDatapointView");
                boxes.FocusedRowHandle = RowOf(boxes, "ID", box);
                boxes.FocusedColumn = ConsoleJobs.Field<GridColumn>(form, "grdDatapoint_Col_ClickActionName");
                // The click-action cell opens the action picker instead of an editor.
                ConsoleJobs.WhileModal(f => f is ClickActionPopup, popup =>
                {
                    ListBox list = popup.Controls.OfType<ListBox>().Single();
                    list.SelectedItem = list.Items.Cast<ClickActionPopup.ClickMethod>().Single(m => m.Value == Globals.Method_Popup);
                    popup.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => ConsoleJobs.Raise(form, "grdDatapointView_ShowingEditor", boxes, new CancelEventArgs()));
                ConsoleJobs.Field<SimpleButton>(form, "btnConfirmation").PerformClick();
                Assert.True(form.Confirmation);
            }
            Assert.Equal(Globals.Method_Popup, ConsoleJobs.Scalar("SELECT ON_CLICK FROM WCS_STATEBOX WHERE ID=@p0", box));
        }

        // The answer to the message box whose text starts with question.
        internal static Action Answering(string question, DialogResult answer, Action action)
        {
            return () => ConsoleJobs.WhileModal(f => f.GetType().Name == "MessageBoxForm" && ((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).StartsWith(question),
                box => box.DialogResult = answer, action);
        }

        // The room picker of a template, on an area (in a floor) holding a template room, a room another
        // template follows and a plain room: Yes to taking the templates, then Cancel, hands back no
        // room and leaves the floor unchecked.
        [UIFact]
        public void AnAreaPickedForATemplateAndCancelledAtItsSecondQuestionHandsBackNoRoom()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("T"), follower = ConsoleJobs.NewRoom("F"), plain = ConsoleJobs.NewRoom("R"), other = ConsoleJobs.NewRoom("O"), edited = ConsoleJobs.NewRoom("E");
            const string view = "INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL, TEMPLATE_DESCRIPTION, ASSOCIATED_ROOMS) VALUES (@p0, 1, @p1, @p2)";
            ConsoleJobs.Insert(view, template.ID, Unique("Template "), "");
            ConsoleJobs.Insert(view, other.ID, Unique("Template "), follower.ID.ToString());
            int editedView = ConsoleJobs.Insert(view, edited.ID, Unique("Template "), "");
            int parent = ConsoleJobs.Insert("INSERT INTO AREAS (DESCRIPTION_AREA, CUSTOM_DESCRIPTION, PARENT_AREA, ORDER_NUMBER, KIND) VALUES (@p0, @p0, NULL, 0, 0)", Unique("Floor "));
            int area = ConsoleJobs.Insert("INSERT INTO AREAS (DESCRIPTION_AREA, CUSTOM_DESCRIPTION, PARENT_AREA, ORDER_NUMBER, KIND) VALUES (@p0, @p0, @p1, 0, 0)", Unique("Wing "), parent);
            foreach (BIGEnvironmentDB room in new[] { template, follower, plain })
                ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_AREA (ID_AREA, ID_ENVIRONMENT) VALUES (@p0, @p1)", area, room.ID);
            using (AddRoomArea picker = new AddRoomArea(new System.Collections.Generic.List<BIGEnvironmentDB>(), editedView, edited.ID))
            {
                picker.Show();
                Application.DoEvents();
                TreeList rooms = ConsoleJobs.Find<TreeList>(picker, "trlRoomArea");
                DevExpress.XtraTreeList.Nodes.TreeListNode node = Nodes(rooms.Nodes).Single(n => n.Tag is BIGAreaDB && ((BIGAreaDB)n.Tag).ID == area);
                Answering("L'area associata", DialogResult.Cancel, Answering("L'area selezionata", DialogResult.Yes,
                    () => picker.GetType().GetMethod("ToggleCheckState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picker, new object[] { node })))();
                Assert.Empty(picker.SelectedRoomAccesses);
                Assert.Equal(CheckState.Unchecked, node.ParentNode.CheckState);
                picker.Close();
            }
        }

        [UIFact]
        public void AThermostatMadeMasterManagedInConfigurationGenericThermostatIsReadBack()
        {
            ConsoleJobs.LogIn();
            // A thermostat of a room, shown in the room's view.
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("T");
            int view = ConsoleJobs.Insert("INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL) VALUES (@p0, 0)", room.ID);
            int model = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MIN(ID) FROM KNOWN_DEVICES WHERE DEVICE_FAMILY=@p0", (int)DeviceFamily.Thermostat));
            int device = ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID, MASTER_MANAGED) VALUES (@p0, @p1, @p2, 0)", model, "Thermostat " + room.NRoom, Globals.CurrentFalconGatewayInstanceGuid ?? "");
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", device, room.ID);
            ConsoleJobs.Insert("INSERT INTO WCS_THERMOSTAT_STATEBOX (ID_DEVICE, ID_CUSTOM_INTERFACE, AB_THERMOSTAT) VALUES (@p0, @p1, '')", device, view);

            using (ConfigurationGenericThermostat form = new ConfigurationGenericThermostat(new System.Drawing.Size(1024, 768)))
            {
                form.Show();
                Application.DoEvents();
                GridView grid = ConsoleJobs.Field<GridView>(form, "grdThermostatsView");
                GridColumn id = ConsoleJobs.Field<GridColumn>(form, "grdThermostats_Col_IDDevice");
                grid.FocusedRowHandle = Enumerable.Range(0, grid.RowCount).Single(r => Convert.ToInt32(grid.GetRowCellValue(r, id)) == device);
                // Ticked in the row, saved at once.
                ConsoleJobs.Raise(form, "ChkMasterManaged_EditValueChanging", null, new ChangingEventArgs(false, true));
                Assert.Equal(true, grid.GetRowCellValue(grid.FocusedRowHandle, ConsoleJobs.Field<GridColumn>(form, "grdThermostats_Col_MasterManaged")));
                form.Close();
            }
            Assert.Equal(true, ConsoleJobs.Scalar("SELECT MASTER_MANAGED FROM DEVICES WHERE ID=@p0", device));
            using (ConfigurationGenericThermostat form = new ConfigurationGenericThermostat(new System.Drawing.Size(1024, 768)))
            {
                form.Show();
                Application.DoEvents();
                GridView grid = ConsoleJobs.Field<GridView>(form, "grdThermostatsView");
                GridColumn id = ConsoleJobs.Field<GridColumn>(form, "grdThermostats_Col_IDDevice");
                int row = Enumerable.Range(0, grid.RowCount).Single(r => Convert.ToInt32(grid.GetRowCellValue(r, id)) == device);
                Assert.Equal(true, grid.GetRowCellValue(row, ConsoleJobs.Field<GridColumn>(form, "grdThermostats_Col_MasterManaged")));
                form.Close();
            }
        }

        [UIFact]
        public void ABlindActuatorWithTwoActiveOutputsPutInARoomGetsAWidgetForEachOutput()
        {
            ConsoleJobs.LogIn();
            // A room with its view, and a blind actuator whose outputs A and B have their up/down address.
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("S");
            int view = ConsoleJobs.Insert("INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL) VALUES (@p0, 0)", room.ID);
            string instance;
            int id = ConsoleJobs.NewDevice(room, Globals.IDMelvetoBlindShutterActuatorDevice, out instance,
                1, "4/7/1", "BlindShutterPID_OutputA_MoveUpDown", 12, "4/7/2", "BlindShutterPID_OutputB_MoveUpDown");
            BIGDeviceDB device;
            Assert.True(Globals.BigQuery.GetDeviceByID(id, out device));

            // As the configuration does when the device is put in the room.
            WCSStateBoxManager.AddDeviceStateBoxToEnvironment(room.ID, device);
            Assert.Equal(2, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_DEVICE=@p0 AND ID_CUSTOM_INTERFACE=@p1", id, view)));
            // Done again, it adds none.
            WCSStateBoxManager.AddDeviceStateBoxToEnvironment(room.ID, device);
            Assert.Equal(2, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_DEVICE=@p0 AND ID_CUSTOM_INTERFACE=@p1", id, view)));
        }

        [UIFact]
        public void TheSeasonChosenInThermostatWidgetConfigurationIsWrittenOnTheBusAndAThermostatWithoutItsAddressGetsTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            // A thermostat model of another maker (the Melveto ones have models of their own).
            int model = ConsoleJobs.Insert("INSERT INTO KNOWN_DEVICES (MANUFACTURER, VENDOR, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, DEVICE_DESCRIPTION, USERDEFINED) VALUES ('ACME', 'ACME', @p0, 0, 0, 'Thermostat', 1)", (int)DeviceFamily.Thermostat);
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT) VALUES (@p0, 'DPT1.001')", "Season");
            const int command = 41, state = 42;
            Property(model, "ThermostatPID_SummerWinter", command, kind);
            Property(model, "ThermostatPID_SummerWinterState", state, kind);
            // A room's thermostat: its season command on 3/2/1, the season state on 3/2/2 (last seen: heating).
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("W");
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            const string address = "INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, DELETED, ISVARIABLE, LASTVALUE) VALUES (@p0, @p1, @p2, @p3, 0, 0, @p4)";
            int commandAddress = ConsoleJobs.Insert(address, "3/2/1", instance, "Season", kind, DBNull.Value);
            int stateAddress = ConsoleJobs.Insert(address, "3/2/2", instance, "Season state", kind, "1");
            const string device = "INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID) VALUES (@p0, @p1, @p2)";
            const string link = "INSERT INTO ADDRESSES_DEVICES (ID_ADDRESS, ID_DEVICE, PROPERTY_IDENTIFICATION, SEND_FLAG) VALUES (@p0, @p1, @p2, 1)";
            int thermostat = ConsoleJobs.Insert(device, model, "Thermostat " + room.NRoom, instance);
            ConsoleJobs.Insert(link, commandAddress, thermostat, command);
            ConsoleJobs.Insert(link, stateAddress, thermostat, state);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", thermostat, room.ID);
            // Another one, whose season state only is on the bus.
            int stateOnly = ConsoleJobs.Insert(device, model, "Thermostat 2 " + room.NRoom, instance);
            ConsoleJobs.Insert(link, stateAddress, stateOnly, state);
            Assert.True(Globals.BIGSrv3.PopulateTree(true, true));

            BIGDeviceDB shown;
            Assert.True(Globals.BigQuery.GetDeviceByID(thermostat, out shown));
            using (ThermostatWidgetConfiguration form = new ThermostatWidgetConfiguration("A", room, ref shown))
            {
                form.Show();
                Application.DoEvents();
                ComboBoxEdit season = ConsoleJobs.Field<ComboBoxEdit>(form, "cboSummerWinter");
                Assert.Equal(1, season.SelectedIndex);
                season.SelectedIndex = 0;
                // The server sets the value as the bus echoes it.
                string value = null;
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                while (!Globals.BIGSrv3.GetAddressValue(instance, "3/2/1", out value) && watch.ElapsedMilliseconds < 10000)
                    Application.DoEvents();
                Assert.Equal("0", value);
                form.Close();
            }
            Assert.True(Globals.BigQuery.GetDeviceByID(stateOnly, out shown));
            using (ThermostatWidgetConfiguration form = new ThermostatWidgetConfiguration("A", room, ref shown))
            {
                form.Show();
                Application.DoEvents();
                ComboBoxEdit season = ConsoleJobs.Field<ComboBoxEdit>(form, "cboSummerWinter");
                Assert.Equal(1, season.SelectedIndex);
                Assert.Equal("Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!",
                    ConsoleJobs.MessageOf(() => season.SelectedIndex = 0));
                form.Close();
            }
        }

        [UIFact]
        public void AMasterFunctionCommandGivenInFuctionsDetailsIsQueuedForEachOfItsAddresses()
        {
            ConsoleJobs.LogIn();
            // A master function over two lights (their kind's methods On/Off).
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, GATEWAY_KIND, METHODS, STATES, HILEVELDATAFORMAT) VALUES (@p0, 1, 'On=1|Off=0', 'On=1|Off=0', 'DPT1.001')", Unique("Light "));
            const string address = "INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ISVARIABLE, DELETED, ACTIVE) VALUES (@p0, @p1, @p2, @p3, 0, 0, 1)";
            int first = ConsoleJobs.Insert(address, "1/3/1", instance, "Light 1", kind);
            int second = ConsoleJobs.Insert(address, "1/3/2", instance, "Light 2", kind);
            string name = Unique("All lights ");
            int master = ConsoleJobs.Insert("INSERT INTO MASTER_FUNCTIONS (NAME, IDDEVICEKIND, KIND) VALUES (@p0, @p1, 0)", name, kind);
            ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_OBJECTS (ID_MASTERFUNCTION, ID_ADDRESS) VALUES (@p0, @p1)", master, first);
            ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_OBJECTS (ID_MASTERFUNCTION, ID_ADDRESS) VALUES (@p0, @p1)", master, second);
            System.Collections.Generic.List<BIGMasterFunctionDB> found;
            Assert.True(Globals.BigQuery.GetMasterFunctionsByWhereClause("MASTER_FUNCTIONS.ID=" + master, out found));

            using (FuctionsDetails form = new FuctionsDetails(Assert.Single(found)))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(name, form.Text);
                // A button for each command of its addresses' kind.
                Assert.False(form.IsDisposed);
                Descendants(form).OfType<SimpleButton>().Single(b => b.Text == "On").PerformClick();
            }
            // Each address gets the command, as a bus operation of the master function for the service.
            Assert.Equal(2, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM FAILED_BUS_OPERATION WHERE ID_MASTERFUNCTION=@p0 AND INSTANCEGUID=@p1 AND VALUE='1' AND ADDRESS IN ('1/3/1', '1/3/2')", master, instance)));
        }

        [UIFact]
        public void AThermostatFunctionOfATemplateGivenInConfigurationTemplateFunctionsIsReadBack()
        {
            ConsoleJobs.LogIn();
            // A template room and a room that follows it, each with a thermostat in its view; the
            // template's thermostat has a function.
            int function = ConsoleJobs.Insert("INSERT INTO ADDRESS_FUNCTION (NAME, ID_CATEGORY, HIDDEN) VALUES (@p0, 100, 0)", Unique("Bedroom "));
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("P");
            BIGEnvironmentDB follower = ConsoleJobs.NewRoom("Q");
            const string view = "INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL, TEMPLATE_DESCRIPTION, ASSOCIATED_ROOMS) VALUES (@p0, @p1, @p2, @p3)";
            int templateView = ConsoleJobs.Insert(view, template.ID, true, Unique("Template "), follower.ID.ToString());
            int followerView = ConsoleJobs.Insert(view, follower.ID, false, "", "");
            int model = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MIN(ID) FROM KNOWN_DEVICES WHERE DEVICE_FAMILY=@p0", (int)DeviceFamily.Thermostat));
            const string device = "INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION) VALUES (@p0, @p1)";
            const string widget = "INSERT INTO WCS_THERMOSTAT_STATEBOX (ID_DEVICE, ID_CUSTOM_INTERFACE, AB_THERMOSTAT, [FUNCTION]) VALUES (@p0, @p1, '', @p2)";
            ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, "Thermostat " + template.NRoom), templateView, function);
            int followerWidget = ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, "Thermostat " + follower.NRoom), followerView, -1);

            using (ConfigurationTemplateFunctions form = new ConfigurationTemplateFunctions(new System.Drawing.Size(1024, 768), MelvetoWCS_WidgetKind.Thermostat))
            {
                form.Show();
                Application.DoEvents();
                Globals.frmMessageWaiting.Hide();
                GridView thermostats = ConsoleJobs.Field<GridView>(form, "grdThermostatsView");
                thermostats.FocusedRowHandle = RowOf(thermostats, "IdStateBox", followerWidget);
                Assert.True(thermostats.FocusedRowHandle >= 0);
                // The function picked in the row's list (one of its template's).
                LookUpEdit picked = new LookUpEdit();
                picked.EditValue = function;
                ConsoleJobs.Raise(form, "grdThermostatsView_cboFunction_EditValueChanged", picked);
                form.Close();
            }
            Assert.Equal(function, Convert.ToInt32(ConsoleJobs.Scalar("SELECT [FUNCTION] FROM WCS_THERMOSTAT_STATEBOX WHERE ID=@p0", followerWidget)));
            using (ConfigurationTemplateFunctions form = new ConfigurationTemplateFunctions(new System.Drawing.Size(1024, 768), MelvetoWCS_WidgetKind.Thermostat))
            {
                form.Show();
                Application.DoEvents();
                Globals.frmMessageWaiting.Hide();
                GridView thermostats = ConsoleJobs.Field<GridView>(form, "grdThermostatsView");
                Assert.Equal(function, Convert.ToInt32(thermostats.GetRowCellValue(RowOf(thermostats, "IdStateBox", followerWidget), "IdFunction")));
                form.Close();
            }
        }

        [UIFact]
        public void AThermostatFunctionPickedForTwoSelectedRowsInConfigurationTemplateFunctionsIsSavedForBoth()
        {
            ConsoleJobs.LogIn();
            FunctionPickedForTwoSelectedRowsIsSavedForBoth(MelvetoWCS_WidgetKind.Thermostat, Convert.ToInt32(ConsoleJobs.Scalar("SELECT MIN(ID) FROM KNOWN_DEVICES WHERE DEVICE_FAMILY=@p0", (int)DeviceFamily.Thermostat)),
                "WCS_THERMOSTAT_STATEBOX", "AB_THERMOSTAT", "''", "grdThermostatsView", "Thermostat ");
        }

        [UIFact]
        public void ADimmerFunctionPickedForTwoSelectedRowsInConfigurationTemplateFunctionsIsSavedForBoth()
        {
            ConsoleJobs.LogIn();
            FunctionPickedForTwoSelectedRowsIsSavedForBoth(MelvetoWCS_WidgetKind.Dimmer, Globals.IDMelvetoDALIGatewayDevice, "WCS_DALIGATEWAY_STATEBOX", "CHANNEL", "0", "grdDimmersView", "Dimmer ");
        }

        [UIFact]
        public void AFunctionTakenOffATemplateWidgetIsSavedAsNoFunction()
        {
            ConsoleJobs.LogIn();
            // A template and its room, each with a thermostat of the same function.
            int function = ConsoleJobs.Insert("INSERT INTO ADDRESS_FUNCTION (NAME, ID_CATEGORY, HIDDEN) VALUES (@p0, 100, 0)", Unique("Bedroom "));
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("P"), room = ConsoleJobs.NewRoom("Q");
            const string view = "INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL, TEMPLATE_DESCRIPTION, ASSOCIATED_ROOMS) VALUES (@p0, @p1, @p2, @p3)";
            int templateView = ConsoleJobs.Insert(view, template.ID, true, Unique("Template "), room.ID.ToString());
            int model = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MIN(ID) FROM KNOWN_DEVICES WHERE DEVICE_FAMILY=@p0", (int)DeviceFamily.Thermostat));
            const string device = "INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION) VALUES (@p0, @p1)";
            const string widget = "INSERT INTO WCS_THERMOSTAT_STATEBOX (ID_DEVICE, ID_CUSTOM_INTERFACE, AB_THERMOSTAT, [FUNCTION]) VALUES (@p0, @p1, '', @p2)";
            int[] widgets = { ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, "Thermostat " + template.NRoom), templateView, function),
                ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, "Thermostat " + room.NRoom), ConsoleJobs.Insert(view, room.ID, false, "", ""), function) };
            System.Collections.Generic.List<BIGCustomInterfaceDB> views;
            Assert.True(Globals.BigQuery.GetCustomInterfacesDBByWhereClause("CUSTOM_INTERFACE.ID = " + templateView, out views));

            // The template's function label set to "not assigned" (-1), then saved.
            using (MainForm main = new MainForm())
            {
                typeof(MainForm).GetField("_currentCustomInterface", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, views[0]);
                WCSAddressManager.FunctionOperationsPending.Clear();
                WCSAddressManager.FunctionOperationsPending.Add(new TemplateFunctionOperation(MelvetoWCS_WidgetKind.Thermostat, widgets[0], function, -1));
                typeof(MainForm).GetMethod("SaveFunctions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
                WCSAddressManager.FunctionOperationsPending.Clear();
            }
            Assert.All(widgets, w => Assert.Equal(-1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT [FUNCTION] FROM WCS_THERMOSTAT_STATEBOX WHERE ID=@p0", w))));
        }

        // A template with a function on its widget of the kind, followed by two rooms whose widgets
        // have none; both rows selected, the function picked in the list of the first.
        static void FunctionPickedForTwoSelectedRowsIsSavedForBoth(MelvetoWCS_WidgetKind kind, int model, string table, string column, string columnValue, string grid, string name)
        {
            int function = ConsoleJobs.Insert("INSERT INTO ADDRESS_FUNCTION (NAME, ID_CATEGORY, HIDDEN) VALUES (@p0, 100, 0)", Unique(name));
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("P"), first = ConsoleJobs.NewRoom("Q"), second = ConsoleJobs.NewRoom("R");
            const string view = "INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL, TEMPLATE_DESCRIPTION, ASSOCIATED_ROOMS) VALUES (@p0, @p1, @p2, @p3)";
            int templateView = ConsoleJobs.Insert(view, template.ID, true, Unique("Template "), first.ID + "," + second.ID);
            const string device = "INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION) VALUES (@p0, @p1)";
            string widget = "INSERT INTO " + table + " (ID_DEVICE, ID_CUSTOM_INTERFACE, " + column + ", [FUNCTION]) VALUES (@p0, @p1, " + columnValue + ", @p2)";
            ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, name + template.NRoom), templateView, function);
            int[] widgets = new[] { first, second }.Select(room => ConsoleJobs.Insert(widget, ConsoleJobs.Insert(device, model, name + room.NRoom), ConsoleJobs.Insert(view, room.ID, false, "", ""), -1)).ToArray();

            using (ConfigurationTemplateFunctions form = new ConfigurationTemplateFunctions(new System.Drawing.Size(1024, 768), kind))
            {
                form.Show();
                Application.DoEvents();
                Globals.frmMessageWaiting.Hide();
                GridView rowsView = ConsoleJobs.Field<GridView>(form, grid);
                int[] rows = widgets.Select(w => RowOf(rowsView, "IdStateBox", w)).OrderBy(r => r).ToArray();
                rowsView.FocusedRowHandle = rows[0];
                rowsView.SelectRow(rows[1]);
                Assert.Equal(rows, rowsView.GetSelectedRows());
                LookUpEdit picked = new LookUpEdit();
                picked.EditValue = function;
                ConsoleJobs.Raise(form, grid + "_cboFunction_EditValueChanged", picked);
                form.Close();
            }
            Assert.All(widgets, w => Assert.Equal(function, Convert.ToInt32(ConsoleJobs.Scalar("SELECT [FUNCTION] FROM " + table + " WHERE ID=@p0", w))));
        }

        [UIFact]
        public void AddressesGivenToTwoRoomsOfATemplateInConfigurationTemplateFunctionsFollowTheDuplicationRule()
        {
            ConsoleJobs.LogIn();
            // A template room whose light widget has a function, and two rooms that follow it.
            int function = ConsoleJobs.Insert("INSERT INTO ADDRESS_FUNCTION (NAME, ID_CATEGORY, HIDDEN) VALUES (@p0, 100, 0)", Unique("Entrance light "));
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("P");
            BIGEnvironmentDB first = ConsoleJobs.NewRoom("R");
            BIGEnvironmentDB second = ConsoleJobs.NewRoom("S");
            const string view = "INSERT INTO CUSTOM_INTERFACE (ID_ENVIRONMENT, VIRTUAL, TEMPLATE_DESCRIPTION, ASSOCIATED_ROOMS) VALUES (@p0, @p1, @p2, @p3)";
            int templateView = ConsoleJobs.Insert(view, template.ID, true, Unique("Template "), first.ID + "," + second.ID);
            const string widget = "INSERT INTO WCS_STATEBOX (ID_CUSTOM_INTERFACE, [FUNCTION], VISIBLE, ADDRESS_COMMAND) VALUES (@p0, @p1, 1, '')";
            ConsoleJobs.Insert(widget, templateView, function);
            int[] views = { ConsoleJobs.Insert(view, first.ID, false, "", ""), ConsoleJobs.Insert(view, second.ID, false, "", "") };
            int[] widgets = { ConsoleJobs.Insert(widget, views[0], function), ConsoleJobs.Insert(widget, views[1], function) };
            // The first room's light on the bus, in the address tree of the gateway instance.
            string instance = Guid.NewGuid().ToString();
            int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ISVARIABLE, DELETED, ACTIVE) VALUES ('1/4/1', @p0, 'Entrance light', 0, 0, 1)", instance);
            const string node = "INSERT INTO TREENODES (HANDLE, ID_ADDRESS, ID_PARENT_TREENODE, INSTANCEGUID, ISVARIABLE, NODE_NAME, FROM_ETS) VALUES (@p0, @p1, @p2, @p3, 0, @p4, 1)";
            int main = ConsoleJobs.Insert(node, 1, -1, DBNull.Value, instance, "Lights");
            int middle = ConsoleJobs.Insert(node, 4, -1, main, instance, "Entrances");
            ConsoleJobs.Insert(node, 1, address, middle, instance, "Entrance light");
            string column = function + "_Command";

            OnGatewayInstance(instance, () =>
            {
                using (ConfigurationTemplateFunctions form = new ConfigurationTemplateFunctions(new System.Drawing.Size(1024, 768), MelvetoWCS_WidgetKind.Address))
                {
                    form.Show();
                    Application.DoEvents();
                    Globals.frmMessageWaiting.Hide();
                    // Both rooms selected, the function's command cell of the first one clicked.
                    GridView rooms = ConsoleJobs.Field<GridView>(form, "grdAddressesView");
                    int[] rows = views.Select(v => RowOf(rooms, "ID_CI", v)).OrderBy(r => r).ToArray();
                    rooms.FocusedRowHandle = rows[0];
                    rooms.SelectRow(rows[1]);
                    Assert.Equal(rows, rooms.GetSelectedRows());
                    rooms.FocusedColumn = rooms.Columns.Cast<GridColumn>().Single(c => c.FieldName == column);
                    // The address picked for the first, the rule for the next ones (as offered: sub group +1).
                    ConsoleJobs.WhileModal(f => f is DuplicateObject, rule => ConsoleJobs.Find<SimpleButton>(rule, "btnConfirmation").PerformClick(), () =>
                        ConsoleJobs.WhileModal(f => f is AddressSelection, picker =>
                        {
                            TreeList tree = picker.Controls.OfType<TreeList>().Single();
                            TreeView shown = tree.Controls.OfType<TreeView>().Single();
                            shown.Nodes[0].Expand();
                            shown.Nodes[0].Nodes[0].Expand();
                            tree.FocusedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                            picker.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        }, () => typeof(ConfigurationTemplateFunctions).GetMethod("SetAddress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { rooms.FocusedColumn })));
                    form.Close();
                }
            });
            string[] saved = widgets.Select(w => Convert.ToString(ConsoleJobs.Scalar("SELECT ADDRESS_COMMAND FROM WCS_STATEBOX WHERE ID=@p0", w))).ToArray();
            Assert.Equal(new[] { "1/4/1", "1/4/2" }, saved.OrderBy(a => a));
            using (ConfigurationTemplateFunctions form = new ConfigurationTemplateFunctions(new System.Drawing.Size(1024, 768), MelvetoWCS_WidgetKind.Address))
            {
                form.Show();
                Application.DoEvents();
                Globals.frmMessageWaiting.Hide();
                GridView rooms = ConsoleJobs.Field<GridView>(form, "grdAddressesView");
                Assert.Equal(saved, views.Select(v => Convert.ToString(rooms.GetRowCellValue(RowOf(rooms, "ID_CI", v), column))));
                form.Close();
            }
        }

        [UIFact]
        public void AByMeThermostatAddedInConfigurationByMeIsReadBackWithItsNeutralZone()
        {
            ConsoleJobs.LogIn();
            // The By-me thermostat model of the data bank.
            if (Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM KNOWN_DEVICES WHERE MANUFACTURER='MELVETO' AND DEVICE_FAMILY=@p0 AND MANUFACTURER_SYSTEM=@p1 AND DEVICE_TYPE=999999", (int)DeviceFamily.Thermostat, (int)ManufacturerSystem.Melveto_ByMe)) == 0)
            {
                ConsoleJobs.Insert("INSERT INTO KNOWN_DEVICES (MANUFACTURER, VENDOR, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, DEVICE_DESCRIPTION, USERDEFINED) VALUES ('MELVETO', 'MELVETO', @p0, @p1, 999999, 'By-me thermostat', 0)",
                    (int)DeviceFamily.Thermostat, (int)ManufacturerSystem.Melveto_ByMe);
                ConsoleJobs.LogIn();
            }
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int device = -1;
            OnGatewayInstance(instance, () =>
            {
                using (ConfigurationByMe form = new ConfigurationByMe(new System.Drawing.Size(1024, 768)))
                {
                    form.Show();
                    Application.DoEvents();
                    Globals.frmMessageWaiting.Hide();
                    ConsoleJobs.Raise(form, "btnNew_Click");
                    device = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MAX(ID) FROM DEVICES WHERE INSTANCEGUID=@p0", instance));
                    Assert.Equal(Globals.IDMelvetoByMeThermostat, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_MELVETO_DEVICE FROM DEVICES WHERE ID=@p0", device)));
                    // The new one is listed; its neutral zone ticked there is saved at once.
                    GridView thermostats = ConsoleJobs.Field<GridView>(form, "grdByMeThermostatView");
                    thermostats.FocusedRowHandle = RowOf(thermostats, "Id", device);
                    Assert.True(thermostats.FocusedRowHandle >= 0);
                    Assert.Equal("Nuovo", thermostats.GetRowCellValue(thermostats.FocusedRowHandle, ConsoleJobs.Field<GridColumn>(form, "grdByMeThermostats_Col_DeviceDescription")));
                    ConsoleJobs.Raise(form, "GrdByMeThermostats_chkNeutralZone_EditValueChanging", null, new ChangingEventArgs(false, true));
                    form.Close();
                }
            });
            Assert.Equal(true, ConsoleJobs.Scalar("SELECT THERMOSTATA_NEUTRALZONE FROM DEVICES WHERE ID=@p0", device));
            using (ConfigurationByMe form = new ConfigurationByMe(new System.Drawing.Size(1024, 768)))
            {
                form.Show();
                Application.DoEvents();
                Globals.frmMessageWaiting.Hide();
                GridView thermostats = ConsoleJobs.Field<GridView>(form, "grdByMeThermostatView");
                Assert.Equal(true, thermostats.GetRowCellValue(RowOf(thermostats, "Id", device), "NeutralZone"));
                form.Close();
            }
        }

        [UIFact]
        public void AByMeThermostatsDescriptionGivenAfterAnEmptyOneInConfigurationByMeIsSaved()
        {
            ConsoleJobs.LogIn();
            if (Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM KNOWN_DEVICES WHERE MANUFACTURER='MELVETO' AND DEVICE_FAMILY=@p0 AND MANUFACTURER_SYSTEM=@p1 AND DEVICE_TYPE=999999", (int)DeviceFamily.Thermostat, (int)ManufacturerSystem.Melveto_ByMe)) == 0)
            {
                ConsoleJobs.Insert("INSERT INTO KNOWN_DEVICES (MANUFACTURER, VENDOR, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, DEVICE_DESCRIPTION, USERDEFINED) VALUES ('MELVETO', 'MELVETO', @p0, @p1, 999999, 'By-me thermostat', 0)",
                    (int)DeviceFamily.Thermostat, (int)ManufacturerSystem.Melveto_ByMe);
                ConsoleJobs.LogIn();
            }
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            string description = Unique("Hall ");
            int device = -1;
            OnGatewayInstance(instance, () =>
            {
                using (ConfigurationByMe form = new ConfigurationByMe(new System.Drawing.Size(1024, 768)))
                {
                    form.Show();
                    Application.DoEvents();
                    Globals.frmMessageWaiting.Hide();
                    ConsoleJobs.Raise(form, "btnNew_Click");
                    device = Convert.ToInt32(ConsoleJobs.Scalar("SELECT MAX(ID) FROM DEVICES WHERE INSTANCEGUID=@p0", instance));
                    GridView thermostats = ConsoleJobs.Field<GridView>(form, "grdByMeThermostatView");
                    GridColumn column = ConsoleJobs.Field<GridColumn>(form, "grdByMeThermostats_Col_DeviceDescription");
                    thermostats.FocusedRowHandle = RowOf(thermostats, "Id", device);
                    Assert.True(thermostats.FocusedRowHandle >= 0);
                    thermostats.FocusedColumn = column;
                    // The description cell emptied, then given a name.
                    ConsoleJobs.Raise(form, "grdByMeThermostatsView_CellValueChanged", thermostats, new DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs(thermostats.FocusedRowHandle, column, null));
                    ConsoleJobs.Raise(form, "grdByMeThermostatsView_CellValueChanged", thermostats, new DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs(thermostats.FocusedRowHandle, column, description));
                    form.Close();
                }
            });
            Assert.Equal(description, ConsoleJobs.Scalar("SELECT DESCRIPTION FROM DEVICES WHERE ID=@p0", device));
        }
    }
}

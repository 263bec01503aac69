using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // Supervision jobs of the WCS console (037): the popups of a room's devices and of groups of
    // them (master functions), which send values through the BIGServer3 stand-in and show the values
    // it reports; the room state; the alarms and their sound. The popups are opened as the room
    // view's boxes open them on a click (the boxes themselves can't be built here: see the report).
    public class SupervisionJobsTests : IDisposable
    {
        // The thermostat popup sets its thread's culture to the user's language: put back for the
        // tests that follow on this thread.
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }

        static BIGDeviceDB Device(int id)
        {
            BIGDeviceDB device;
            Assert.True(Globals.BigQuery.GetDeviceByID(id, out device));
            return device;
        }

        // A group (master function) of the given devices, each on the given channel/output.
        static BIGMasterFunctionDB NewGroup(MasterFunctionKind kind, int doubleThermostat, int daliChannel, int blindOutputs, params int[] devices)
        {
            int id = ConsoleJobs.Insert("INSERT INTO MASTER_FUNCTIONS (NAME, KIND, NEUTRAL_AREA) VALUES (@p0, @p1, 0)", "Group " + Guid.NewGuid().ToString("N").Substring(0, 8), (int)kind);
            foreach (int device in devices)
                ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_OBJECTS (ID_MASTERFUNCTION, ID_DEVICE, DOUBLE_THERMOSTAT, DALIGATEWAY_CHANNEL, BLINDSHUTTERACTUATOR_OUTPUT) VALUES (@p0, @p1, @p2, @p3, @p4)",
                    id, device, doubleThermostat, daliChannel, blindOutputs);
            BIGMasterFunctionDB group;
            Assert.True(Globals.BigQuery.GetMasterFunctionsByID(id, out group));
            return group;
        }

        // The popup shown modal as the box's click shows it, worked while open, then closed.
        static void ShowDialog(Form popup, Action<Form> work)
        {
            ConsoleJobs.WhileModal(f => f == popup, f => { work(f); f.Close(); }, () => popup.ShowDialog());
        }

        [UIFact]
        public void AThermostatSetpointSetInThePopupReachesTheServer()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("T");
            string instance;
            ConsoleJobs.NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance, 7, "3/1/10", "ThermostatPID_SetpointConfortWinter");

            // The room's thermostat as the room view finds it.
            List<BIGDeviceDB> thermostats;
            Assert.True(Globals.BigQuery.GetDevicesByIDEnvironmentAndDeviceFamily(room.ID, DeviceFamily.Thermostat, out thermostats));
            BIGDeviceDB thermostat = Assert.Single(thermostats);
            using (ThermostatPopup popup = new ThermostatPopup("", room, ref thermostat))
            {
                popup.Show();
                Application.DoEvents();
                // Typed in the popup's language.
                ConsoleJobs.Enter(popup, "txtSetpointComfort", 21.5.ToString(CultureInfo.CurrentCulture), "txtSetpointStandby");
                Assert.Equal("21.5", ConsoleJobs.ServerValue(instance, "3/1/10"));
                popup.Close();
            }
        }

        [UIFact]
        public void ASetpointTypedWithADotInACommaLanguageReachesTheServerAsTyped()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("D");
            string instance;
            BIGDeviceDB thermostat = Device(ConsoleJobs.NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance,
                7, "3/5/10", "ThermostatPID_SetpointConfortWinter", 8, "3/5/11", "ThermostatPID_SetpointStandbyWinter"));
            using (ThermostatPopup popup = new ThermostatPopup("", room, ref thermostat))
            {
                popup.Show();
                Application.DoEvents();
                // The user's language (Italian) writes a comma; the operator types a dot.
                Assert.Equal(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                ConsoleJobs.Enter(popup, "txtSetpointComfort", "21.5", "txtSetpointStandby");
                Assert.Equal("21.5", ConsoleJobs.ServerValue(instance, "3/5/10"));
                ConsoleJobs.Enter(popup, "txtSetpointStandby", "18.5", "txtSetpointComfort");
                Assert.Equal("18.5", ConsoleJobs.ServerValue(instance, "3/5/11"));
                popup.Close();
            }
        }

        [UIFact]
        public void ASetpointThePopupCannotSendGetsItsMessage()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("E");
            string instance;
            // The thermostat has a comfort setpoint address and no standby one.
            BIGDeviceDB thermostat = Device(ConsoleJobs.NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance, 7, "3/4/10", "ThermostatPID_SetpointConfortWinter"));
            using (ThermostatPopup popup = new ThermostatPopup("", room, ref thermostat))
            {
                popup.Show();
                Application.DoEvents();
                Control comfort = ConsoleJobs.Find<Control>(popup, "txtSetpointComfort");
                Control standby = ConsoleJobs.Find<Control>(popup, "txtSetpointStandby");
                popup.ActiveControl = comfort;
                comfort.Text = "warm";
                Assert.Contains("non corretto", ConsoleJobs.MessageOf(() => popup.ActiveControl = standby));
                Assert.Equal("", comfort.Text);
                standby.Text = 18.ToString(CultureInfo.CurrentCulture);
                Assert.Contains("non esiste un indirizzo", ConsoleJobs.MessageOf(() => popup.ActiveControl = comfort));
                string value;
                Assert.False(Globals.BIGSrv3.GetAddressValue(instance, "3/4/10", out value));
                popup.Close();
            }
        }

        [UIFact]
        public void ATemperatureTheServerReportsShowsInTheThermostatPopup()
        {
            ConsoleJobs.LogIn();
            // As the main window's load: the server passes on updates of addresses outside the
            // user's tree too (the addresses this test writes came after the login).
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("R");
            string instance;
            BIGDeviceDB thermostat = Device(ConsoleJobs.NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance, 1, "3/2/1", "ThermostatPID_ActualTemperature"));
            // The main window, not shown (its load stops at the hardware-key check): its handler of
            // the server's "address updated" event takes the server's updates to the open popups.
            using (MainForm main = new MainForm())
            using (ThermostatPopup popup = new ThermostatPopup("", room, ref thermostat))
            {
                popup.Show();
                Application.DoEvents();
                // The thermostat reports 22.5 °C.
                long id;
                Globals.BIGSrv3.Refresh(instance, "3/2/1", "22.5", 0, "DPT9.001", out id, BIGServer3.Priority.prLow, "");
                MethodInfo updated = typeof(MainForm).GetMethod("BigSrv3EventSink_OnEventAddressUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
                Control current = ConsoleJobs.Find<Control>(popup, "txtCurrentTemperature");
                ConsoleJobs.Wait(() => current.Text != "", () => updated.Invoke(main, null));
                Assert.Equal(22.5, double.Parse(current.Text, CultureInfo.CurrentCulture));
                popup.Close();
            }
        }

        [UIFact]
        public void ABlindCommandFromItsPopupReachesTheServer()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("B");
            string instance;
            int id = ConsoleJobs.NewDevice(room, Globals.IDMelvetoBlindShutterActuatorDevice, out instance,
                1, "4/1/1", "BlindShutterPID_OutputA_MoveUpDown", 2, "4/1/2", "BlindShutterPID_OutputA_MoveToPositionHeight");
            MelvetoWCS_BlindShutterActuatorOutput output = MelvetoWCS_BlindShutterActuatorOutput.A;
            BIGAddressDB upDown, height;
            Assert.True(Globals.BigQuery.GetBlindShutterActuatorChannelMoveUpDownAddress(id, output, out upDown));
            Assert.True(Globals.BigQuery.GetBlindShutterActuatorChannelMoveToPositionHeightAddress(id, output, out height));

            // What the blind's box hands its popup on a click.
            using (BlindShutterActuatorPopup popup = new BlindShutterActuatorPopup("Blind " + room.NRoom))
            {
                popup.Device = Device(id);
                popup.Output = output;
                popup.HeightAddress = height;
                popup.UpDownAddress = upDown;
                ShowDialog(popup, open =>
                {
                    ConsoleJobs.Find<SimpleButton>(open, "btnDown").PerformClick();
                    TrackBarControl bar = ConsoleJobs.Find<TrackBarControl>(open, "trackBarHeight");
                    bar.EditValue = 40;
                    ConsoleJobs.Raise(open, "trackBarHeight_MouseUp", bar, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                });
            }
            Assert.Equal("1", ConsoleJobs.ServerValue(instance, "4/1/1"));
            Assert.Equal("40", ConsoleJobs.ServerValue(instance, "4/1/2"));
        }

        [UIFact]
        public void AGroupOfBlindsSentDownFromItsPopupIsQueuedForTheServiceForEachBlind()
        {
            ConsoleJobs.LogIn();
            string[] addresses = { "4/2/1", "4/3/1" };
            int[] devices = addresses.Select(address =>
            {
                string instance;
                return ConsoleJobs.NewDevice(ConsoleJobs.NewRoom("H"), Globals.IDMelvetoBlindShutterActuatorDevice, out instance, 1, address, "BlindShutterPID_OutputA_MoveUpDown");
            }).ToArray();
            // Output A: bit 0 of the group objects' outputs.
            BIGMasterFunctionDB group = NewGroup(MasterFunctionKind.All, -1, -1, 1, devices);

            // What the group's box opens on a click.
            List<string> acknowledged = ConsoleJobs.Acknowledged("RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED=", () =>
            {
                using (BlindShutterActuatorPopup popup = new BlindShutterActuatorPopup(ref group))
                {
                    Assert.False(popup.ClosedOnConstructor);
                    ShowDialog(popup, open => ConsoleJobs.Find<SimpleButton>(open, "btnDown").PerformClick());
                }
            });
            Assert.Contains(acknowledged, a => a.StartsWith("RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED="));
            foreach (string address in addresses)
                Assert.Equal("1", Convert.ToString(ConsoleJobs.Scalar("SELECT VALUE FROM FAILED_BUS_OPERATION WHERE ID_MASTERFUNCTION = @p0 AND ADDRESS = @p1", group.ID, address)));
        }

        [UIFact]
        public void ADALIChannelSwitchedAndDimmedInItsPopupReachesTheServer()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("D");
            string instance;
            int id = ConsoleJobs.NewDevice(room, Globals.IDMelvetoDALIGatewayDevice, out instance,
                1, "5/1/1", "DALIGatewayPID_ChannelA_OnOff", 2, "5/1/2", "DALIGatewayPID_ChannelA_SetBrightnessValue");
            MelvetoWCS_DALIGatewayChannel channel = MelvetoWCS_DALIGatewayChannel.A;
            BIGAddressDB onOff, brightness;
            Assert.True(Globals.BigQuery.GetDALIGatewayChannelOnOffAddress(id, channel, out onOff));
            Assert.True(Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(id, channel, out brightness));

            // What the channel's box hands its popup on a click.
            using (DALIGatewayPopup popup = new DALIGatewayPopup("DALI " + room.NRoom))
            {
                popup.Channel = channel;
                popup.OnOffCommand = Globals.BigQuery.Address2Address(instance, onOff.Address, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
                popup.SetBrightnessValue = brightness;
                ShowDialog(popup, open =>
                {
                    open.Controls.OfType<Button>().Single(b => b.Text == "ON").PerformClick();
                    TrackBar bar = open.Controls.OfType<TrackBar>().Single();
                    bar.Value = 70;
                    typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                });
            }
            Assert.Equal("1", ConsoleJobs.ServerValue(instance, "5/1/1"));
            Assert.Equal("70", ConsoleJobs.ServerValue(instance, "5/1/2"));
        }

        [UIFact]
        public void AGroupOfDALIChannelsSwitchedOnInItsPopupReachesTheServerForEachChannel()
        {
            ConsoleJobs.LogIn();
            string[] instances = new string[2];
            int[] devices = new int[2];
            for (int i = 0; i < 2; i++)
                devices[i] = ConsoleJobs.NewDevice(ConsoleJobs.NewRoom("G"), Globals.IDMelvetoDALIGatewayDevice, out instances[i], 1, "5/2/1", "DALIGatewayPID_ChannelA_OnOff");
            // The group's objects name their channels as a bit mask, as the configuration saves them.
            BIGMasterFunctionDB group = NewGroup(MasterFunctionKind.All, -1, 1 << (int)MelvetoWCS_DALIGatewayChannel.A, -1, devices);

            // What the group's box opens on a click.
            using (DALIGatewayPopup popup = new DALIGatewayPopup(ref group))
                ShowDialog(popup, open => open.Controls.OfType<Button>().Single(b => b.Text == "ON").PerformClick());
            Assert.Equal("1", ConsoleJobs.ServerValue(instances[0], "5/2/1"));
            Assert.Equal("1", ConsoleJobs.ServerValue(instances[1], "5/2/1"));
        }

        [UIFact]
        public void TheMasterValuePopupSavesTheGroupSetpointAndAsksTheServiceToRunIt()
        {
            ConsoleJobs.LogIn();
            // A group of a room's thermostat.
            string instance;
            int thermostat = ConsoleJobs.NewDevice(ConsoleJobs.NewRoom("M"), Globals.IDMelvetoThermostatDevice, out instance, 7, "3/3/10", "ThermostatPID_SetpointConfortWinter");
            BIGMasterFunctionDB group = NewGroup(MasterFunctionKind.Thermostat, 0, -1, -1, thermostat);

            string expected = "RESERVED_WCS_MASTERFUNCTION_EXECUTE=" + group.ID + "|";
            List<string> acknowledged = ConsoleJobs.Acknowledged(expected, () =>
            {
                using (MasterValuePopup popup = new MasterValuePopup(ref group))
                {
                    popup.Show();
                    Application.DoEvents();
                    ConsoleJobs.Enter(popup, "txtSetpointComfortWinterMaster", 23.5.ToString(CultureInfo.CurrentCulture), "txtSetpointStandbyWinterMaster");
                    ConsoleJobs.Find<SimpleButton>(popup, "btnExecute").PerformClick();
                }
            });
            Assert.EndsWith("|Administrator", Assert.Single(acknowledged, a => a.StartsWith(expected)));
            Assert.Equal("23.5", ConsoleJobs.Scalar("SELECT DEFAULTVALUE FROM MASTERFUNCTION_DEFAULTS WHERE ID_MASTERFUNCTION = @p0 AND NAME = @p1", group.ID, MelvetoWCS.DefaultSetpointComfortWinter));
        }

        [UIFact]
        public void TheMasterValuePopupShowsANeutralZoneDifferenceInFahrenheitAsADifference()
        {
            ConsoleJobs.LogIn();
            // A group with neutral zone whose comfort setpoints are 20 and 24 degrees Celsius.
            int id = ConsoleJobs.Insert("INSERT INTO MASTER_FUNCTIONS (NAME, KIND, NEUTRAL_AREA) VALUES (@p0, @p1, 1)", "Group " + Guid.NewGuid().ToString("N").Substring(0, 8), (int)MasterFunctionKind.OfflineExternal);
            ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_DEFAULTS (ID_MASTERFUNCTION, NAME, DEFAULTVALUE) VALUES (@p0, @p1, '20.0')", id, MelvetoWCS.DefaultSetpointComfortWinter);
            ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_DEFAULTS (ID_MASTERFUNCTION, NAME, DEFAULTVALUE) VALUES (@p0, @p1, '24.0')", id, MelvetoWCS.DefaultSetpointComfortSummer);
            BIGMasterFunctionDB group;
            Assert.True(Globals.BigQuery.GetMasterFunctionsByID(id, out group));

            string[] none = new string[0];
            string unit = BIG.Static.DB.GetDatabaseParameter(TestDatabase.ConnectionString, "SETTINGS", none, none, "NAME", "ThermostatUnit", "VALUE", "0", true);
            BIG.Static.DB.SetDatabaseParameter(TestDatabase.ConnectionString, "SETTINGS", none, none, "NAME", "ThermostatUnit", "VALUE", "1");
            try
            {
                using (MasterValuePopup popup = new MasterValuePopup(ref group))
                {
                    popup.Show();
                    Application.DoEvents();
                    // Half of the 4 degree gap is 2 degrees Celsius, 3.6 degrees Fahrenheit, around 71.6 F.
                    Assert.Equal(3.6.ToString("##.0"), ConsoleJobs.Field<TextEdit>(popup, "txtNeutralZoneComfortDiff").Text);
                    Assert.Equal(71.6.ToString("##.0"), ConsoleJobs.Field<TextEdit>(popup, "txtNeutralZoneComfort").Text);
                }
            }
            finally
            {
                BIG.Static.DB.SetDatabaseParameter(TestDatabase.ConnectionString, "SETTINGS", none, none, "NAME", "ThermostatUnit", "VALUE", unit);
            }
        }

        [UIFact]
        public void TheRoomStateSetInItsFormIsThereWhenItIsOpenedAgain()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("S");
            using (RoomState form = new RoomState(room))
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<CheckButton>(form, "btnRoomToClean").Checked = true;
                ConsoleJobs.Find<CheckButton>(form, "btnFrigobarToControl").Checked = true;
                ConsoleJobs.Find<Control>(form, "mmeNotesForStaff").Text = "Change the towels";
                ConsoleJobs.Find<SimpleButton>(form, "btnOk").PerformClick();
            }
            BIGEnvironmentDB again;
            Assert.True(Globals.BigQuery.GetEnvironmentByID(room.ID, out again));
            using (RoomState form = new RoomState(again))
            {
                form.Show();
                Application.DoEvents();
                Assert.True(ConsoleJobs.Find<CheckButton>(form, "btnRoomToClean").Checked);
                Assert.False(ConsoleJobs.Find<CheckButton>(form, "btnRoomOK").Checked);
                Assert.True(ConsoleJobs.Find<CheckButton>(form, "btnFrigobarToControl").Checked);
                Assert.Equal("Change the towels", ConsoleJobs.Find<Control>(form, "mmeNotesForStaff").Text);
                form.Close();
            }
        }

        // An alarm of a rule of its own type, raised in the room; the ID of its row.
        static int NewAlarm(BIGEnvironmentDB room, out int rule)
        {
            int type = ConsoleJobs.Insert("INSERT INTO TYPE_ALARM (DESCRIPTION, MESSAGE, MESSAGE_SOLUTION, LEVEL) VALUES (@p0, @p1, @p2, 1)", "Flood", "Water on the floor", "Close the main valve");
            rule = ConsoleJobs.Insert("INSERT INTO BIGLOGICS (DESCRIPTION, ID_TYPEALARM, ACTIVE, DELETED) VALUES (@p0, @p1, 1, 0)", "Flood " + room.NRoom, type);
            return ConsoleJobs.Insert("INSERT INTO BIGLOGICS_LOG (DESCRIPTION, ID_BIGLOGIC, ID_ENVIRONMENT, ID_TYPEALARM, STATE, TIMESTAMP) VALUES (@p0, @p1, @p2, @p3, 0, GETDATE())",
                "Flood in " + room.NRoom, rule, room.ID, type);
        }

        [UIFact]
        public void AnAlarmWrittenToTheDatabaseShowsInItsDetailAndIsPostponedWithANote()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("A");
            int rule;
            BIGLogicLogDB alarm;
            Assert.True(Globals.BigQuery.GetBIGLogicLogByID(NewAlarm(room, out rule), out alarm));
            using (AlarmDetail form = new AlarmDetail(alarm))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal("Flood in " + room.NRoom, form.Text);
                Assert.Equal("Water on the floor", ConsoleJobs.Find<Control>(form, "lblMessage").Text);
                Assert.Equal("Close the main valve", ConsoleJobs.Find<Control>(form, "lblMessageSolution").Text);
                Assert.Equal("Room " + room.NRoom, ConsoleJobs.Find<Control>(form, "lblEnvironment").Text);
                ConsoleJobs.Find<Control>(form, "txtNote").Text = "Plumber called";
                ConsoleJobs.Find<SimpleButton>(form, "btnReminderLater").PerformClick();
                Assert.Equal(1, form.ActionClosing);
            }
            Assert.Equal((long)BIGLogicLogState.Seem, Convert.ToInt64(ConsoleJobs.Scalar("SELECT STATE FROM BIGLOGICS_LOG WHERE ID = @p0", alarm.ID)));
            Assert.Equal("Plumber called", ConsoleJobs.Scalar("SELECT NOTES FROM BIGLOGICS_LOG WHERE ID = @p0", alarm.ID));
        }

        // The alarm lists show each alarm type's own image in their icon column, also when a type
        // listed before it has none.
        [UIFact]
        public void TheAlarmListsShowATypesOwnIconWhenATypeBeforeItHasNone()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            BIGImageDB image = new BIGImageDB(ref Globals.BigLogger, TestDatabase.ConnectionString, false) { Name = "Alarm icon", Format = "" };
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(7, 5))
                image.SetByteArray(Conversion.ConvertImageToByte(bitmap));
            image.CalculateHashCode();
            Assert.True(image.SaveChanges("Administrator"));
            ConsoleJobs.Insert("INSERT INTO TYPE_ALARM (DESCRIPTION, MESSAGE, MESSAGE_SOLUTION, LEVEL) VALUES ('No icon', '', '', 1)");
            int type = ConsoleJobs.Insert("INSERT INTO TYPE_ALARM (DESCRIPTION, MESSAGE, MESSAGE_SOLUTION, LEVEL, ID_IMAGEON) VALUES ('Smoke', '', '', 1, @p0)", image.ID);

            using (MainForm main = new MainForm())
            {
                // The alarm tables of the window's data set, as its login adds them.
                System.Data.DataSet data = ConsoleJobs.Field<System.Data.DataSet>(main, "_mDataSet");
                System.Data.DataTable active = data.Tables.Add(Globals.NameDataSetActiveAlarmMessageList);
                foreach (string column in new[] { "Guid", "Icon", "Timestamp", "Location", "Event", "Priority", "BIGTypeAlarmDB" })
                    active.Columns.Add(column, column == "Icon" || column == "BIGTypeAlarmDB" ? typeof(int) : typeof(string));
                System.Data.DataTable archived = data.Tables.Add(Globals.NameDataSetNotActiveAlarmMessageList);
                foreach (string column in new[] { "Guid", "Icon", "Timestamp", "Location", "Event", "TimestampSolution", "Username", "Pcname", "Priority", "ToDelete" })
                    archived.Columns.Add(column, column == "Icon" ? typeof(int) : column == "ToDelete" ? typeof(bool) : typeof(string));
                DevExpress.Utils.ImageCollection icons = ConsoleJobs.Field<DevExpress.Utils.ImageCollection>(main, "grdActiveNotActiveIconImageCollection");
                foreach (string list in new[] { "btnActiveAlarmMessageList_Click", "btnNotActiveAlarmMessageList_Click" })
                {
                    ConsoleJobs.Raise(main, list);
                    string grid = list == "btnActiveAlarmMessageList_Click" ? "grdActiveAlarmMessageGridView" : "grdNotActiveAlarmMessageGridView";
                    var editor = (DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox)ConsoleJobs.Field<DevExpress.XtraGrid.Views.Grid.GridView>(main, grid).Columns[1].ColumnEdit;
                    DevExpress.XtraEditors.Controls.ImageComboBoxItem item = editor.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().Single(i => Convert.ToInt32(i.Value) == type);
                    Assert.InRange(item.ImageIndex, 0, icons.Images.Count - 1);
                    Assert.Equal(new System.Drawing.Size(7, 5), icons.Images[item.ImageIndex].Size);
                }
            }
        }

        // A WAV of a few silent samples, as the sounds table holds them.
        static MemoryStream SilentWav()
        {
            MemoryStream wav = new MemoryStream();
            BinaryWriter w = new BinaryWriter(wav);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 16); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(16); w.Write(new byte[16]);
            wav.Position = 0;
            return wav;
        }

        // The rule's notification has a sound, which is playing (repeating, a pause of an hour);
        // the ends of its repeats that it reports go to ended.
        static AlarmSoundNotification PlayingSound(int rule, BIGLogicLogDB alarm, List<int> ended)
        {
            int notification = ConsoleJobs.Insert("INSERT INTO NOTIFICATIONS (NAME, WITHAUDIO, SYSTEMDEFINED) VALUES (@p0, 1, 0)", "Sound " + rule);
            ConsoleJobs.Insert("INSERT INTO NOTIFICATION_RELATIONS (ID_NOTIFICATION, OBJECTID, OBJECTKIND) VALUES (@p0, @p1, @p2)", notification, rule, (int)NotificationObjectKind.LogicTrue);
            AlarmSoundNotification sound = new AlarmSoundNotification(alarm.IDTypeAlarm, 1000, 3600, SilentWav());
            sound.OnEndRepeat += type => { lock (ended) ended.Add(type); };
            if (Globals.AlarmAudio == null)
                Globals.AlarmAudio = new System.Collections.Hashtable();
            Globals.AlarmAudio[alarm.IDTypeAlarm] = sound;
            return sound;
        }

        [UIFact]
        public void ResolvingAnAlarmInItsDetailTellsTheServiceAndStopsItsSound()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("L");
            int rule;
            BIGLogicLogDB alarm;
            Assert.True(Globals.BigQuery.GetBIGLogicLogByID(NewAlarm(room, out rule), out alarm));
            List<int> ended = new List<int>();
            AlarmSoundNotification sound = PlayingSound(rule, alarm, ended);
            try
            {
                string expected = "RESERVED_ALARM_SOLVED=" + alarm.ID + "|" + rule + "|Administrator|Valve closed|";
                List<string> acknowledged = ConsoleJobs.Acknowledged(expected, () =>
                {
                    using (AlarmDetail form = new AlarmDetail(alarm))
                    {
                        form.Show();
                        Application.DoEvents();
                        ConsoleJobs.Find<Control>(form, "txtNote").Text = "Valve closed";
                        ConsoleJobs.Find<SimpleButton>(form, "btnResolveAlarm").PerformClick();
                        Assert.Equal(2, form.ActionClosing);
                    }
                });
                Assert.Contains(acknowledged, a => a.StartsWith(expected));
                lock (ended)
                    Assert.Equal(new[] { alarm.IDTypeAlarm }, ended);
            }
            finally
            {
                sound.DetachAllAlarm();
                Globals.AlarmAudio.Remove(alarm.IDTypeAlarm);
            }
        }

        // Another user solved the alarm meanwhile: the form says so, and the sound stops for every
        // alarm of its type that shares it, not only for this one.
        [UIFact]
        public void ResolvingAnAlarmAnotherUserSolvedStopsAllItsSoundWithTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("S");
            int rule;
            BIGLogicLogDB alarm;
            Assert.True(Globals.BigQuery.GetBIGLogicLogByID(NewAlarm(room, out rule), out alarm));
            List<int> ended = new List<int>();
            AlarmSoundNotification sound = PlayingSound(rule, alarm, ended);
            sound.AttachAlarm();
            try
            {
                ConsoleJobs.Scalar("UPDATE BIGLOGICS_LOG SET STATE = @p0 WHERE ID = @p1", (int)BIGLogicLogState.Solved, alarm.ID);
                using (AlarmDetail form = new AlarmDetail(alarm))
                {
                    form.Show();
                    Application.DoEvents();
                    Assert.Contains("già stato risolto", ConsoleJobs.MessageOf(() => ConsoleJobs.Find<SimpleButton>(form, "btnResolveAlarm").PerformClick()));
                    Assert.Equal(3, form.ActionClosing);
                }
                lock (ended)
                    Assert.Equal(new[] { alarm.IDTypeAlarm }, ended);
            }
            finally
            {
                sound.DetachAllAlarm();
                Globals.AlarmAudio.Remove(alarm.IDTypeAlarm);
            }
        }

        [UIFact]
        public void AnAlarmOfARuleNoLongerThereIsArchivedWithTheFormsMessage()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("X");
            int rule;
            BIGLogicLogDB alarm;
            Assert.True(Globals.BigQuery.GetBIGLogicLogByID(NewAlarm(room, out rule), out alarm));
            ConsoleJobs.Scalar("DELETE FROM BIGLOGICS WHERE ID = @p0", rule);
            AlarmDetail form = new AlarmDetail(alarm);
            Assert.Contains("eliminata", ConsoleJobs.MessageOf(() => form.Show()));
            Assert.Equal(3, form.ActionClosing);
            Assert.Equal((long)BIGLogicLogState.Solved, Convert.ToInt64(ConsoleJobs.Scalar("SELECT STATE FROM BIGLOGICS_LOG WHERE ID = @p0", alarm.ID)));
        }

        [UIFact]
        public void TheArchivedDetailOfAnAlarmOfARuleNoLongerThereShowsItsTypesMessagesAndItsRoom()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("Y");
            int rule;
            BIGLogicLogDB alarm;
            Assert.True(Globals.BigQuery.GetBIGLogicLogByID(NewAlarm(room, out rule), out alarm));
            ConsoleJobs.Scalar("DELETE FROM BIGLOGICS WHERE ID = @p0", rule);
            using (AlarmDetail form = new AlarmDetail(alarm, "Plumber called"))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal("Water on the floor", ConsoleJobs.Find<Control>(form, "lblMessage").Text);
                Assert.Equal("Close the main valve", ConsoleJobs.Find<Control>(form, "lblMessageSolution").Text);
                Assert.Equal("Room " + room.NRoom, ConsoleJobs.Find<Control>(form, "lblEnvironment").Text);
            }
        }
    }
}

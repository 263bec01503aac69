using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using Melveto.WCS.Package;
using Melveto.WCSComponents;
using Xunit;

namespace BIG.Tests
{
    // The room view of the WCS console (037): a room opened from its tile in the zones view shows
    // its state boxes, made by the console the first time the room is opened (its page and the
    // boxes of the room's addresses and devices), with the values the BIGServer3 stand-in reports;
    // a click on a box sends its command or opens the popup of its device.
    public class RoomDetailJobsTests : IDisposable
    {
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }

        // A device of a known model in the room, with one group address per property, given as
        // (property number, group address, the model's name of the property) triples; its ID.
        static int NewDevice(BIGEnvironmentDB room, int known, out string instance, params object[] properties)
        {
            instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int device = ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID) VALUES (@p0, @p1, @p2)", known, "Device " + room.NRoom, instance);
            for (int i = 0; i < properties.Length; i += 3)
            {
                int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT) VALUES (@p0, @p1)", properties[i + 2], "DPT5.001");
                ConsoleJobs.Insert("INSERT INTO MELVETO_DEVICE_DEVICE_KIND (DESCRIPTION, ID_DEVICE_KIND, ID_MELVETO_DEVICE, PROPERTY_IDENTIFICATION, FROMDATABANK) VALUES (@p0, @p1, @p2, @p3, 1)", properties[i + 2], kind, known, properties[i]);
                int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ACTIVE, DELETED) VALUES (@p0, @p1, @p2, @p3, 1, 0)", properties[i + 1], instance, properties[i + 2], kind);
                ConsoleJobs.Insert("INSERT INTO ADDRESSES_DEVICES (ID_ADDRESS, ID_DEVICE, PROPERTY_IDENTIFICATION, SEND_FLAG) VALUES (@p0, @p1, @p2, 1)", address, device, properties[i]);
            }
            // Put in the room as the configuration puts it (with its addresses).
            BIGEnvironmentDeviceDB relation;
            Assert.True(Globals.BigQuery.AddEnvironmentDeviceRelation(room.ID, device, "Administrator", out relation));
            return device;
        }

        // What the configuration's closing does once the plant changed (the rooms, devices and
        // addresses a test wrote): the main window's supervision cleared (its zones views are made
        // again), the roles of the rooms' addresses worked out again and loaded.
        static void Configured(MainForm main)
        {
            main.ClearSupervisione();
            Globals.BigQuery.ClearUserAddresses();
            Globals.BigQuery.UpdatePropertyIdentificationInEnvironmentAddresses(Globals.IDMelvetoHolderDevice, Globals.IDMelvetoHolderStandAloneDevice, true);
            Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
        }

        // A light of the room at 1/1/1, shown in its view, whose click switches it (its kind's
        // default action); the light's instance.
        static string NewLight(BIGEnvironmentDB room)
        {
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT, DEFAULTCLICKACTION) VALUES (@p0, @p1, @p2)", "Switch", "BOOLEAN", "Switch");
            int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ACTIVE, DELETED, DISPLAYED, READONLY) VALUES (@p0, @p1, @p2, @p3, 1, 0, 1, 0)", "1/1/1", instance, "Light " + room.NRoom, kind);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_ADDRESSES (ID_ADDRESS, ID_ENVIRONMENT) VALUES (@p0, @p1)", address, room.ID);
            return instance;
        }

        // The room opened as the operator opens it: the zones view (all rooms), then a click on the
        // room's tile. The room detail panel with the room's boxes.
        static Control OpenRoom(MainForm main, BIGEnvironmentDB room)
        {
            // The user's language, as the main window's load sets it after the login (the
            // culture the room view's boxes are refreshed in).
            typeof(MainForm).GetMethod("RefreshUserLanguage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
            Configured(main);
            ConsoleJobs.Raise(main, "btnRiepilogativaCamera_Click");
            Application.DoEvents();
            Control tile = ConsoleJobs.Field<Control>(main, "navBarGestioneZone").Controls.Find(room.ID.ToString(), true).Single();
            // A tile refuses the click (with a message box) while the view's tiles are still refreshing.
            ConsoleJobs.Wait(() => Globals.WaitingRefresh == 0);
            ConsoleJobs.Click(tile);
            Application.DoEvents();
            Control detail = ConsoleJobs.Field<Control>(main, "scrlcVistaDettaglioCamera");
            Assert.Equal(room.CustomDescription, ConsoleJobs.Field<Control>(main, "grpVistaDettaglioCamera").Text);
            return detail;
        }

        // The server reports a value; the main window's handler of the server's "address updated"
        // event passes it on, until the box shows what is expected.
        static void Report(MainForm main, string instance, string address, string value, string format, Func<bool> shown)
        {
            long id;
            Globals.BIGSrv3.Refresh(instance, address, value, 0, format, out id, BIGServer3.Priority.prLow, "");
            MethodInfo updated = typeof(MainForm).GetMethod("BigSrv3EventSink_OnEventAddressUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
            ConsoleJobs.Wait(shown, () => updated.Invoke(main, null));
        }

        // The value the server holds for the address once it is the expected one (or after 10 s).
        static string ServerValue(string instance, string address, string expected)
        {
            string value = null;
            ConsoleJobs.Wait(() => Globals.BIGSrv3.GetAddressValue(instance, address, out value) && value == expected);
            return value;
        }

        [UIFact]
        public void ASwitchBoxShowsTheReportedStateAndAClickSwitchesIt()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("W");
            string instance = NewLight(room);

            using (MainForm main = new MainForm())
            {
                Control detail = OpenRoom(main, room);
                StateBox box = detail.Controls.OfType<StateBox>().Single();
                Assert.Equal("Light " + room.NRoom, box.Header);
                Report(main, instance, "1/1/1", "1", "BOOLEAN", () => box.State != "?");
                Assert.Equal("On", box.State);
                ConsoleJobs.Click(box);
                Assert.Equal("0", ServerValue(instance, "1/1/1", "0"));
            }
        }

        [UIFact]
        public void AThermostatBoxShowsTheReportedTemperatureAndSetpointAndOpensTheRoomsThermostatPopup()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("U");
            string instance;
            int thermostat = NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance,
                1, "3/5/1", "ThermostatPID_ActualTemperature", 2, "3/5/2", "ThermostatPID_ActualSetpoint");

            using (MainForm main = new MainForm())
            {
                Control detail = OpenRoom(main, room);
                ThermostatStateBoxSemplified box = detail.Controls.OfType<ThermostatStateBoxSemplified>().Single();
                Report(main, instance, "3/5/1", "22.5", "DPT9.001", () => box.CurrentTemperature != "");
                Assert.Equal(22.5.ToString("##.0") + "°C", box.CurrentTemperature);
                Report(main, instance, "3/5/2", "21", "DPT9.001", () => box.CurrentSetpoint != "");
                Assert.Equal(21.0.ToString("##.0") + "°C", box.CurrentSetpoint);

                // The box's button to the full thermostat opens the popup of the room's thermostat.
                int device = 0, environment = 0;
                ConsoleJobs.WhileModal(f => f is ThermostatPopup, popup =>
                {
                    device = ConsoleJobs.Field<BIGDeviceDB>(popup, "mThermostatDevice").ID;
                    environment = ConsoleJobs.Field<BIGEnvironmentDB>(popup, "mEnvironment").ID;
                    popup.Close();
                }, () => ConsoleJobs.Click(ConsoleJobs.Field<Button>(box, "_btnExtendMode")));
                Assert.Equal(thermostat, device);
                Assert.Equal(room.ID, environment);
            }
        }

        [UIFact]
        public void BlindAndDALIBoxesOpenTheirDevicesPopups()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("Y");
            string blind, dali;
            NewDevice(room, Globals.IDMelvetoBlindShutterActuatorDevice, out blind,
                1, "4/5/1", "BlindShutterPID_OutputA_MoveUpDown", 2, "4/5/2", "BlindShutterPID_OutputA_MoveToPositionHeight", 3, "4/5/3", "BlindShutterPID_OutputA_StatusHeight");
            NewDevice(room, Globals.IDMelvetoDALIGatewayDevice, out dali,
                1, "5/5/1", "DALIGatewayPID_ChannelA_OnOff", 2, "5/5/2", "DALIGatewayPID_ChannelA_SetBrightnessValue", 3, "5/5/3", "DALIGatewayPID_ChannelA_OnOff_State");
            // The channel's on/off state is a switch (DPT 1).
            ConsoleJobs.Scalar("UPDATE DEVICE_KINDS SET HILEVELDATAFORMAT = 'BOOLEAN' WHERE ID = (SELECT ID_DEVICE_KIND FROM ADDRESSES WHERE INSTANCEGUID = @p0 AND ADDRESS = '5/5/3')", dali);

            using (MainForm main = new MainForm())
            {
                Control detail = OpenRoom(main, room);
                StateBox blindBox = detail.Controls.OfType<StateBox>().Single(b => b.IsBlindShutterActuator);
                StateBox daliBox = detail.Controls.OfType<StateBox>().Single(b => b.IsDALIGateway);
                Report(main, dali, "5/5/3", "1", "BOOLEAN", () => daliBox.State != "?");
                Assert.Equal("On", daliBox.State);

                // Each box opens its device's popup, whose buttons work that device's channel.
                ConsoleJobs.WhileModal(f => f is BlindShutterActuatorPopup, popup => { ConsoleJobs.Find<DevExpress.XtraEditors.SimpleButton>(popup, "btnDown").PerformClick(); popup.Close(); }, () => ConsoleJobs.Click(blindBox));
                Assert.Equal("1", ServerValue(blind, "4/5/1", "1"));
                ConsoleJobs.WhileModal(f => f is DALIGatewayPopup, popup => { popup.Controls.OfType<Button>().Single(b => b.Text == "ON").PerformClick(); popup.Close(); }, () => ConsoleJobs.Click(daliBox));
                Assert.Equal("1", ServerValue(dali, "5/5/1", "1"));
            }
        }

        [UIFact]
        public void AUserWithoutTheRightToControlDevicesGetsTheAccessDeniedWindowAndNothingIsSent()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("N");
            string instance = NewLight(room);
            // A user of a level of its own, with no functions allowed.
            string name = "viewer" + room.NRoom;
            ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, ID_LEVEL_PROTECTION, DELETED) VALUES (@p0, '', 11, 0)", name);
            BIGUserDB viewer, logged = Globals.CurrentUserLogged;
            Assert.True(Globals.BigQuery.GetBIGUserByUserName(name, out viewer));
            Globals.CurrentUserLogged = viewer;
            try
            {
                using (MainForm main = new MainForm())
                {
                    Control detail = OpenRoom(main, room);
                    StateBox box = detail.Controls.OfType<StateBox>().Single();
                    Report(main, instance, "1/1/1", "1", "BOOLEAN", () => box.State != "?");
                    string denied = null;
                    ConsoleJobs.WhileModal(f => f is CheckInOut, form => { denied = ConsoleJobs.Field<CheckInOutDefaultFormType>(form, "_formType").ToString(); form.Close(); }, () => ConsoleJobs.Click(box));
                    Assert.Equal("AccessDenied", denied);
                    Thread.Sleep(300);
                    Application.DoEvents();
                    string value;
                    Assert.True(Globals.BIGSrv3.GetAddressValue(instance, "1/1/1", out value));
                    Assert.Equal("1", value);
                }
            }
            finally
            {
                Globals.CurrentUserLogged = logged;
            }
        }
    }
}

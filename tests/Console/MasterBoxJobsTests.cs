using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using Melveto.WCS.Package;
using Melveto.WCSComponents;
using Xunit;

namespace BIG.Tests
{
    // Room view jobs of the WCS console (037): the placeholder boxes a template leaves in a room's
    // detail and the boxes of groups of devices (master functions) in a master zone's detail, opened
    // as the main window opens them (not shown: its load stops at the hardware-key check).
    public class MasterBoxJobsTests : IDisposable
    {
        // The thermostat popups set their thread's culture to the user's language: put back for the
        // tests that follow on this thread.
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }

        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // A group (master function) of devices of one model, with their DALI channels as the
        // configuration saves them (a mask, bit n: channel n); its ID.
        static int NewGroup(MasterFunctionKind kind, int known, int doubleThermostat, int daliChannel, params int[] devices)
        {
            int id = ConsoleJobs.Insert("INSERT INTO MASTER_FUNCTIONS (NAME, KIND, IDVIMARDEVICE, IDDEVICEKIND, NEUTRAL_AREA) VALUES (@p0, @p1, @p2, 0, 0)", Unique("Group "), (int)kind, known);
            foreach (int device in devices)
                ConsoleJobs.Insert("INSERT INTO MASTERFUNCTION_OBJECTS (ID_MASTERFUNCTION, ID_DEVICE, DOUBLE_THERMOSTAT, DALIGATEWAY_CHANNEL, BLINDSHUTTERACTUATOR_OUTPUT) VALUES (@p0, @p1, @p2, @p3, -1)",
                    id, device, doubleThermostat, daliChannel);
            return id;
        }

        static string Name(int group)
        {
            return (string)ConsoleJobs.Scalar("SELECT NAME FROM MASTER_FUNCTIONS WHERE ID = @p0", group);
        }

        // The master zones tab of the zones view, and a click on the zone's tile.
        static void OpenMasterZone(MainForm main, string name)
        {
            // The views built once are kept for the whole program: dropped first, as the
            // configuration's save drops them when the plant changes.
            main.ClearSupervisione();
            ConsoleJobs.Click(ConsoleJobs.Field<CheckButton>(main, "btnTabMasterZone"));
            Application.DoEvents();
            Control tile = ConsoleJobs.Field<Control>(main, "scrlcGestioneZone").Controls.Find("masterzone" + name, false).Single();
            ConsoleJobs.Click(tile);
            Application.DoEvents();
        }

        [UIFact]
        public void TheBoxesOfAMasterZonesGroupsOpenTheirPopupsAndSendForTheGroup()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            // A group of a room's thermostat and a group of the first channel of two rooms' DALI
            // gateways, both in a master zone.
            string thermostatInstance;
            int thermostat = ConsoleJobs.NewDevice(ConsoleJobs.NewRoom("MT"), Globals.IDMelvetoThermostatDevice, out thermostatInstance, 7, "3/5/10", "ThermostatPID_SetpointConfortWinter");
            int thermostats = NewGroup(MasterFunctionKind.Thermostat, Globals.IDMelvetoThermostatDevice, 0, -1, thermostat);
            string[] daliInstances = new string[2];
            int[] gateways = new int[2];
            for (int i = 0; i < 2; i++)
                gateways[i] = ConsoleJobs.NewDevice(ConsoleJobs.NewRoom("MD"), Globals.IDMelvetoDALIGatewayDevice, out daliInstances[i], 1, "5/5/1", "DALIGatewayPID_ChannelA_OnOff");
            int lights = NewGroup(MasterFunctionKind.All, Globals.IDMelvetoDALIGatewayDevice, -1, 1 << (int)MelvetoWCS_DALIGatewayChannel.A, gateways);
            string zone = Unique("Zone ");
            int zoneID = ConsoleJobs.Insert("INSERT INTO MASTER_ZONE (NAME) VALUES (@p0)", zone);
            foreach (int group in new[] { thermostats, lights })
                ConsoleJobs.Scalar("INSERT INTO MASTERZONE_FUNCTION (ID_MASTERZONE, ID_MASTERFUNCTION) VALUES (@p0, @p1)", zoneID, group);

            using (MainForm main = new MainForm())
            {
                OpenMasterZone(main, zone);
                Control view = ConsoleJobs.Field<Control>(main, "scrlcVistaDettaglioCamera");
                ThermostatStateBox thermostatBox = view.Controls.OfType<ThermostatStateBox>().Single();
                Assert.Equal(Name(thermostats), thermostatBox.Header);
                StateBox lightsBox = view.Controls.OfType<StateBox>().Single();
                Assert.Equal(Name(lights), lightsBox.Header);

                // The thermostats' box opens the group's setpoints; the group is run by the service.
                string expected = "RESERVED_WCS_MASTERFUNCTION_EXECUTE=" + thermostats + "|";
                List<string> acknowledged = ConsoleJobs.Acknowledged(expected, () =>
                    ConsoleJobs.WhileModal(f => f is MasterValuePopup, popup =>
                    {
                        ConsoleJobs.Enter(popup, "txtSetpointComfortWinterMaster", 22.5.ToString(CultureInfo.CurrentCulture), "txtSetpointStandbyWinterMaster");
                        ConsoleJobs.Find<SimpleButton>(popup, "btnExecute").PerformClick();
                        popup.Close();
                    }, () => ConsoleJobs.Click(thermostatBox)));
                Assert.EndsWith("|Administrator", Assert.Single(acknowledged, a => a.StartsWith(expected)));
                Assert.Equal("22.5", ConsoleJobs.Scalar("SELECT DEFAULTVALUE FROM MASTERFUNCTION_DEFAULTS WHERE ID_MASTERFUNCTION = @p0 AND NAME = @p1", thermostats, MelvetoWCS.DefaultSetpointComfortWinter));

                // The lights' box switches on the channel of each gateway of the group.
                ConsoleJobs.WhileModal(f => f is DALIGatewayPopup, popup =>
                {
                    popup.Controls.OfType<Button>().Single(b => b.Text == "ON").PerformClick();
                    popup.Close();
                }, () => ConsoleJobs.Click(lightsBox));
                Assert.Equal("1", ConsoleJobs.ServerValue(daliInstances[0], "5/5/1"));
                Assert.Equal("1", ConsoleJobs.ServerValue(daliInstances[1], "5/5/1"));

                // Opened again (the master zones tab's path of the room detail), the zone shows the
                // boxes it saved the first time.
                typeof(MainForm).GetField("_currentIndexEnvironmentShown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(main, ConsoleJobs.Field<List<int>>(main, "_listIndexSupervisioni").IndexOf(zoneID));
                typeof(MainForm).GetMethod("LoadSupervisionAtCurrentIndex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
                ThermostatStateBox again = Assert.Single(view.Controls.OfType<ThermostatStateBox>(), box => box.Header == Name(thermostats));
                Assert.NotSame(thermostatBox, again);
                Assert.NotSame(lightsBox, Assert.Single(view.Controls.OfType<StateBox>(), box => box.Header == Name(lights)));

                // An operator without the right to command groups gets the access denied form instead.
                string user = Unique("Operator ");
                ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, NAME, ID_LEVEL_PROTECTION, DELETED, INTEGRATION) VALUES (@p0, '', @p0, 11, 0, 0)", user);
                BIGUserDB logged;
                Assert.True(Globals.BigQuery.GetBIGUserByUserName(user, out logged));
                Globals.CurrentUserLogged = logged;
                string opened = null;
                ConsoleJobs.WhileModal(f => f is CheckInOut || f is MasterValuePopup, f => { opened = f.GetType().Name; f.Close(); }, () => ConsoleJobs.Click(again));
                Assert.Equal("CheckInOut", opened);
            }
        }

        // The zones view (all rooms) and a click on the room's tile.
        static void OpenRoom(MainForm main, BIGEnvironmentDB room)
        {
            main.ClearSupervisione();
            ConsoleJobs.Raise(main, "btnRiepilogativaCamera_Click");
            Application.DoEvents();
            ConsoleJobs.Click(ConsoleJobs.Field<Control>(main, "navBarGestioneZone").Controls.Find(room.ID.ToString(), true).Single());
            Application.DoEvents();
        }

        [UIFact]
        public void APlaceholderATemplateLeavesInARoomShowsItsFunctionAndOpensItsAssignment()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            // A room whose view has the box of a light, given a function: the template of a room
            // that has no light yet.
            BIGEnvironmentDB template = ConsoleJobs.NewRoom("PT");
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("PR");
            int kind = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT, DEFAULTCLICKACTION) VALUES (@p0, @p1, @p2)", "Light", "DPT1.001", "");
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            foreach (string group in new[] { "1/6/1", "1/6/2" })
            {
                int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ACTIVE, DELETED, DISPLAYED, READONLY) VALUES (@p0, @p1, @p2, @p3, 1, 0, 1, 0)",
                    group, instance, "Light " + group, kind);
                ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_ADDRESSES (ID_ADDRESS, ID_ENVIRONMENT) VALUES (@p0, @p1)", address, template.ID);
            }
            string function = Unique("Ceiling light ");
            int functionID = ConsoleJobs.Insert("INSERT INTO ADDRESS_FUNCTION (NAME, ID_CATEGORY, HIDDEN) VALUES (@p0, 100, 0)", function);

            using (MainForm main = new MainForm())
            {
                // The template room's view, made when it is first shown.
                OpenRoom(main, template);
                BIGCustomInterfaceDB templateView = ConsoleJobs.Field<BIGCustomInterfaceDB>(main, "_currentCustomInterface");
                Assert.True(WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.Address,
                    Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM WCS_STATEBOX WHERE ID_CUSTOM_INTERFACE = @p0 AND ADDRESS_COMMAND = @p1", templateView.ID, "1/6/1")), functionID));
                templateView.Virtual = true;
                templateView.TemplateDescription = "T_" + template.NRoom;
                templateView.AssociatedRooms = room.ID.ToString();
                templateView.SaveChanges("Administrator");

                // The room shows the template's light as a placeholder named by its function.
                OpenRoom(main, room);
                Control view = ConsoleJobs.Field<Control>(main, "scrlcVistaDettaglioCamera");
                PlaceholderStateBox placeholder = Assert.Single(view.Controls.OfType<PlaceholderStateBox>(), box => box.Header == function);

                // Its click opens the assignment of the template's functions to the room's addresses.
                int assigning = -1;
                // (Answered once loaded: it is disabled while it loads.)
                ConsoleJobs.WhileModal(f => f is ConfigurationTemplateFunctions && f.Enabled, form =>
                {
                    assigning = ((ConfigurationTemplateFunctions)form).SelectedTemplate;
                    ConsoleJobs.Find<SimpleButton>(form, "btnEsc").PerformClick();
                }, () => ConsoleJobs.Click(placeholder));
                Assert.Equal(templateView.ID, assigning);

                // The box of the light the template gave no function opens the template itself.
                ConsoleJobs.Click(Assert.Single(view.Controls.OfType<PlaceholderStateBox>(), box => box.Header == ""));
                Assert.Equal(template.ID, ConsoleJobs.Field<BIGEnvironmentDB>(main, "_currentEnvironment").ID);
            }
        }
    }
}

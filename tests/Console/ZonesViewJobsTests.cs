using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using Melveto.WCS.Package;
using Melveto.WCSComponents;
using Xunit;

namespace BIG.Tests
{
    // The zones views of the main window (supervision): a tile per room, built from what the room's
    // data says; a click on a tile opens the room's detail; the area groups keep their collapsed
    // state per view. The main window is not shown (its load stops at the hardware-key check): the
    // test runs its own handlers, as its buttons do.
    public class ZonesViewJobsTests
    {
        // A device of a known model, with one group address per property, given as (property
        // number, group address, the model's name of the property, its device kind: 0 for one of its
        // own) rows, put in the room as the configuration puts it (its addresses become the room's);
        // its ID.
        static int NewDevice(BIGEnvironmentDB room, int known, out string instance, params (int number, string address, string name, int kind)[] properties)
        {
            instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int device = ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID) VALUES (@p0, @p1, @p2)", known, "Device " + room.NRoom, instance);
            foreach (var property in properties)
            {
                int kind = property.kind > 0 ? property.kind : ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT) VALUES (@p0, @p1)", property.name, "DPT9.001");
                ConsoleJobs.Insert("INSERT INTO MELVETO_DEVICE_DEVICE_KIND (DESCRIPTION, ID_DEVICE_KIND, ID_MELVETO_DEVICE, PROPERTY_IDENTIFICATION, FROMDATABANK) VALUES (@p0, @p1, @p2, @p3, 1)", property.name, kind, known, property.number);
                int address = ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ACTIVE, DELETED) VALUES (@p0, @p1, @p2, @p3, 1, 0)", property.address, instance, property.name, kind);
                ConsoleJobs.Insert("INSERT INTO ADDRESSES_DEVICES (ID_ADDRESS, ID_DEVICE, PROPERTY_IDENTIFICATION, SEND_FLAG) VALUES (@p0, @p1, @p2, 1)", address, device, property.number);
            }
            BIGEnvironmentDeviceDB relation;
            Assert.True(Globals.BigQuery.AddEnvironmentDeviceRelation(room.ID, device, "Administrator", out relation));
            return device;
        }

        // What the configuration's save does once the rooms' devices changed: the roles of the
        // rooms' addresses are worked out again and the supervision's addresses loaded.
        static void LoadRoomsAddresses()
        {
            Globals.BigQuery.ClearUserAddresses();
            Globals.BigQuery.UpdatePropertyIdentificationInEnvironmentAddresses(Globals.IDMelvetoHolderDevice, Globals.IDMelvetoHolderStandAloneDevice, true);
            Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
        }

        // The main window on its rooms tab (which opens the summary view). The views built once are
        // kept for the whole program: they are dropped first, as the configuration's save drops them
        // when rooms change.
        static MainForm NewMainForm()
        {
            MainForm main = new MainForm();
            main.ClearSupervisione();
            ConsoleJobs.Field<CheckButton>(main, "btnTabCamere").Checked = true;
            return main;
        }

        // The room's tile in the area group of the view on show.
        static T Tile<T>(MainForm main, string group, BIGEnvironmentDB room) where T : Control
        {
            NavBarGroup navGroup = ConsoleJobs.Field<NavBarControl>(main, "navBarGestioneZone").Groups[group];
            Assert.NotNull(navGroup.ControlContainer);
            return (T)navGroup.ControlContainer.Controls.Cast<Control>().Single(c => c.Name == room.ID.ToString());
        }

        // The main window's handler of the server's "address updated" event.
        static void ServerUpdates(MainForm main)
        {
            typeof(MainForm).GetMethod("BigSrv3EventSink_OnEventAddressUpdated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
        }

        [UIFact]
        public void TheTemperatureViewShowsTheTemperatureTheServerReportsForARoomsThermostat()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("T");
            string instance;
            NewDevice(room, Globals.IDMelvetoThermostatDevice, out instance, (1, "3/6/1", "ThermostatPID_ActualTemperature", 0));
            LoadRoomsAddresses();
            using (MainForm main = NewMainForm())
            {
                ConsoleJobs.Raise(main, "btnTemperature_Click");
                ThermostatBox tile = Tile<ThermostatBox>(main, "groupWithoutArea", room);
                Assert.Equal(room.NRoom, tile.TopLeftHeaderText);
                Assert.Equal("", tile.Thermostats[0].Temperature);
                long id;
                Globals.BIGSrv3.Refresh(instance, "3/6/1", "22.5", 0, "DPT9.001", out id, BIGServer3.Priority.prLow, "");
                ConsoleJobs.Wait(() => tile.Thermostats[0].Temperature != "", () => ServerUpdates(main));
                Assert.Equal(22.5.ToString("##.0"), tile.Thermostats[0].Temperature);
            }
        }

        // The window contact's device kind (the console gives its addresses the room's window role).
        const int WindowContact = 6;

        [UIFact]
        public void TheWindowViewShowsAWindowTheServerReportsOpenOnItsRoomOnly()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            // As the main window's load reads it from the window contact's kind.
            Globals.WindowsOpenValue = 1;
            BIGEnvironmentDB open = ConsoleJobs.NewRoom("W"), shut = ConsoleJobs.NewRoom("W");
            string openInstance, shutInstance;
            // A contact of a model the console does not know.
            int unknown = Globals.BigQuery.IDKnowDevice("Unknown", DeviceFamily.Unknown, ManufacturerSystem.Undefined);
            NewDevice(open, unknown, out openInstance, (1, "1/7/1", "Window", WindowContact));
            NewDevice(shut, unknown, out shutInstance, (1, "1/7/1", "Window", WindowContact));
            LoadRoomsAddresses();
            using (MainForm main = NewMainForm())
            {
                ConsoleJobs.Raise(main, "btnFinestra_Click");
                PresenceCleaningWindowBox openTile = Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", open);
                PresenceCleaningWindowBox shutTile = Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", shut);
                Assert.Null(openTile.ImageIconState);
                long id;
                Globals.BIGSrv3.Refresh(shutInstance, "1/7/1", "0", 0, "DPT1.009", out id, BIGServer3.Priority.prLow, "");
                Globals.BIGSrv3.Refresh(openInstance, "1/7/1", "1", 0, "DPT1.009", out id, BIGServer3.Priority.prLow, "");
                ConsoleJobs.Wait(() => openTile.ImageIconState != null, () => ServerUpdates(main));
                Assert.NotNull(openTile.ImageIconState);
                Assert.Null(shutTile.ImageIconState);
            }
        }

        [UIFact]
        public void TheCleaningAndSummaryViewsMarkTheRoomsToClean()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            BIGEnvironmentDB dirty = ConsoleJobs.NewRoom("C"), clean = ConsoleJobs.NewRoom("C");
            string error;
            dirty.IsClean = false;
            dirty.IsMinibarOK = true;
            Assert.True(dirty.SaveChanges("Administrator", out error), error);
            clean.IsClean = true;
            clean.IsMinibarOK = true;
            Assert.True(clean.SaveChanges("Administrator", out error), error);
            using (MainForm main = NewMainForm())
            {
                ConsoleJobs.Raise(main, "btnPulizia_Click");
                Assert.NotNull(Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", dirty).ImageIconState);
                Assert.Null(Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", clean).ImageIconState);
                // The summary view marks it too.
                ConsoleJobs.Raise(main, "btnRiepilogativaCamera_Click");
                Assert.NotNull(Tile<SummaryBox>(main, "groupWithoutArea", dirty).ImageBottomLateralIcon);
                Assert.Null(Tile<SummaryBox>(main, "groupWithoutArea", clean).ImageBottomLateralIcon);
            }
        }

        [UIFact]
        public void ThePresenceViewShowsAGuestWhoseCardTheRoomsHolderReports()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            Globals.BIGSrv3.UpdateNotTreeAddresses = true;
            BIGEnvironmentDB occupied = ConsoleJobs.NewRoom("P"), empty = ConsoleJobs.NewRoom("P");
            string occupiedInstance, emptyInstance;
            NewDevice(occupied, Globals.IDMelvetoHolderDevice, out occupiedInstance, (1, "6/1/1", "HolderPID_AccessType1", 0));
            NewDevice(empty, Globals.IDMelvetoHolderDevice, out emptyInstance, (1, "6/1/1", "HolderPID_AccessType1", 0));
            LoadRoomsAddresses();
            using (MainForm main = NewMainForm())
            {
                ConsoleJobs.Raise(main, "btnPresenzaCamere_Click");
                PresenceCleaningWindowBox occupiedTile = Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", occupied);
                PresenceCleaningWindowBox emptyTile = Tile<PresenceCleaningWindowBox>(main, "groupWithoutArea", empty);
                Assert.Null(occupiedTile.ImageIconState);
                // The guest's card goes into the holder.
                long id;
                Globals.BIGSrv3.Refresh(emptyInstance, "6/1/1", "0", 0, "DPT1.001", out id, BIGServer3.Priority.prLow, "");
                Globals.BIGSrv3.Refresh(occupiedInstance, "6/1/1", "1", 0, "DPT1.001", out id, BIGServer3.Priority.prLow, "");
                ConsoleJobs.Wait(() => occupiedTile.ImageIconState != null, () => ServerUpdates(main));
                Assert.NotNull(occupiedTile.ImageIconState);
                Assert.Null(emptyTile.ImageIconState);
            }
        }

        [UIFact]
        public void AClickOnARoomsTileOpensTheRoomsDetail()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            BIGEnvironmentDB first = ConsoleJobs.NewRoom("K"), second = ConsoleJobs.NewRoom("K");
            using (MainForm main = NewMainForm())
            {
                // The second room's tile in the summary view, which the rooms tab opens.
                SummaryBox tile = Tile<SummaryBox>(main, "groupWithoutArea", second);
                ConsoleJobs.Wait(() => Globals.WaitingRefresh == 0);
                ConsoleJobs.Click(tile);
                Assert.Equal(second.ID, ConsoleJobs.Field<BIGEnvironmentDB>(main, "_currentEnvironment").ID);
                Assert.Equal(second.ID, ((BIGEnvironmentDB)ConsoleJobs.Field<Control>(main, "grpVistaDettaglioCamera").Tag).ID);
                Assert.True(ConsoleJobs.Field<CheckButton>(main, "btnDettaglioZona").Checked);
            }
        }

        [UIFact]
        public void AnAreaGroupCollapsedInAViewIsCollapsedWhenTheViewIsBuiltAgain()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            BIGAreaDB area = new BIGAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, false);
            area.AreaDescription = area.CustomAreaDescription = "Floor " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string error;
            Assert.True(area.SaveChanges("Administrator", out error), error);
            BIGEnvironmentAreaDB inArea = new BIGEnvironmentAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, false);
            inArea.IDArea = area.ID;
            BIGEnvironmentDB room = ConsoleJobs.NewRoom("A");
            inArea.IDEnvironment = room.ID;
            Assert.True(inArea.SaveChanges("Administrator", out error), error);
            using (MainForm main = NewMainForm())
            {
                // The area has its group in the summary view, with the room's tile.
                NavBarGroup group = ConsoleJobs.Field<NavBarControl>(main, "navBarGestioneZone").Groups["groupArea" + area.ID];
                Assert.Equal(area.CustomAreaDescription, group.Caption);
                Tile<SummaryBox>(main, "groupArea" + area.ID, room);
                Assert.True(group.Expanded);
                // The operator collapses the area in the summary view.
                group.Expanded = false;
                // Another view keeps its own state; the summary view built again has it collapsed.
                ConsoleJobs.Raise(main, "btnTemperature_Click");
                Assert.True(group.Expanded);
                ConsoleJobs.Raise(main, "btnRiepilogativaCamera_Click");
                Assert.False(group.Expanded);
                group.Expanded = true;
                ConsoleJobs.Raise(main, "btnTemperature_Click");
                ConsoleJobs.Raise(main, "btnRiepilogativaCamera_Click");
                Assert.True(group.Expanded);
            }
        }
    }
}

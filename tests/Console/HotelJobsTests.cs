using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraGrid.Views.Grid;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // Hotel jobs of the WCS console (037): booked / non-booked room management, the planner's room
    // search, card activation, the environment card codes download and the card counters. Each test
    // logs in as the main window would (ConsoleJobs.LogIn), writes its own rows, opens the console's
    // form and drives it through its own buttons and handlers.
    public class HotelJobsTests
    {
        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        static BIGEnvironmentDB NewRoom(string nRoom, string c1 = null)
        {
            BIGEnvironmentDB room = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            room.NRoom = nRoom;
            room.EnvironmentDescription = "Room " + nRoom;
            room.TypeEnvironment = EnvironmentType.Room;
            if (c1 != null)
                room.C1 = c1;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            return room;
        }

        static int RowOf(GridView view, string field, object value)
        {
            for (int i = 0; i < view.RowCount; i++)
                if (Equals(Convert.ToString(view.GetRowCellValue(i, field)), Convert.ToString(value)))
                    return i;
            return -1;
        }

        [UIFact]
        public void BookedNonBookedManagementShowsTheRoomWrittenAndSavesItsLeadTime()
        {
            ConsoleJobs.LogIn();
            // A room whose thermostats are to start 45 minutes before a reservation begins.
            BIGEnvironmentDB room = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            room.NRoom = Unique("B");
            room.EnvironmentDescription = "Room " + room.NRoom;
            room.TypeEnvironment = EnvironmentType.Room;
            room.PreConditioning = true;
            room.PreConditioning_Activation = PreConditioningActivation.BeforeReservationStart;
            room.PreConditioning_Minutes = 45;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);

            using (BookedNonBookedManagement form = new BookedNonBookedManagement(new System.Drawing.Size(1024, 768)))
            {
                form.Show();
                Application.DoEvents();
                // The load shows the waiting form and leaves its closing to the main window.
                Globals.frmMessageWaiting.Hide();
                DevExpress.XtraGrid.GridControl grid = ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, "grdPreConditioningControl");
                GridView view = (GridView)grid.MainView;
                int row = RowOf(view, "NRoom", room.NRoom);
                Assert.True(row >= 0, "room " + room.NRoom + " not in the grid of " + view.RowCount + " rows");
                Assert.Equal(room.ID, Convert.ToInt32(view.GetRowCellValue(row, "ID")));
                Assert.Equal("Room " + room.NRoom, view.GetRowCellValue(row, "EnvironmentDescription"));
                Assert.Equal(true, view.GetRowCellValue(row, "PreConditioning"));
                Assert.Equal(PreConditioningActivation.BeforeReservationStart, view.GetRowCellValue(row, "PreConditioning_Activation"));
                Assert.Equal(45, view.GetRowCellValue(row, "PreConditioning_Minutes"));

                // The operator types a new lead time in the room's row: it is saved at once, and a
                // value past the day's limit is stored as 1425 minutes.
                view.FocusedRowHandle = row;
                DevExpress.XtraEditors.SpinEdit minutes = new DevExpress.XtraEditors.SpinEdit();
                minutes.Value = 30;
                ConsoleJobs.Raise(form, "PreConditioning_spnMinutes_EditValueChanged", minutes);
                Assert.Equal(30, Convert.ToInt32(ConsoleJobs.Scalar("SELECT PRECONDITIONING_MINUTES FROM ENVIRONMENT WHERE ID=@p0", room.ID)));
                Assert.Equal(30, view.GetRowCellValue(row, "PreConditioning_Minutes"));
                minutes.Value = 1500;
                ConsoleJobs.Raise(form, "PreConditioning_spnMinutes_EditValueChanged", minutes);
                Assert.Equal(1425, Convert.ToInt32(ConsoleJobs.Scalar("SELECT PRECONDITIONING_MINUTES FROM ENVIRONMENT WHERE ID=@p0", room.ID)));
                form.Close();
            }
        }

        [UIFact]
        public void PlannerSearchRoomLeavesOutTheRoomBookedOnTheDatesAndRejectsADepartureBeforeArrival()
        {
            ConsoleJobs.LogIn();
            // Two rooms of the same class; one is booked for the night searched.
            string c1 = Unique("Class ");
            BIGEnvironmentDB free = NewRoom(Unique("F"), c1);
            BIGEnvironmentDB booked = NewRoom(Unique("K"), c1);
            DateTime arrival = DateTime.Today.AddDays(10);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_CUSTOMERS (ID_ENVIRONMENT, DATE_ARRIVAL, DATE_DEPARTURE, STATE, RESERVATION_CODE) VALUES (@p0, @p1, @p2, @p3, @p4)",
                booked.ID, arrival.AddHours(14), arrival.AddDays(2).AddHours(10),
                BIG.Static.EnumToString.ReservationStateAsString(ReservationState.Booked), Unique("R"));

            using (PlannerSearchRoom form = new PlannerSearchRoom(Globals.BigQuery.ConnectionString))
            {
                form.Show();
                Application.DoEvents();
                DevExpress.XtraEditors.ComboBoxEdit classes = ConsoleJobs.Find<DevExpress.XtraEditors.ComboBoxEdit>(form, "cboC1");
                int item = classes.Properties.Items.IndexOf(c1);
                Assert.True(item > 0, "class " + c1 + " not offered");
                classes.SelectedIndex = item;
                DevExpress.XtraEditors.DateEdit from = ConsoleJobs.Find<DevExpress.XtraEditors.DateEdit>(form, "dteArrival");
                DevExpress.XtraEditors.DateEdit to = ConsoleJobs.Find<DevExpress.XtraEditors.DateEdit>(form, "dteDeparture");
                DevExpress.XtraEditors.SimpleButton search = ConsoleJobs.Find<DevExpress.XtraEditors.SimpleButton>(form, "btnSearch");

                // A departure before the arrival gets the form's own message and no search.
                from.DateTime = arrival.AddDays(1);
                to.DateTime = arrival;
                Assert.Equal("ATTENZIONE!!! Data di Partenza MAGGIORE della Data di Arrivo", ConsoleJobs.MessageOf(() => search.PerformClick()));
                Assert.Equal("", form.SQLStr);

                from.DateTime = arrival.AddDays(1);
                to.DateTime = arrival.AddDays(2);
                search.PerformClick();
                Assert.True(form.Confirmation);
                Assert.Equal(arrival.AddDays(1), form.SelDateArrival);

                // The planner lists the rooms of the search's condition (MainForm's
                // LoadRoomPlannerAndPlannerResources): the free room only.
                List<BIGEnvironmentDB> rooms;
                Assert.True(Globals.BigQuery.GetEnvironmentsByWhereClause("(TYPE_ENVIRONMENT=3 OR TYPE_ENVIRONMENT=5) AND (" + form.SQLStr + ") ORDER BY N_ROOM", out rooms));
                Assert.Equal(new[] { free.ID }, rooms.Select(r => r.ID).ToArray());
            }
        }

        // The operator ticks the planner grid's columns in its column choice (the planner button).
        static void ChoosePlannerColumns(MainForm main, params string[] captions)
        {
            ConsoleJobs.WhileModal(f => f is ColumnsSelection, f =>
            {
                CheckedListBox list = f.Controls.OfType<CheckedListBox>().Single();
                for (int i = 0; i < list.Items.Count; i++)
                    list.SetItemChecked(i, captions.Contains((string)list.Items[i]));
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }, () => ConsoleJobs.Raise(main, "btnPlannerColumnsSelection_Click"));
        }

        [UIFact]
        public void PlannerColumnsChosenAfterAOneColumnChoiceAreShown()
        {
            ConsoleJobs.LogIn();
            using (MainForm main = new MainForm())
            {
                // The planner's room grid as the main window's load lays it out.
                typeof(MainForm).GetMethod("LoadSettingsPlannerGrid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null);
                DevExpress.XtraGrid.Columns.GridColumn beds = ConsoleJobs.Field<DevExpress.XtraGrid.Columns.GridColumn>(main, "grdPlanner_Col_Beds");
                DevExpress.XtraGrid.Columns.GridColumn c1 = ConsoleJobs.Field<DevExpress.XtraGrid.Columns.GridColumn>(main, "grdPlanner_Col_C1");
                DevExpress.XtraGrid.Columns.GridColumn c2 = ConsoleJobs.Field<DevExpress.XtraGrid.Columns.GridColumn>(main, "grdPlanner_Col_C2");
                GridView view = ConsoleJobs.Field<GridView>(main, "grdPlannerView");

                ChoosePlannerColumns(main, beds.Caption);
                Assert.True(beds.Visible && view.Columns.Contains(beds));
                // The choice after it shows the two columns ticked, and the beds no longer.
                ChoosePlannerColumns(main, c1.Caption, c2.Caption);
                Assert.True(c1.Visible && view.Columns.Contains(c1));
                Assert.True(c2.Visible && view.Columns.Contains(c2));
                Assert.False(beds.Visible);
            }
        }

        [UIFact]
        public void ActivationCardPopupGoesOnWithTheCardWriteOnlyWhenConfirmed()
        {
            ConsoleJobs.LogIn();
            // The main window opens it modally for an archived holder and writes the card only
            // when CaseBtnClick is 2.
            using (ActivationCardPopup popup = new ActivationCardPopup())
            {
                ConsoleJobs.WhileModal(f => f is ActivationCardPopup, f => f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(),
                    () => popup.ShowDialog());
                Assert.Equal(2, popup.CaseBtnClick);
            }
            using (ActivationCardPopup popup = new ActivationCardPopup())
            {
                ConsoleJobs.WhileModal(f => f is ActivationCardPopup, f => f.Close(), () => popup.ShowDialog());
                Assert.Equal(0, popup.CaseBtnClick);
            }
        }

        [UIFact]
        public void EnvironmentCardCodeDownloadQueuesTheRoomsValidCardsForTheCheckedReader()
        {
            ConsoleJobs.LogIn();
            // A room with a Dahua card reader and a valid card written to the bus.
            BIGEnvironmentDB room = NewRoom(Unique("D"));
            int model = ConsoleJobs.Insert("INSERT INTO KNOWN_DEVICES (MANUFACTURER, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, DEVICE_DESCRIPTION, VENDOR) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                "DAHUA", (int)DeviceFamily.CardReader, (int)ManufacturerSystem.Dahua, new Random().Next(100000, 900000), "Card reader", "DAHUA");
            string instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int reader = ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID, PHYSICAL_ADDRESS) VALUES (@p0, @p1, @p2, @p3)",
                model, "Reader " + room.NRoom, instance, "1.1.9");
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", reader, room.ID);
            long number = new Random().Next(100000, 999999);
            int card = ConsoleJobs.Insert("INSERT INTO CARDS (CARD_NUMBER, STATE, VALID, BUS_WRITTEN, EXPIRATION_DATE, MANUFACTURER_SYSTEM) VALUES (@p0, @p1, 1, 1, @p2, @p3)",
                number, (int)CardState.Registered, DateTime.Today.AddDays(3), (int)ManufacturerSystem.Dahua);
            ConsoleJobs.Insert("INSERT INTO CARD_ENVIRONMENT (ID_CARD, ID_ENVIRONMENT, VALID) VALUES (@p0, @p1, 1)", card, room.ID);

            using (EnvironmentCardCodeDownload form = new EnvironmentCardCodeDownload())
            {
                form.Show();
                Application.DoEvents();
                DevExpress.XtraTreeList.TreeList tree = ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(form, "trlRoomArea");
                DevExpress.XtraTreeList.Nodes.TreeListNode roomNode = Flatten(tree.Nodes).Single(n => n.Tag is BIGEnvironmentDB && ((BIGEnvironmentDB)n.Tag).ID == room.ID);
                // The operator ticks the room: its reader is ticked with it.
                roomNode.Checked = true;
                ConsoleJobs.Raise(form, "trlRoomArea_AfterCheckNode", tree, new DevExpress.XtraTreeList.NodeEventArgs(roomNode));
                DevExpress.XtraTreeList.Nodes.TreeListNode readerNode = Assert.Single(Flatten(roomNode.Nodes));
                Assert.Equal(reader, ((BIGDeviceDB)readerNode.Tag).ID);
                Assert.True(readerNode.Checked);
                ConsoleJobs.Find<DevExpress.XtraEditors.SimpleButton>(form, "btnOk").PerformClick();
            }
            Globals.frmMessageWaiting.Hide();
            // The card's code is queued for the reader, to be sent by the service.
            Assert.Equal(number, Convert.ToInt64(ConsoleJobs.Scalar("SELECT VALUE FROM FAILED_BUS_OPERATION WHERE ADDRESS=@p0 AND INSTANCEGUID=@p1", "DAHUA/" + reader + "/2", instance)));
        }

        [UIFact]
        public void ANewCardGetsTheRelatedRoomOfTheOperatorsPreviousCardAndNoOtherCardsAccess()
        {
            ConsoleJobs.LogIn();
            // Two rooms that other rooms name as their related one, each with a device of a known
            // model: the operator's previous card opens the first, another operator's card the second.
            BIGEnvironmentDB related = NewRoom(Unique("L"));
            BIGEnvironmentDB otherRelated = NewRoom(Unique("L"));
            foreach (BIGEnvironmentDB target in new[] { related, otherRelated })
            {
                ConsoleJobs.Scalar("UPDATE ENVIRONMENT SET ID_RELATED_ENVIRONMENT=@p0 WHERE ID=@p1", target.ID, NewRoom(Unique("R")).ID);
                string instance;
                ConsoleJobs.NewDevice(target, Globals.IDMelvetoDALIGatewayDevice, out instance);
            }
            string operatorName = Unique("Operator ");
            string access = "INSERT INTO CARD_ENVIRONMENT (ID_CARD, ID_ENVIRONMENT, ID_TIMESLOT, VALID, LOCKED) VALUES (@p0, @p1, 1, 1, 0)";
            int previous = ConsoleJobs.Insert("INSERT INTO CARDS (USERNAME, VALID) VALUES (@p0, 1)", operatorName);
            ConsoleJobs.Insert(access, previous, related.ID);
            int others = ConsoleJobs.Insert("INSERT INTO CARDS (USERNAME, VALID) VALUES (@p0, 1)", Unique("Operator "));
            ConsoleJobs.Insert(access, others, otherRelated.ID);
            int card = ConsoleJobs.Insert("INSERT INTO CARDS (USERNAME, VALID) VALUES (@p0, 1)", operatorName);

            using (MainForm main = new MainForm())
                Assert.True(main.CopyLastCommonAccesses(card, operatorName, ""));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARD_ENVIRONMENT WHERE ID_CARD=@p0", card)));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARD_ENVIRONMENT WHERE ID_CARD=@p0 AND ID_ENVIRONMENT=@p1", card, related.ID)));
        }

        [UIFact]
        public void ATimeSlotDeletedFromACardAccessLeavesNoAccessOfAnUnwrittenCardOnIt()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = NewRoom(Unique("T"));
            int slot = ConsoleJobs.Insert("INSERT INTO TIME_SLOTS (NAME, KIND, IS_DEFAULT) VALUES (@p0, 1, 0)", Unique("Slot "));
            // The access the operator opens is on the default slot; a card not yet written has an
            // access on the slot that is deleted.
            string insertCard = "INSERT INTO CARDS (VALID, BUS_WRITTEN, STATE) VALUES (1, 0, @p0)";
            string insertAccess = "INSERT INTO CARD_ENVIRONMENT (ID_CARD, ID_ENVIRONMENT, ID_TIMESLOT, VALID, LOCKED) VALUES (@p0, @p1, @p2, 1, 0)";
            int opened = ConsoleJobs.Insert(insertAccess, ConsoleJobs.Insert(insertCard, (int)CardState.Valid), room.ID, 1);
            int onSlot = ConsoleJobs.Insert(insertAccess, ConsoleJobs.Insert(insertCard, (int)CardState.Valid), room.ID, slot);

            using (MainForm main = new MainForm())
            {
                typeof(MainForm).GetMethod("LoadSettingsgrdRoomCard", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null);
                System.Data.DataTable accesses = ConsoleJobs.Field<System.Data.DataSet>(main, "_mDataSet").Tables[Globals.NameDataSetRoomAccessesCardList];
                accesses.Rows.Add(opened.ToString(), "1", room.NRoom, room.EnvironmentDescription, null);
                GridView view = ConsoleJobs.Field<GridView>(main, "grdRoomCardView");
                view.FocusedRowHandle = 0;
                // The timer button of the row: the editor's Tag is its repository item, tagged 0.
                DevExpress.XtraEditors.ButtonEdit button = new DevExpress.XtraEditors.ButtonEdit();
                button.Tag = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit { Tag = 0 };
                // The operator deletes the slot in the time-slot dialog and leaves it.
                ConsoleJobs.WhileModal(f => f is TimeSlotSet, dialog =>
                {
                    ListBox slots = dialog.Controls.OfType<ListBox>().Single();
                    slots.SelectedItem = slots.Items.Cast<BIGTimeSlotDB>().Single(t => t.ID == slot);
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "-").PerformClick();
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                }, () => main.grdAccess_TimeSlotClick(1, button, ref view));
            }
            Assert.Equal(0, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM TIME_SLOTS WHERE ID=@p0", slot)));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_TIMESLOT FROM CARD_ENVIRONMENT WHERE ID=@p0", onSlot)));
        }

        [UIFact]
        public void TheBookedRoomsButtonsAreShownAgainForATemporaryBookingAfterABookedOne()
        {
            ConsoleJobs.LogIn();
            using (MainForm main = new MainForm())
            {
                main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "MainForm_Load");
                main.Show();
                // The customer's bookings, in the table the main window's load makes.
                System.Data.DataTable bookings = ConsoleJobs.Field<System.Data.DataSet>(main, "_mDataSet").Tables.Add(Globals.NameDataSetRoomBookedList);
                foreach (string column in new[] { "Guid", "Room", "ArrivalDate", "ArrivalTime", "DepartureDate", "DepartureTime", "AutomaticCheckOut", "AutomaticCheckIn", "StateBooking" })
                    bookings.Columns.Add(column, column.StartsWith("Automatic") ? typeof(bool) : typeof(string));
                bookings.Rows.Add("1", "101", "01/01/2030", "14:00", "02/01/2030", "10:00", false, false, (int)ReservationState.Booked);
                bookings.Rows.Add("2", "102", "01/01/2030", "14:00", "02/01/2030", "10:00", false, false, (int)ReservationState.Temporary);
                typeof(MainForm).GetMethod("LoadSettingsgrdRoomBooked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null);
                // The buttons as the hotel licence shows them with the customer's details.
                Control delete = ConsoleJobs.Field<Control>(main, "btnDeleteRowRoom"), search = ConsoleJobs.Field<Control>(main, "btnOpenSearchRoom");
                for (Control c = delete; c != null; c = c.Parent)
                    c.Visible = search.Visible = true;
                GridView view = ConsoleJobs.Field<GridView>(main, "grdRoomBookedView");
                // The operator goes from the temporary booking to the booked one and back.
                foreach (string guid in new[] { "2", "1", "2" })
                    view.FocusedRowHandle = RowOf(view, "Guid", guid);
                Assert.True(delete.Visible && delete.Enabled && search.Visible);
                main.Close();
            }
        }

        // A customer in the state, with a reservation in the reservation state.
        static int NewCustomer(CustomerStaffState state, ReservationState reservation)
        {
            BIGCustomerStaffDB customer = new BIGCustomerStaffDB(Globals.BigLogger, Globals.BigQuery);
            customer.Surname = Unique("Guest ");
            customer.IDType = 1;
            customer.State = state;
            string error;
            Assert.True(customer.SaveChanges("Administrator", out error), error);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_CUSTOMERS (ID_CUSTOMER, STATE) VALUES (@p0, @p1)", customer.ID, BIG.Static.EnumToString.ReservationStateAsString(reservation));
            return customer.ID;
        }

        // Whether the main window sets its control to show (Mono keeps that in is_visible: Visible
        // also asks the parents, and the window is not shown here).
        static bool Shows(MainForm main, string control)
        {
            return (bool)typeof(Control).GetField("is_visible", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ConsoleJobs.Field<Control>(main, control));
        }

        [UIFact]
        public void ACheckedOutCustomerWithAnArchivedReservationIsOfferedTheRoomCheckIn()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            BIGCustomerStaffDB customer;
            Assert.True(Globals.BigQuery.GetCustomerStaffByID(NewCustomer(CustomerStaffState.Archived, ReservationState.Archived), out customer, false));
            using (MainForm main = new MainForm())
            {
                // The toolbar as the main window lays it out for the customer it has loaded.
                typeof(MainForm).GetField("CustomerLoaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, customer);
                ConsoleJobs.Field<Control>(main, "btnCheckInRoom").Visible = false;
                typeof(MainForm).GetMethod("SetCustomerToolbarLayout", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null);
                Assert.True(Shows(main, "btnCheckInRoom"));
            }
        }

        [UIFact]
        public void ACheckedInCustomerChosenWithABookedReservationIsOfferedTheRoomCheckIn()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            int customer = NewCustomer(CustomerStaffState.CheckIn, ReservationState.Booked);
            using (MainForm main = new MainForm())
            {
                ConsoleJobs.Field<Control>(main, "btnCheckInRoom").Visible = false;
                // The operator picks the customer in the surname field.
                ConsoleJobs.Field<DevExpress.XtraEditors.LookUpEdit>(main, "lueSurname").EditValue = customer;
                Assert.True(Shows(main, "btnCheckInRoom"));
            }
        }

        [UIFact]
        public void ANotArrivedBookingDeletedByTheOperatorLeavesTheCardOfTheCustomersOtherBookedRoom()
        {
            ConsoleJobs.LogIn();
            ConsoleJobs.Icons();
            // A customer checked in on a room since yesterday but not arrived, with a booking of
            // another room, and a card for each room.
            BIGEnvironmentDB notArrived = NewRoom(Unique("N")), booked = NewRoom(Unique("N"));
            int customer = NewCustomer(CustomerStaffState.CheckIn, ReservationState.CheckIn);
            // Without a first name, the cards are read without their owner's (encrypted) name.
            ConsoleJobs.Scalar("UPDATE CUSTOMERS_STAFF SET NAME=NULL WHERE ID=@p0", customer);
            ConsoleJobs.Scalar("UPDATE ENVIRONMENT_CUSTOMERS SET ID_ENVIRONMENT=@p0, DATE_ARRIVAL=@p1, DATE_DEPARTURE=@p2 WHERE ID_CUSTOMER=@p3",
                notArrived.ID, DateTime.Today.AddDays(-1).AddHours(14), DateTime.Today.AddDays(2).AddHours(10), customer);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_CUSTOMERS (ID_CUSTOMER, ID_ENVIRONMENT, DATE_ARRIVAL, DATE_DEPARTURE, STATE) VALUES (@p0, @p1, @p2, @p3, @p4)",
                customer, booked.ID, DateTime.Today.AddDays(5).AddHours(14), DateTime.Today.AddDays(7).AddHours(10), BIG.Static.EnumToString.ReservationStateAsString(ReservationState.Booked));
            int[] cards = new int[2];
            BIGEnvironmentDB[] rooms = { notArrived, booked };
            for (int i = 0; i < 2; i++)
            {
                cards[i] = ConsoleJobs.Insert("INSERT INTO CARDS (ID_CUSTOMER, VALID, BUS_WRITTEN) VALUES (@p0, 1, 0)", customer);
                ConsoleJobs.Insert("INSERT INTO CARD_ENVIRONMENT (ID_CARD, ID_ENVIRONMENT, ID_TIMESLOT, VALID) VALUES (@p0, @p1, 1, 1)", cards[i], rooms[i].ID);
            }

            BIGCustomerStaffDB loaded;
            Assert.True(Globals.BigQuery.GetCustomerStaffByID(customer, out loaded, false));

            using (MainForm main = new MainForm())
            {
                // The customer's bookings as the main window lists them when the operator opens the
                // customer from the customers' list; the operator has the not-arrived one deleted.
                typeof(MainForm).GetField("CustomerLoaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, loaded);
                System.Data.DataTable bookings = ConsoleJobs.Field<System.Data.DataSet>(main, "_mDataSet").Tables.Add(Globals.NameDataSetRoomBookedList);
                foreach (string column in new[] { "Guid", "Room", "ArrivalDate", "ArrivalTime", "DepartureDate", "DepartureTime", "AutomaticCheckOut", "AutomaticCheckIn", "StateBooking" })
                    bookings.Columns.Add(column, column.StartsWith("Automatic") ? typeof(bool) : typeof(string));
                PlantStructureJobsTests.Answering("La prenotazione alla Camera", DialogResult.Yes, PlantStructureJobsTests.Answering("La/e Prenotazione/i", DialogResult.OK,
                    () => typeof(MainForm).GetMethod("LoadCustomerRoomBooked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null)))();
            }
            Assert.Equal(0, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARDS WHERE ID=@p0", cards[0])));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARD_ENVIRONMENT WHERE ID_CARD=@p0 AND ID_ENVIRONMENT=@p1 AND VALID=1", cards[1], booked.ID)));
        }

        [UIFact]
        public void ACardOfAnotherCustomerIsWrittenOnTheTranspondersUntilItsOwnCustomersDeparture()
        {
            ConsoleJobs.LogIn();
            // An access-controlled door with a card holder, and the card of a customer who leaves
            // it on the departure; another customer is the one loaded in the main window.
            BIGEnvironmentDB door = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            door.NRoom = Unique("A");
            door.TypeEnvironment = EnvironmentType.AccessControl;
            string error;
            Assert.True(door.SaveChanges("Administrator", out error), error);
            string holder = Unique("HOLDER/");
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)",
                ConsoleJobs.Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, GUEST_DATA) VALUES (@p0, 'Holder', @p1)", Globals.IDMelvetoHolderDevice, holder), door.ID);
            DateTime departure = DateTime.Today.AddDays(3).AddHours(10);
            int owner = NewCustomer(CustomerStaffState.CheckIn, ReservationState.CheckIn);
            ConsoleJobs.Scalar("UPDATE ENVIRONMENT_CUSTOMERS SET ID_ENVIRONMENT=@p0, DATE_DEPARTURE=@p1 WHERE ID_CUSTOMER=@p2", door.ID, departure, owner);
            // Without a first name, the card is read without its owner's (encrypted) name.
            ConsoleJobs.Scalar("UPDATE CUSTOMERS_STAFF SET NAME=NULL WHERE ID=@p0", owner);
            ulong number = (ulong)new Random().Next(100000, 999999);
            int card = ConsoleJobs.Insert("INSERT INTO CARDS (CARD_NUMBER, ID_CUSTOMER, VALID, BUS_WRITTEN) VALUES (@p0, @p1, 1, 1)", (long)number, owner);
            int access = ConsoleJobs.Insert("INSERT INTO CARD_ENVIRONMENT (ID_CARD, ID_ENVIRONMENT, ID_TIMESLOT, VALID) VALUES (@p0, @p1, 1, 1)", card, door.ID);
            BIGCustomerStaffDB loaded;
            Assert.True(Globals.BigQuery.GetCustomerStaffByID(NewCustomer(CustomerStaffState.CheckIn, ReservationState.CheckIn), out loaded, false));
            BIGCardDB cardDB;
            BIGCardEnvironmentDB accessDB;
            Assert.True(Globals.BigQuery.GetCardByIDCard(card, out cardDB));
            Assert.True(Globals.BigQuery.GetCardEnvironmentByID(access, out accessDB));
            if (Globals.Transponder == null)
                Globals.Transponder = new BIG.Static.AccessControl.BIGTransponder();

            using (MainForm main = new MainForm())
            {
                typeof(MainForm).GetField("CustomerLoaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, loaded);
                Assert.True((bool)typeof(MainForm).GetMethod("WriteAccessOnTransponder", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(main, new object[] { accessDB, cardDB, false, false }));
            }
            Assert.Equal(BIG.Static.BIG.GetHexStringFromByteArray(Globals.Transponder.GetArrayForAddTag(number, departure), false, false),
                ConsoleJobs.Scalar("SELECT VALUE FROM FAILED_BUS_OPERATION WHERE ADDRESS=@p0", holder));
        }

        [UIFact]
        public void ATemporaryReservationMovedToAnotherRoomInThePlannerTakesItsRoomLockWithIt()
        {
            ConsoleJobs.LogIn();
            // The operator's temporary hold on a room, which locks the room to the operator on this PC.
            BIGEnvironmentDB from = NewRoom(Unique("M")), to = NewRoom(Unique("M"));
            ConsoleJobs.Scalar("UPDATE ENVIRONMENT SET TEMPORARILY_LOCKED_USERNAME=@p0, TEMPORARILY_LOCKED_PCNAME=@p1 WHERE ID=@p2", Globals.CurrentUserLogged.Username, Environment.MachineName, from.ID);
            DateTime arrival = DateTime.Today.AddDays(20).AddHours(14);
            int hold = ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_CUSTOMERS (ID_ENVIRONMENT, DATE_ARRIVAL, DATE_DEPARTURE, STATE, RESERVATION_CODE) VALUES (@p0, @p1, @p2, @p3, @p4)",
                from.ID, arrival, arrival.AddHours(20), BIG.Static.EnumToString.ReservationStateAsString(ReservationState.Temporary), Unique("R"));

            using (MainForm main = new MainForm())
            {
                DevExpress.XtraScheduler.SchedulerStorage planner = ConsoleJobs.Field<DevExpress.XtraScheduler.SchedulerStorage>(main, "PlannerStorage");
                DevExpress.XtraScheduler.Appointment appointment = planner.CreateAppointment(DevExpress.XtraScheduler.AppointmentType.Normal);
                appointment.Description = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + hold + "\"><ID_CUSTOMER>#</ID_CUSTOMER><ID_SUITE_RESERVATION>0</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";
                planner.Appointments.Add(appointment);
                // The operator moves it to the other room.
                Assert.True((bool)typeof(MainForm).GetMethod("MoveReservationInPlanner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(main, new object[] { appointment, to.ID, arrival, arrival.AddHours(20) }));
            }
            Assert.Equal(to.ID, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_ENVIRONMENT FROM ENVIRONMENT_CUSTOMERS WHERE ID=@p0", hold)));
            Assert.Equal("", ConsoleJobs.Scalar("SELECT TEMPORARILY_LOCKED_USERNAME FROM ENVIRONMENT WHERE ID=@p0", from.ID));
            Assert.Equal(Globals.CurrentUserLogged.Username, ConsoleJobs.Scalar("SELECT TEMPORARILY_LOCKED_USERNAME FROM ENVIRONMENT WHERE ID=@p0", to.ID));
        }

        [UIFact]
        public void AStaffMembersFirstCardIsMadeAfterTheFormsMessageWhenTheServiceCardNumbersAreUsedUp()
        {
            ConsoleJobs.LogIn();
            // A staff member with no card yet; the service card numbers are used up (the plant's
            // numbering gives none for that type).
            BIGCustomerStaffDB staff = new BIGCustomerStaffDB(Globals.BigLogger, Globals.BigQuery);
            staff.Surname = Unique("Staff ");
            staff.IDType = (int)CustomerStaffTypeID.Staff;
            staff.State = CustomerStaffState.CheckIn;
            string error;
            Assert.True(staff.SaveChanges("Administrator", out error), error);
            Assert.Equal(0UL, Globals.BigQuery.GetNewCardNumberByCardType(CardType.Service));

            using (MainForm main = new MainForm())
            {
                ConsoleJobs.Field<System.Data.DataSet>(main, "_mDataSet").Tables.Add(Globals.NameDataSetRoomBookedList);
                typeof(MainForm).GetField("CustomerLoaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, staff);
                // The operator adds a card with none selected.
                Assert.Equal("Codici tessera esauriti per il tipo Servizio", ConsoleJobs.MessageOf(() => ConsoleJobs.Raise(main, "btnAddCard_Click")));
            }
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARDS WHERE ID_CUSTOMER=@p0 AND VALID=1", staff.ID)));
        }

        static IEnumerable<DevExpress.XtraTreeList.Nodes.TreeListNode> Flatten(IEnumerable<DevExpress.XtraTreeList.Nodes.TreeListNode> nodes)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
            {
                yield return node;
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode child in Flatten(node.Nodes))
                    yield return child;
            }
        }

        static int[] Counters(out int used)
        {
            using (CardsSummaryCounter form = new CardsSummaryCounter())
            {
                form.Show();
                Application.DoEvents();
                GridView view = (GridView)ConsoleJobs.Find<DevExpress.XtraGrid.GridControl>(form, "grdSummaryControl").MainView;
                Assert.True(view.RowCount > 0, "no card ranges shown");
                // The first range holds card numbers 1 to 999000.
                used = Convert.ToInt32(view.GetRowCellValue(0, "Used"));
                int[] counts = new[] { "Active", "Registered", "NotRegistered", "Blocked" }.Select(f => Convert.ToInt32(view.GetRowCellValue(0, f))).ToArray();
                form.Close();
                return counts;
            }
        }

        [UIFact]
        public void CardsSummaryCounterCountsTheCardsWrittenAndDeletesOldInactivatedOnes()
        {
            ConsoleJobs.LogIn();
            int usedBefore;
            int[] before = Counters(out usedBefore);
            Random random = new Random();
            string insert = "INSERT INTO CARDS (CARD_NUMBER, STATE, BUS_WRITTEN, LOST, CARD_TYPE, MANUFACTURER_SYSTEM, [TIMESTAMP]) VALUES (@p0, @p1, @p2, 0, @p3, @p4, @p5)";
            int system = (int)ManufacturerSystem.MelvetoTouchPoint;
            ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.Registered, true, (int)CardType.Guest, system, DateTime.Now);
            ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.Registered, false, (int)CardType.Guest, system, DateTime.Now);
            ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.NotRegistered, false, (int)CardType.Guest, system, DateTime.Now);
            ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.BlockedRegistered, true, (int)CardType.Guest, system, DateTime.Now);
            int old = ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.Inactivated, false, (int)CardType.Guest, system, DateTime.Now.AddDays(-30));
            int recent = ConsoleJobs.Insert(insert, random.Next(1, 999000), (int)CardState.Inactivated, false, (int)CardType.Guest, system, DateTime.Now.AddDays(-1));

            int usedAfter;
            int[] after = Counters(out usedAfter);
            Assert.Equal(usedBefore + 6, usedAfter);
            Assert.Equal(before.Select(c => c + 1).ToArray(), after);

            // Inactivated cards older than the days chosen are deleted once the operator confirms.
            using (CardsSummaryCounter form = new CardsSummaryCounter())
            {
                form.Show();
                Application.DoEvents();
                ConsoleJobs.Find<DevExpress.XtraEditors.SpinEdit>(form, "txtDelete").Value = 7;
                ConsoleJobs.WhileModal(f => f is CheckInOut && f.Text == "RequestUnregisteredCardsDelete", f => f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(),
                    () => ConsoleJobs.WhileModal(f => f is CheckInOut && f.Text == "UnregisteredCardsDeleted", f => f.Close(),
                        () => ConsoleJobs.Find<DevExpress.XtraEditors.SimpleButton>(form, "btnDelete").PerformClick()));
                form.Close();
            }
            Assert.Equal(0, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARDS WHERE ID=@p0", old)));
            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM CARDS WHERE ID=@p0", recent)));
        }
    }
}

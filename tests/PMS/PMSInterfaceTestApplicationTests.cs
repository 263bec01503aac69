using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Xunit;

namespace BIG.Tests
{
    // The PMS interface test application (030): its window over the PMS interface (016), worked through
    // its buttons' handlers. The interface finds the database through the registry: the test gives it the
    // value this machine's settings (config/this-machine.reg) give it.
    public class PMSInterfaceTestApplicationTests
    {
        // Fills the fields (name, text, …), presses the button and gives what the window shows:
        // its result line, the last error code and description.
        static string[] Press(Form form, string handler, params string[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
                ConsoleJobs.Field<Control>(form, fields[i]).Text = fields[i + 1];
            ConsoleJobs.Raise(form, handler);
            return new[] { ConsoleJobs.Field<Control>(form, "ErrorMemo").Text.Trim(), ConsoleJobs.Field<Control>(form, "LabelLastErrorCode").Text,
                ConsoleJobs.Field<Control>(form, "LabelLastErrorDescription").Text };
        }

        [UIFact]
        public void CheckInOfAReservationPutsItAndItsGuestInHotel()
        {
            Logger logger = new Logger(Path.GetTempPath(), "PMSInterfaceTestApplicationTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            // A room and a reservation of this run: the database may hold earlier runs' rows.
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            string error, code = Guid.NewGuid().ToString("N").Substring(0, 8);
            room.NRoom = "P" + code;
            room.TypeEnvironment = EnvironmentType.Room;
            Assert.True(room.SaveChanges("tests", out error), error);

            Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", TestDatabase.ConnectionString);
            using (Form window = new PMSInterfaceTestApplication.Form1())
            {
                window.Show();
                Assert.Equal("CreateReservation OK!", Press(window, "ButtonCreateReservation_Click", "EditRoomNumber_CreateReservation", room.NRoom,
                    "EditFirstName_CreateReservation", "Mario", "EditSurName_CreateReservation", "Rossi", "EditCity_CreateReservation", "Roma",
                    "EditReservationCode_CreateReservation", code)[0]);
                Assert.Equal(new[] { "CheckIn OK!", "0", "No error" }, Press(window, "ButtonCheckIn_Click", "EditReservationCode_CheckIn", code));
                Assert.Equal(new[] { "CheckIn failed!", "1001", "CheckIn ErrorMessage: Invalid ReservationCode" },
                    Press(window, "ButtonCheckIn_Click", "EditReservationCode_CheckIn", code + "X"));
                window.Close();
            }

            // The reservation is in hotel, and its guest, read back as the data layer reads guests, too.
            List<SelraLio> reservations;
            Assert.True(query.GetReservationByReservationCode(code, out reservations));
            Assert.Equal(ReservationState.inhotel, Assert.Single(reservations).State);
            BIGCustomerStaffDB guest;
            Assert.True(query.GetCustomerStaffByID(reservations[0].IDCustomer, out guest));
            Assert.Equal(new[] { "Mario", "Rossi", "Roma" }, new[] { guest.Name, guest.Surname, guest.City });
            Assert.Equal(CustomerStaffState.enabled, guest.State);
        }

        // A PMS check-out that gives only the room (reservation, customer code, names and city empty)
        // checks out the guest in hotel there: the reservation is archived.
        [UIFact]
        public void CheckOutGivingOnlyTheRoomArchivesTheReservationInHotelThere()
        {
            Logger logger = new Logger(Path.GetTempPath(), "PMSInterfaceTestApplicationTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            string error, code = Guid.NewGuid().ToString("N").Substring(0, 8);
            room.NRoom = "P" + code;
            room.TypeEnvironment = EnvironmentType.Room;
            Assert.True(room.SaveChanges("tests", out error), error);

            Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", TestDatabase.ConnectionString);
            using (Form window = new PMSInterfaceTestApplication.Form1())
            {
                window.Show();
                Assert.Equal("CreateReservation OK!", Press(window, "ButtonCreateReservation_Click", "EditRoomNumber_CreateReservation", room.NRoom,
                    "EditFirstName_CreateReservation", "Anna", "EditSurName_CreateReservation", "Bianchi", "EditCity_CreateReservation", "Milano",
                    "EditReservationCode_CreateReservation", code)[0]);
                Assert.Equal("CheckIn OK!", Press(window, "ButtonCheckIn_Click", "EditReservationCode_CheckIn", code)[0]);
                Melveto.Classes.PMSRequiredOperation[] operations;
                Assert.True(ConsoleJobs.Field<Melveto.Classes.PMSInterface>(window, "PMS").CheckOut("", "", "", "", "", room.NRoom, false, out operations));
                window.Close();
            }

            List<SelraLio> reservations;
            Assert.True(query.GetReservationByReservationCode(code, out reservations));
            Assert.Equal(ReservationState.archived, Assert.Single(reservations).State);
        }
    }
}

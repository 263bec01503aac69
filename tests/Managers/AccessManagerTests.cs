using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using BIG.Calrara.Managers;
using BIG.Calrara.Managers.AcccessManager.PMS;
using BIG.Calrara.Managers.AccessManager.Models.CiaoManager;
using BIG.Calrara.Managers.AccessManager.Models.SysDat;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The access manager (027) as the WCS service builds it: a card taken out of a holder (event 2) runs the
    // holder's action for the card's kind, direction and result.
    public class AccessManagerTests
    {
        static int Insert(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SET NOCOUNT ON; " + sql + "; SELECT SCOPE_IDENTITY();", cn))
            {
                cmd.Parameters.AddRange(parameters);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void EachCardTakenOutOfAHolderRunsTheHoldersAction()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            int known = Insert("INSERT INTO KNOWN_DEVICES (DEVICE_DESCRIPTION) VALUES ('access test holder')");
            int holder = Insert("INSERT INTO DEVICES (ACTIVE, ID_MELVETO_DEVICE, DESCRIPTION) VALUES (1, @KNOWN, 'access test holder')", new SqlParameter("@KNOWN", known));
            int scenario = Insert("INSERT INTO SCENARIOS (NAME, RUNNING, SYNCHRONIZED) VALUES ('access test card out', 0, 0)");
            Insert("INSERT INTO DEVICES_ACTIONS (ID_DEVICE, CARD_TYPE, CARD_DIRECTION, ACCESS_RESULT, ID_SCENARIO, TRUECOMMANDS, ENABLED) VALUES (@DEVICE, @TYPE, @DIRECTION, @RESULT, @SCENARIO, '', 1)",
                new SqlParameter("@DEVICE", holder), new SqlParameter("@TYPE", (object)(int)CardType.BIGCard),
                new SqlParameter("@DIRECTION", (int)MelvetoWCS_AccessControlResult.CardOut), new SqlParameter("@RESULT", (int)MelvetoWCS_AccessControlResult.CardOut),
                new SqlParameter("@SCENARIO", scenario));
            BIGDeviceDB device;
            Assert.True(query.GetDeviceByID(holder, out device));

            WCSAccessManager manager = new WCSAccessManager(ref logger, ref server, ref query, false);
            List<int> run = new List<int>();
            manager.ScenarioExecutionRequest += (id, instance) => run.Add(id);
            // Two guests take their cards out of the same holder, one after the other.
            manager.ExecActionAfterAccessOnDevice(device, (int)MelvetoWCS_AccessControlResult.CardOut, 2, 0, 1001, CardType.BIGCard, null, DateTime.Now);
            manager.ExecActionAfterAccessOnDevice(device, (int)MelvetoWCS_AccessControlResult.CardOut, 2, 0, 1002, CardType.BIGCard, null, DateTime.Now);

            Assert.Equal(new[] { scenario, scenario }, run);
        }

        // The mail of the cards about to expire goes out when one of them belongs to a customer who is gone.
        [Fact]
        public void TheExpiringCardsMailGoesOutWhenACardsCustomerIsGone()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            string drop = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AccessManagerTests-" + Guid.NewGuid())).FullName;
            Insert("DELETE FROM SETTINGS WHERE NAME IN ('EMail_Server', 'EMail_SenderMail'); INSERT INTO SETTINGS (NAME, VALUE) VALUES ('EMail_Server', @DROP), ('EMail_SenderMail', 'wcs@example.com')", new SqlParameter("@DROP", drop));
            BIGNotificationDB notification = new BIGNotificationDB(ref logger, TestDatabase.ConnectionString, false) { WithMail = true, MailReceivers = "desk@example.com" };
            BIGCardDB card = new BIGCardDB(ref logger, TestDatabase.ConnectionString, false) { IDCustomer = int.MaxValue, CardNumber = 4711 };

            WCSAccessManager manager = new WCSAccessManager(ref logger, ref server, ref query, false);
            typeof(WCSAccessManager).GetMethod("SendNotificationForExpiringCards", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { notification, new List<BIGCardDB> { card } });

            Assert.Single(Directory.GetFiles(drop, "*.eml"));
        }

        // A room of this run, known to the PMS by its number.
        static string Room(Logger logger, BIGQuery query)
        {
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.NRoom = room.PMSNRoom = new Random().Next(1000, 6999).ToString();
            room.TypeEnvironment = EnvironmentType.Room;
            string error;
            Assert.True(room.SaveChanges("tests", out error), error);
            return room.NRoom;
        }

        // A CiaoManager reservation whose date cannot be read does not keep the next one of the same response from being booked.
        [Fact]
        public void ACiaoManagerReservationWithAnUnreadableDateLeavesTheNextOneBooked()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            string room = Room(logger, query);
            int code = new Random().Next(10000000, 99999999);
            CiaoManagerInterface ciao = new CiaoManagerInterface(ref logger, ref server, ref query);
            typeof(CiaoManagerInterface).GetMethod("HandleCiaoManagerRequest", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ciao, new object[] { new CiaoManagerResponse { Reservations = new[] {
                new CiaoManagerReservation { Id = code, Valid = true, From_date = "1/1/2030", To_date = "3/1/2030", Guest_last_name = "Rossi", Room_id = "1", Room_name = room },
                new CiaoManagerReservation { Id = code + 1, Valid = true, From_date = "2030-01-01", To_date = "2030-01-03", Guest_last_name = "Bianchi", Room_id = "1", Room_name = room } } } });

            List<SelraLio> booked;
            Assert.True(query.GetReservationByReservationCode((code + 1).ToString(), out booked));
        }

        // A SysDat record without a room type does not keep the next record of the same batch from being booked.
        [Fact]
        public void ASysDatRecordWithoutARoomTypeLeavesTheNextOneBooked()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            string room = Room(logger, query);
            string code = new Random().Next(10000000, 99999999).ToString();
            SysDatInterface sysDat = new SysDatInterface(ref logger, ref server, ref query);
            typeof(SysDatInterface).GetMethod("HandleSysDatRequest", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sysDat, new object[] { new[] {
                new SysDatReservationData { Number = code + "0", Name = "Rossi", Status = "I", Validity = SysDatReservationValidity.VALID_BOOKING, Arrival = DateTime.Today.AddDays(1), Departure = DateTime.Today.AddDays(3) },
                new SysDatReservationData { Number = code + "1", Name = "Bianchi", Status = "I", Validity = SysDatReservationValidity.VALID_BOOKING, Arrival = DateTime.Today.AddDays(1), Departure = DateTime.Today.AddDays(3),
                    Roomtypes = new[] { new SysDatRoomTypes { RoomNum = room } } } } });

            List<SelraLio> booked;
            Assert.True(query.GetReservationByReservationCode(code + "1", out booked));
        }

        // An Oracle room move whose reservation code matches no reservation is marked handled, not left pending for every poll.
        [Fact]
        public void AnOracleRoomMoveForAnUnknownReservationIsMarkedHandled()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            int move = Insert("INSERT INTO PMS_FIAS_KM ([G#], RN, RO, WS, STATE, DA_TI) VALUES (@CODE, @ROOM, '7997', '', 1, GETDATE())",
                new SqlParameter("@CODE", new Random().Next(100000000, 199999999)), new SqlParameter("@ROOM", Room(logger, query)));
            OracleInterface oracle = new OracleInterface(ref logger, ref server, ref query);
            typeof(OracleInterface).GetMethod("Elaborate_FiasKM_Requests", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oracle, null);

            Assert.Equal(2, Insert("SELECT STATE FROM PMS_FIAS_KM WHERE ID=@ID", new SqlParameter("@ID", move)));
        }

        // A SoftHotel polling pass that ends after Stop does not start the polling again: a file the PMS writes afterwards is not read.
        [Fact]
        public void ASoftHotelPollingPassEndingAfterStopLeavesThePollingStopped()
        {
            Logger logger = new Logger(Path.GetTempPath(), "AccessManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AccessManagerTests-" + Guid.NewGuid())).FullName;
            Insert("DELETE FROM SETTINGS WHERE NAME IN ('PMS_SoftHotelPath', 'PMS_SoftHotelProtocol'); INSERT INTO SETTINGS (NAME, VALUE) VALUES ('PMS_SoftHotelPath', @PATH), ('PMS_SoftHotelProtocol', @POLLING)",
                new SqlParameter("@PATH", folder), new SqlParameter("@POLLING", ((int)PMSExchangeProtocol.Polling).ToString()));
            SoftHotelInterface softHotel = new SoftHotelInterface(ref logger, ref server, ref query);
            Assert.True(softHotel.Start());
            // Stop comes while a pass is running: the pass ends after it.
            Assert.True(softHotel.Stop());
            typeof(SoftHotelInterface).GetMethod("timerReloadFileITC_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(softHotel, new object[] { null, null });

            string line = Guid.NewGuid() + ";1;1";
            File.WriteAllText(Path.Combine(folder, "ITC.txt"), line);
            System.Threading.Thread.Sleep(7000);
            Assert.Equal(0, Insert("SELECT COUNT(*) FROM PMS_RAW_REQUESTS WHERE REQUEST=@REQUEST", new SqlParameter("@REQUEST", line)));
        }
    }
}

using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The PMS manager (027) with FIAS selected, as the access manager's PMS side runs: it builds the FIAS
    // interface, which links to the PMS (the test plays it on 127.0.0.1), stores each record received and,
    // on its polling, hands the check-ins to the PMS interface (022), which books the room and gives the
    // guest a card with the rights to it.
    public class FIASCheckInTests
    {
        static readonly string[] None = new string[0];

        static void Send(NetworkStream stream, string record)
        {
            byte[] frame = Encoding.ASCII.GetBytes("\x02" + record + "\x03");
            stream.Write(frame, 0, frame.Length);
        }

        // The next STX…ETX record from the interface, without its framing bytes (it ends each with CR LF).
        static string Receive(NetworkStream stream)
        {
            StringBuilder record = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != 0x03)
            {
                Assert.NotEqual(-1, b);
                if (b == 0x02) record.Clear();
                else record.Append((char)b);
            }
            return record.ToString();
        }

        static object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.AddRange(parameters);
                cn.Open();
                object value = cmd.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (condition()) return true;
                Thread.Sleep(250);
            }
            return condition();
        }

        // Selects FIAS on a peer port, starts the PMS manager, plays the link start and sends the check-in
        // record; then waits until the interface has handled the raw request of it.
        static void CheckInThroughFIAS(string record)
        {
            string cn = TestDatabase.ConnectionString;
            TcpListener pms = new TcpListener(IPAddress.Loopback, 0);
            pms.Start();
            int port = ((IPEndPoint)pms.LocalEndpoint).Port;
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_SelectedPMS", "VALUE", ((int)PMS.FIAS).ToString());
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_FIASHost", "VALUE", "127.0.0.1");
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_FIASPort", "VALUE", port.ToString());
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_FIASPollingDBInterval", "VALUE", "1");
            // The first card of a check-in is made by the check-in itself.
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_AutoCreateFirstCard", "VALUE", ((int)PMSAction.LogicToPMS_CustomerCheckIn).ToString());

            Logger logger = new Logger(Path.GetTempPath(), "FIASCheckInTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            BIGServer server = new BIGServer();
            WCSPMSManager manager = new WCSPMSManager(ref logger, ref server, ref query);
            try
            {
                Assert.True(manager.Start());
                var accept = pms.AcceptTcpClientAsync();
                Assert.True(accept.Wait(20000), "the FIAS interface did not connect");
                using (TcpClient link = accept.Result)
                {
                    NetworkStream stream = link.GetStream();
                    stream.ReadTimeout = 20000;
                    string now = "DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";
                    Send(stream, "LS|" + now);
                    // The interface answers with its link description and ends it with LA.
                    while (!Receive(stream).StartsWith("LA|")) { }
                    Send(stream, record);
                    Assert.True(WaitFor(() => Convert.ToBoolean(Scalar("SELECT HANDLED FROM PMS_RAW_REQUESTS WHERE REQUEST=@REQUEST",
                        new SqlParameter("@REQUEST", record)) ?? false), 60), "the check-in was not handled");
                }
            }
            finally
            {
                manager.Dispose();
                pms.Stop();
            }
        }

        [Fact]
        public void AGuestCheckInBooksTheRoomAndGivesTheGuestACardForIt()
        {
            Logger logger = new Logger(Path.GetTempPath(), "FIASCheckInTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            // A room and a reservation of this run: the database may hold earlier runs' rows.
            string number = new Random().Next(1000, 6999).ToString(), code = new Random().Next(10000000, 99999999).ToString();
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.NRoom = number;
            room.TypeEnvironment = EnvironmentType.Room;
            string error;
            Assert.True(room.SaveChanges("tests", out error), error);

            string record = "GI|RN" + number + "|G#" + code + "|GNRossi|GFMario|GA" + DateTime.Today.ToString("yyMMdd") + "|GD" + DateTime.Today.AddDays(2).ToString("yyMMdd")
                + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";
            CheckInThroughFIAS(record);

            Assert.True(string.IsNullOrEmpty(Scalar("SELECT EXCEPTION_MESSAGE FROM PMS_RAW_REQUESTS WHERE REQUEST=@REQUEST", new SqlParameter("@REQUEST", record)) as string));
            // The room is booked for the guest, checked in.
            object reservation = Scalar("SELECT ID FROM ENVIRONMENT_CUSTOMERS WHERE RESERVATION_CODE=@CODE AND ID_ENVIRONMENT=@ROOM", new SqlParameter("@CODE", code), new SqlParameter("@ROOM", room.ID));
            Assert.NotNull(reservation);
            Assert.Equal(EnumToString.ReservationStateAsString(ReservationState.CheckIn), Scalar("SELECT STATE FROM ENVIRONMENT_CUSTOMERS WHERE ID=@ID", new SqlParameter("@ID", reservation)));
            object customer = Scalar("SELECT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS WHERE ID=@ID", new SqlParameter("@ID", reservation));
            BIGCustomerStaffDB guest;
            Assert.True(query.GetCustomerStaffByID(Convert.ToInt32(customer), out guest));
            Assert.Equal(new[] { "Rossi", "Mario" }, new[] { guest.Surname, guest.Name });
            // The guest has a valid card of the reservation, and the card opens the room.
            object card = Scalar("SELECT ID FROM CARDS WHERE ID_ENVIRONMENT_CUSTOMER=@RES AND ID_CUSTOMER=@CUSTOMER AND VALID=1",
                new SqlParameter("@RES", reservation), new SqlParameter("@CUSTOMER", customer));
            Assert.NotNull(card);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CARD_ENVIRONMENT WHERE ID_CARD=@CARD AND ID_ENVIRONMENT=@ROOM AND VALID=1",
                new SqlParameter("@CARD", card), new SqlParameter("@ROOM", room.ID))));
        }

        [Fact]
        public void ACheckInForARoomThatDoesNotExistIsRefused()
        {
            string record = "GI|RN7999|G#71002|GNBianchi|GFLuca|GA" + DateTime.Today.ToString("yyMMdd") + "|GD" + DateTime.Today.AddDays(2).ToString("yyMMdd")
                + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";
            int guests = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CUSTOMERS_STAFF"));
            CheckInThroughFIAS(record);

            string refusal = "CheckIn: room number '7999' not found.";
            Assert.Equal(refusal, Scalar("SELECT EXCEPTION_MESSAGE FROM PMS_RAW_REQUESTS WHERE REQUEST=@REQUEST", new SqlParameter("@REQUEST", record)));
            Assert.Equal((int)PMSResult.Error, Convert.ToInt32(Scalar("SELECT RESULT_CODE FROM PMS_CLIENT_ACTIONS WHERE RESULT_DESCRIPTION=@TEXT", new SqlParameter("@TEXT", refusal))));
            // Nothing is booked and no card is made.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ENVIRONMENT_CUSTOMERS WHERE RESERVATION_CODE='71002'")));
            Assert.Equal(guests, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CUSTOMERS_STAFF")));
        }
    }
}

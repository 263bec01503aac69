using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Threading;
using BIG.Calrara.Libraries.Classes;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Shared.Classes;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The core manager (026) as the WCS service runs it: it loads the active weekly plannings, and an action
    // that falls due writes the planning's preset value to the planning's address.
    public class WeeklyPlanningTests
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

        // Runs the test on a load control handler that has loaded a new control group (minimum 10,
        // threshold 1000) reading its total power on the address given; the group is active in
        // the database only while the handler loads it.
        static void WithControlGroup(string address, Action<BIGLoadControlHandler, int, string> test)
        {
            string guid = Guid.NewGuid().ToString().ToUpper();
            int id = Insert("INSERT INTO CONTROL_GROUP (NAME, ACTIVE, INSTANCEGUID_TOTAL_POWER_USED, TOTAL_POWER_USED_ADDRESS, MIN_POWER, P0, USE_P1, USE_P2) VALUES ('load control test', 1, @GUID, @ADDRESS, 10, 1000, 0, 0)",
                new SqlParameter("@GUID", guid), new SqlParameter("@ADDRESS", address));
            Logger logger = new Logger(Path.GetTempPath(), "WeeklyPlanningTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGLoadControlHandler handler = new BIGLoadControlHandler(ref logger, ref query);
            ConsoleJobs.Scalar("UPDATE CONTROL_GROUP SET ACTIVE = 0 WHERE ID = @p0", id);
            test(handler, id, guid);
        }

        // A power reading on an address of fewer than three segments reaches the control group
        // that reads its power there.
        [Fact]
        public void AControlGroupGetsItsPowerReadingOnATwoLevelAddress()
        {
            WithControlGroup("1/4", (handler, id, guid) =>
            {
                handler.OnAddressReceived(guid, "1/4", "500");
                Assert.Equal(500.0, handler.ControlGroups.Find(g => g.ControlGroupDB.ID == id).TotPowerUsed);
            });
        }

        // A power reading over the threshold turns the control group to its switching-off state.
        [Fact]
        public void AControlGroupOverItsThresholdTurnsToSwitchingOff()
        {
            WithControlGroup("1/4/5", (handler, id, guid) =>
            {
                handler.OnAddressReceived(guid, "1/4/5", "1500");
                Assert.IsType<BIGControlGroupOff>(Assert.Single(handler.ControlGroups));
            });
        }

        [Fact]
        public void AWeeklyPlanningActionFallsDueAndIsApplied()
        {
            string cn = TestDatabase.ConnectionString;
            string guid = Guid.NewGuid().ToString().ToUpper();
            // The action of today (Monday 1 … Sunday 7) at the next quarter hour, the key the handler's timer builds.
            DateTime now = DateTime.Now;
            int day = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
            int minutes = (now.Hour * 60 + now.Minute) / 15 * 15 + 15;
            int planning = Insert("INSERT INTO WEEKLY_PLANNINGS (NAME, ACTIVE, INSTANCEGUID, ADDRESS, WRITECASE, RESETKIND, T1) VALUES ('weekly planning test', 1, @GUID, '1/1/2', 1, 0, '21.5')",
                new SqlParameter("@GUID", guid));
            Insert("INSERT INTO WEEKLY_PLANNING_ACTIONS (IDWEEKLYPLANNING, DAY, PROGRESSIVETIME, COMMANDS) VALUES (@PLANNING, @DAY, @MINUTES, 'T1')",
                new SqlParameter("@PLANNING", planning), new SqlParameter("@DAY", day), new SqlParameter("@MINUTES", minutes));

            BIGServer server = new BIGServer();
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            Assert.True(server.ConnectToMasterGateway());
            Logger logger = new Logger(Path.GetTempPath(), "WeeklyPlanningTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            DalsaLix manager = new DalsaLix(ref logger, ref query, ref server);
            try
            {
                Assert.True(manager.Start());
                // The handler's timer fires on quarter hours only: the test makes the action fall due through
                // the handler the manager created, as its timer does.
                BIGWeeklyPlanningHandler handler = (BIGWeeklyPlanningHandler)typeof(DalsaLix)
                    .GetField("_BIGWeeklyPlanningHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
                BIGWeeklyPlanning weekly = handler.WeeklyPlannings.Find(w => w.BIGWeeklyPlanningDB.ID == planning);
                Assert.NotNull(weekly);
                weekly.ExecuteCommandWithDelay(day + "-" + minutes);

                // The planning waits 1 to 11 s at random before it writes.
                string value = null;
                for (int i = 0; i < 130 && value != "21.5"; i++)
                {
                    Thread.Sleep(100);
                    server.GetAddressValue(guid, "1/1/2", out value);
                }
                Assert.Equal("21.5", value);
            }
            finally
            {
                manager.Stop();
            }
        }

        // A data process averages the numeric telegrams of its window and skips one whose state is not a number.
        [Fact]
        public void ADataProcessSkipsANonNumericTelegram()
        {
            string cn = TestDatabase.ConnectionString;
            string guid = Guid.NewGuid().ToString().ToUpper();
            DateTime now = DateTime.Now.AddHours(-2);
            DateTime start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute / 15 * 15, 0);
            string[] states = { "20", "abc", "22" };
            for (int i = 0; i < states.Length; i++)
                Insert("INSERT INTO LOG_TELEGRAMS (INSTANCEGUID, ADDRESS, STATE, LOG_DATETIME) VALUES (@GUID, '1/1/3', @STATE, @TIME)",
                    new SqlParameter("@GUID", guid), new SqlParameter("@STATE", states[i]), new SqlParameter("@TIME", start.AddMinutes(i + 1)));
            // Average (1) over 15 minutes (0) of the telegrams (1) of 1/1/3.
            int process = Insert("INSERT INTO DATA_PROCESS (NAME, ACTIVE, DELETED, UPDATED, KIND, [FUNCTION], OBJECTKIND, INSTANCEGUID, ADDRESS, RANGE, RANGE_UM, REPEATELABORATION_WITHOUTVALUE) "
                + "VALUES ('data process test', 1, 0, 0, 0, 1, 1, @GUID, '1/1/3', 15, 0, 0)", new SqlParameter("@GUID", guid));

            BIGServer server = new BIGServer();
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            Assert.True(server.ConnectToMasterGateway());
            Logger logger = new Logger(Path.GetTempPath(), "WeeklyPlanningTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            DalsaLix manager = new DalsaLix(ref logger, ref query, ref server);
            try
            {
                Assert.True(manager.Start());
                object value = null;
                using (SqlConnection connection = new SqlConnection(cn))
                using (SqlCommand cmd = new SqlCommand("SELECT [VALUE] FROM LOG_DATA_PROCESSED WHERE ID_DATAPROCESS = @ID AND STARTPROCESS = @START", connection))
                {
                    cmd.Parameters.AddWithValue("@ID", process);
                    cmd.Parameters.AddWithValue("@START", start);
                    connection.Open();
                    for (int i = 0; i < 150 && value == null; i++)
                    {
                        Thread.Sleep(100);
                        value = cmd.ExecuteScalar();
                    }
                }
                Assert.Equal("21", value);
            }
            finally
            {
                manager.Stop();
            }
        }

        // A data process whose source is another data process closes its window 15 minutes after its end and then
        // refreshes its output variable live: a one-minute window that ended 16 minutes ago is published.
        [Fact]
        public void ADataProcessOnADataProcessRefreshesItsOutputVariable()
        {
            string cn = TestDatabase.ConnectionString;
            string output = "DP/" + Guid.NewGuid().ToString().ToUpper();
            DateTime now = DateTime.Now.AddMinutes(-17);
            DateTime start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            int source = Insert("INSERT INTO DATA_PROCESS (NAME, ACTIVE, DELETED, UPDATED) VALUES ('data process source test', 0, 0, 0)");
            Insert("INSERT INTO LOG_DATA_PROCESSED (ID_DATAPROCESS, STARTPROCESS, ENDPROCESS, [VALUE], TEMP) VALUES (@ID, @START, @END, '7', 0)",
                new SqlParameter("@ID", source), new SqlParameter("@START", start), new SqlParameter("@END", start.AddSeconds(30)));
            // Average (1) over 1 minute (0) of the results of the data process (2) source, into the output variable.
            Insert("INSERT INTO DATA_PROCESS (NAME, ACTIVE, DELETED, UPDATED, KIND, [FUNCTION], OBJECTKIND, OBJECTID, OUTPUT_VARIABLE, RANGE, RANGE_UM, REPEATELABORATION_WITHOUTVALUE) "
                + "VALUES ('data process on data process test', 1, 0, 0, 0, 1, 2, @SOURCE, @OUTPUT, 1, 0, 0)", new SqlParameter("@SOURCE", source), new SqlParameter("@OUTPUT", output));

            BIGServer server = new BIGServer();
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            Assert.True(server.ConnectToMasterGateway());
            Logger logger = new Logger(Path.GetTempPath(), "WeeklyPlanningTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            DalsaLix manager = new DalsaLix(ref logger, ref query, ref server);
            try
            {
                Assert.True(manager.Start());
                string value = null;
                for (int i = 0; i < 150 && value != "7"; i++)
                {
                    Thread.Sleep(100);
                    server.GetAddressValue("22222222-2222-2222-2222-222222222222", output, out value);
                }
                Assert.Equal("7", value);
            }
            finally
            {
                manager.Stop();
            }
        }
    }
}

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
    }
}

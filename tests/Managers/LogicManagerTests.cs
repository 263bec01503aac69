using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The logic manager (028) as the WCS service runs it: on the server's address update it evaluates the
    // logics in RPN that name the address, and a logic whose condition turns true runs its TRUE scenario.
    public class LogicManagerTests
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

        static int Scenario(string name)
        {
            return Insert("INSERT INTO SCENARIOS (NAME, RUNNING, SYNCHRONIZED) VALUES (@NAME, 0, 0)", new SqlParameter("@NAME", name));
        }

        static int Logic(string function, int scenario)
        {
            int id = Insert("INSERT INTO BIGLOGICS (DESCRIPTION, ACTIVE, DELETED, KIND, NOTIFICATIONKIND, NULLCASEVALUE, IDACTIVATIONLOGIC, EVALUATION_MASKING_TIME, LOGICFUNCTION, UPDATED) "
                + "VALUES (@DESCRIPTION, 1, 0, @KIND, @NOTIFICATIONKIND, @NULLCASEVALUE, -1, 0, @LOGICFUNCTION, 0)",
                new SqlParameter("@DESCRIPTION", "logic test " + function),
                new SqlParameter("@KIND", (int)BIGLogicKind.AutomaticSystem),
                new SqlParameter("@NOTIFICATIONKIND", (int)BIGLogicNotificationKind.OnValueChanged),
                new SqlParameter("@NULLCASEVALUE", (int)BIGLogicNullValueCase.ncvNone),
                new SqlParameter("@LOGICFUNCTION", function));
            Insert("INSERT INTO BIGLOGIC_SCENARIO_TRUE (ID_BIGLOGIC, ID_SCENARIO) VALUES (@LOGIC, @SCENARIO)",
                new SqlParameter("@LOGIC", id), new SqlParameter("@SCENARIO", scenario));
            return id;
        }

        [Fact]
        public void ALogicWhoseConditionHoldsRunsItsScenarioAndOneWhoseConditionFailsDoesNot()
        {
            string cn = TestDatabase.ConnectionString;
            string guid = Guid.NewGuid().ToString().ToUpper();
            Insert("INSERT INTO ADDRESSES (NAME, ADDRESS, INSTANCEGUID, ACTIVE, DELETED) VALUES ('logic test', '1/1/1', @GUID, 1, 0)", new SqlParameter("@GUID", guid));
            int holds = Scenario("logic test holds " + guid);
            int fails = Scenario("logic test fails " + guid);
            Logic(guid + "_1/1/1 1 =", holds);
            Logic(guid + "_1/1/1 5 =", fails);

            BIGServer server = new BIGServer();
            BIGServer3EventSink sink = new BIGServer3EventSink();
            IConnectionPoint point;
            Guid events = typeof(IBIGServer3Events).GUID;
            ((IConnectionPointContainer)server).FindConnectionPoint(ref events, out point);
            int cookie;
            point.Advise(sink, out cookie);
            List<int> ran = new List<int>();
            ManualResetEvent running = new ManualResetEvent(false);
            sink.OnEventScenarioRunning += (scenario, request, state) =>
            {
                lock (ran) ran.Add(scenario);
                if (scenario == holds && state) running.Set();
            };
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            Assert.True(server.ConnectToMasterGateway());
            Assert.True(server.Login("Administrator", "Administrator", "1040", "tests"));
            Assert.True(server.PopulateTree(true, true));
            long id;
            Assert.True(server.Write(guid, "1/1/1", "0", 0, out id));

            Logger logger = new Logger(Path.GetTempPath(), "LogicManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            WCSLogicManager manager = new WCSLogicManager(ref logger, ref server, ref query, "");
            try
            {
                Assert.True(manager.Start());
                // The first load evaluates each logic once (0 = 1 and 0 = 5: both false), which runs nothing.
                manager.LoadBIGLogicsCollectionFromDB();
                Thread.Sleep(3000);
                Assert.DoesNotContain(holds, ran);

                // The address turns 1, and the server's update reaches the manager as the service hands it on.
                Assert.True(server.Write(guid, "1/1/1", "1", 0, out id));
                string value = null;
                for (int i = 0; i < 20 && value != "1"; i++) { Thread.Sleep(100); server.GetAddressValue(guid, "1/1/1", out value); }
                manager.OnEventAddressUpdated(guid, "1/1/1", "1");

                Assert.True(running.WaitOne(10000), "the scenario of the logic that holds did not run");
                Thread.Sleep(1000);
                lock (ran) Assert.DoesNotContain(fails, ran);
            }
            finally
            {
                manager.Dispose();
            }
        }

        // TODAY_NOYEAR is today's date in year 1, so a logic comparing it with itself holds.
        [Fact]
        public void ALogicUsingTodayWithoutYearEvaluates()
        {
            Assert.True(Evaluated("TODAY_NOYEAR TODAY_NOYEAR DATE=").CurrentValue);
        }

        // IF takes the condition from the top, then the true and the false value.
        [Fact]
        public void ALogicUsingIfTakesTheValueOfItsCondition()
        {
            Assert.True(Evaluated("0 1 TRUE IF").CurrentValue);
        }

        // An IF whose condition cannot be read gives TYPE_MISMATCH, which a true operand of OR still decides.
        [Fact]
        public void AnIfWhoseConditionCannotBeReadLeavesTheRestOfTheLogicItsOperands()
        {
            Assert.True(Evaluated("TRUE 0 1 OPEN IF OR").CurrentValue);
        }

        // A SELECT one of whose values, not the deepest, cannot be read gives TYPE_MISMATCH and leaves the entry below its operands.
        [Fact]
        public void ASelectWithAValueThatCannotBeReadLeavesTheEntryBelowItsOperands()
        {
            Assert.Equal(new[] { BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate.TYPE_MISMATCH, "7" }, Selected("7", "10", "OPEN", "30", "15", "3", "0"));
        }

        // A SELECT whose target cannot be read gives TYPE_MISMATCH and leaves the entry below its operands.
        [Fact]
        public void ASelectWithATargetThatCannotBeReadLeavesTheEntryBelowItsOperands()
        {
            Assert.Equal(new[] { BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate.TYPE_MISMATCH, "7" }, Selected("7", "10", "20", "30", "OPEN", "3", "0"));
        }

        // A CALENDAR whose date cannot be read gives TYPE_MISMATCH, not the calendar's answer for a date in year one.
        [Fact]
        public void ACalendarWhoseDateCannotBeReadGivesTypeMismatch()
        {
            Logger logger = new Logger(Path.GetTempPath(), "LogicManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            CultureInfo culture = new CultureInfo(1033, false);
            List<BIGCalendarDB> calendars = new List<BIGCalendarDB> { new BIGCalendarDB { ID = 5 } };
            BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate rpn = new BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate(null, ref logger, ref server, ref query, ref culture, ref calendars);
            rpn.Push("OPEN");
            rpn.Push("5");
            Assert.True(rpn.Function_Calendar());
            Assert.Equal(BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate.TYPE_MISMATCH, rpn.Pop());
        }

        // A secondary alarm going back to false with a log row still open reports the alarm solved.
        [Fact]
        public void ASecondaryAlarmGoingBackToFalseWithAnOpenLogRowReportsItSolved()
        {
            Logger logger = new Logger(Path.GetTempPath(), "LogicManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            CultureInfo culture = new CultureInfo(1033, false);
            List<BIGCalendarDB> calendars = new List<BIGCalendarDB>();
            BIG.Calrara.Managers.LogicManager.Models.BIGLogic logic = new BIG.Calrara.Managers.LogicManager.Models.BIGLogic(ref logger, ref query, ref server, ref culture, ref calendars);
            logic.ID = Insert("INSERT INTO BIGLOGICS (DESCRIPTION) VALUES ('logic test secondary alarm')");
            logic.Kind = BIGLogicKind.SecondaryAlarm;
            Insert("INSERT INTO BIGLOGICS_LOG (ID_BIGLOGIC, STATE, [TIMESTAMP]) VALUES (@LOGIC, @STATE, @TIMESTAMP)",
                new SqlParameter("@LOGIC", logic.ID), new SqlParameter("@STATE", (object)(int)BIGLogicLogState.BIGLOGIC_STATE_NONE), new SqlParameter("@TIMESTAMP", DateTime.Now.AddMinutes(-1)));
            List<string> notes = new List<string>();
            logic.OnNotificationRequest += (id, alarm, kind, description, solution, timestamp, value) => notes.Add(solution);

            logic.CurrentValue = false;
            logic.LogicEvaluationValueChange();

            Assert.Equal(new[] { "Alarm solved." }, notes);
        }

        // The stack, top first, after SELECT over the operands pushed in the given order (its values, then target, count and direction).
        static string[] Selected(params string[] operands)
        {
            Logger logger = new Logger(Path.GetTempPath(), "LogicManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            CultureInfo culture = new CultureInfo(1033, false);
            List<BIGCalendarDB> calendars = new List<BIGCalendarDB>();
            BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate rpn = new BIG.Calrara.Managers.LogicManager.Models.BIGRPNEvaluate(null, ref logger, ref server, ref query, ref culture, ref calendars);
            foreach (string operand in operands)
                rpn.Push(operand);
            Assert.True(rpn.Function_Select());
            List<string> stack = new List<string>();
            while (rpn.StackCount > 0)
                stack.Add(rpn.Pop());
            return stack.ToArray();
        }

        // A logic of the logic manager's own model with the given function, evaluated once.
        static BIG.Calrara.Managers.LogicManager.Models.BIGLogic Evaluated(string function)
        {
            Logger logger = new Logger(Path.GetTempPath(), "LogicManagerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            CultureInfo culture = new CultureInfo(1033, false);
            List<BIGCalendarDB> calendars = new List<BIGCalendarDB>();
            BIG.Calrara.Managers.LogicManager.Models.BIGLogic logic = new BIG.Calrara.Managers.LogicManager.Models.BIGLogic(ref logger, ref query, ref server, ref culture, ref calendars);
            logic.LogicFunctionToEvaluate = function;
            logic.Evaluate(true);
            return logic;
        }
    }
}

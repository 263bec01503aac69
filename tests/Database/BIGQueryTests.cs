using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using Xunit;

namespace BIG.Tests
{
    // The data layer as the programs use it: a BIGQuery on the plant's connection string.
    public class BIGQueryTests
    {
        [Fact]
        public void AnEnvironmentSavedIsReadBackByItsID()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.EnvironmentDescription = "Room 101";
            room.NRoom = "101";
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            Assert.True(room.ID > 0);

            BIGEnvironmentDB readBack;
            Assert.True(query.GetEnvironmentByID(room.ID, out readBack));
            Assert.Equal("Room 101", readBack.EnvironmentDescription);
            Assert.Equal("101", readBack.NRoom);

            Assert.False(query.GetEnvironmentByID(room.ID + 1000, out readBack));
            Assert.Null(readBack);
        }

        [Fact]
        public void AUserInTwoGroupsGetsANotificationLinkedToOneOfThem()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            int user = ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, DELETED) VALUES (@p0, '', 0)", "TwoGroups");
            int unlinked = ConsoleJobs.Insert("INSERT INTO USERGROUPS (NAME_GROUP, DELETED) VALUES ('Unlinked', 0)");
            int linked = ConsoleJobs.Insert("INSERT INTO USERGROUPS (NAME_GROUP, DELETED) VALUES ('Linked', 0)");
            ConsoleJobs.Insert("INSERT INTO USERS_USERGROUPS (ID_USER, ID_USERGROUP) VALUES (@p0, @p1)", user, unlinked);
            ConsoleJobs.Insert("INSERT INTO USERS_USERGROUPS (ID_USER, ID_USERGROUP) VALUES (@p0, @p1)", user, linked);
            ConsoleJobs.Insert("INSERT INTO NOTIFICATION_USERGROUPS (ID_NOTIFICATION, ID_USERGROUP, NOTIFICATION_KIND) VALUES (@p0, @p1, @p2)", 4711, linked, (int)NotificationKind.Mail);

            string enabled;
            Assert.True(query.SendNotifyToUser(4711, "TwoGroups", NotificationKind.Mail, out enabled));
        }

        [Fact]
        public void AReportSavedNewThenEditedKeepsTheEdit()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            BIGReportHTMLDB report = new BIGReportHTMLDB(ref logger, TestDatabase.ConnectionString, false);
            report.Description = "Daily report";
            report.Html = "<p>first</p>";
            string error;
            Assert.True(report.SaveChanges("Administrator", out error), error);

            report.Html = "<p>second</p>";
            Assert.True(report.SaveChanges("Administrator", out error), error);

            BIGReportHTMLDB readBack;
            Assert.True(query.GetBIGReportHTMLByID(report.ID, out readBack));
            Assert.Equal("<p>second</p>", readBack.Html);
        }

        [Fact]
        public void ANewAreaKeepsItsCustomID()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            BIGAreaDB area = new BIGAreaDB(ref logger, TestDatabase.ConnectionString, false);
            area.AreaDescription = "Floor 1";
            string error;
            Assert.True(area.SaveChanges("Administrator", out error), error);
            Assert.Equal(area.ID, area.CustomID);

            BIGAreaDB readBack;
            Assert.True(query.GetAreaByID(area.ID, out readBack));
            Assert.Equal(area.ID, readBack.CustomID);
        }

        [Fact]
        public void AnEnvironmentWhoseDevicesAreAllLockedIsListedAsAllLocked()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.EnvironmentDescription = "Room 102";
            room.NRoom = "102";
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            for (int i = 0; i < 2; i++)
            {
                int door = ConsoleJobs.Insert("INSERT INTO DEVICES (DESCRIPTION, LOCKED) VALUES ('Door', 1)");
                ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", door, room.ID);
            }

            List<BIGEnvironment> rooms;
            Exception exception;
            Assert.True(query.WWW_GetEnvironmentByWhereClause(" AND ENVIRONMENT.ID = " + room.ID, out rooms, out exception), exception?.Message);
            Assert.Equal(EnvironmentDeviceLockedState.AllLocked, Assert.Single(rooms).Locked);
        }

        [Fact]
        public void AWeeklySerieWithNoWeekdayTickedEndsItsRangeQuery()
        {
            BIGCalendarSerieDB serie = new BIGCalendarSerieDB();
            serie.StartDate = new DateTime(2024, 1, 1);
            serie.RepeatKind = BIG.Static.Enum.CalendarSerieRepeatKind.WEEK;
            serie.RepeatEndKind = BIG.Static.Enum.CalendarSerieRepeatEndKind.NEVER;

            // With no weekday ticked the series never moves past its start date.
            Task<List<BIGCalendarDay>> days = Task.Run(() => serie.GetDaysByRange(new DateTime(2024, 2, 1), new DateTime(2024, 2, 29)));
            Assert.True(days.Wait(TimeSpan.FromSeconds(10)));
            Assert.Empty(days.Result);
        }

        [Fact]
        public void ADayIncludedOnItsOwnStaysWhenOneOfItsSeriesExcludesIt()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            DateTime day = new DateTime(2030, 6, 15);

            BIGCalendarDB calendar = new BIGCalendarDB(ref logger, TestDatabase.ConnectionString, false);
            calendar.Name = "Opening days";
            string error;
            Assert.True(calendar.SaveChanges("Administrator", out error), error);
            BIGCalendarSerieDB serie = calendar.GetCalendarSerie(calendar.AddNewCalendarSerie());
            serie.StartDate = day;
            Assert.True(serie.SaveChanges("Administrator", out error), error);
            ConsoleJobs.Insert("INSERT INTO CALENDARS_DAYS (ID_CALENDAR, DAY, MONTH, YEAR, POSITIVE_NEGATIVE) VALUES (@p0, 15, 6, 2030, 1)", calendar.ID);
            ConsoleJobs.Insert("INSERT INTO CALENDARS_SERIES_EXCLUDED_DAYS (ID_CALENDAR_SERIE, DAY, MONTH, YEAR) VALUES (@p0, 15, 6, 2030)", serie.ID);

            BIGCalendarDB readBack;
            Assert.True(query.GetCalendarByID(calendar.ID, out readBack));
            Assert.True(readBack.IsDayInCalendar(day));
            Assert.False(readBack.IsDayInCalendar(day.AddDays(-1)));
            Assert.True(readBack.IsDayInCalendar(day.AddDays(1)));
        }

        [Fact]
        public void ADeviceKindWithNoItalianMethodsKeepsItsDefaultClickAction()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            int id = ConsoleJobs.Insert("INSERT INTO DEVICE_KINDS (NAME_1033, METHODS_1033, DEFAULTCLICKACTION) VALUES ('Switch', 'On=1|Off=0', 'Off')");

            BIGDeviceKindDB kind;
            Assert.True(query.GetDeviceKindByID(id, out kind));
            Assert.Equal("Off", kind.DefaultClickAction);
        }

        [Fact]
        public void ALevelFunctionLinkSavedWithTracingLeavesATraceOfTheInsertAndTheUpdate()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            int traces = Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM BLACK_BOX WHERE TABLE_NAME = 'LEVELS_FUNCTIONS'"));

            BIGLevelFunctionDB link = new BIGLevelFunctionDB(ref logger, TestDatabase.ConnectionString, true);
            link.IDLevel = 7;
            link.IDFunction = 9;
            string error;
            Assert.True(link.SaveChanges("Administrator", out error), error);
            link.IDFunction = 10;
            Assert.True(link.SaveChanges("Administrator", out error), error);

            Assert.Equal(traces + 2, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM BLACK_BOX WHERE TABLE_NAME = 'LEVELS_FUNCTIONS'")));
        }

        [Fact]
        public void ANewGatewayTakesNoPortThatAGatewayOfAnotherKindUses()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            // BACnet and Heos gateways both start their search at port 8001.
            BIGGatewaysHandler bacnet = new BIGGatewaysHandler(GatewayKind.BACnetGateway, ref logger, query).AddNewGateway("Administrator");
            BIGGatewaysHandler heos = new BIGGatewaysHandler(GatewayKind.Heos, ref logger, query).AddNewGateway("Administrator");

            Assert.NotEqual(bacnet.GetGateway(0).Port, heos.GetGateway(0).Port);
        }

        [Fact]
        public void AFailedCardWriteOutlivesTheOptimizationWhenAnotherInstanceHasTheSameCardLater()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            string instance = Guid.NewGuid().ToString().ToUpper(), other = Guid.NewGuid().ToString().ToUpper();
            string address = "A" + instance.Substring(0, 8), related = "R" + instance.Substring(0, 8);
            ConsoleJobs.Insert("INSERT INTO SETTINGS (NAME, VALUE) VALUES (@p0, '0')", instance + "_CoreManager_AccessControlFailedBusOperation_MinRecords");
            ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, RELATED_ADDRESSES) VALUES (@p0, @p1, @p2)", address, instance, related);
            string write = "INSERT INTO FAILED_BUS_OPERATION (ADDRESS, INSTANCEGUID, VALUE, OPERATION, KIND, PRIORITY) VALUES (@p0, @p1, @p2, 0, 3, 1)";
            ConsoleJobs.Insert(write, address, instance, 12345601);
            ConsoleJobs.Insert(write, address, instance, 65432101);
            ConsoleJobs.Insert(write, address, other, 12345602);

            Assert.True(query.AccessControlFailedBusOperationOptimization(instance));

            Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID = @p0 AND VALUE = 12345601", instance)));
        }

        [Fact]
        public void AFailedCardWriteIsNotMovedToARelatedAddressThatALongListOfAnotherAddressAlsoNames()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            string instance = Guid.NewGuid().ToString().ToUpper();
            string address = "A" + instance.Substring(0, 8), other = "B" + instance.Substring(0, 8), related = "R" + instance.Substring(0, 8);
            ConsoleJobs.Insert("INSERT INTO SETTINGS (NAME, VALUE) VALUES (@p0, '0')", instance + "_CoreManager_AccessControlFailedBusOperation_MinRecords");
            ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, RELATED_ADDRESSES) VALUES (@p0, @p1, @p2)", address, instance, related);
            ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, RELATED_ADDRESSES) VALUES (@p0, @p1, @p2)", other, instance, "1/1/1 1/1/2 1/1/3 1/1/4 1/1/5 1/1/6 " + related);
            ConsoleJobs.Insert("INSERT INTO FAILED_BUS_OPERATION (ADDRESS, INSTANCEGUID, VALUE, OPERATION, KIND, PRIORITY) VALUES (@p0, @p1, 12345601, 0, 3, 1)", address, instance);

            Assert.True(query.AccessControlFailedBusOperationOptimization(instance));

            Assert.Equal(address, ConsoleJobs.Scalar("SELECT ADDRESS FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID = @p0", instance));
        }

        [Fact]
        public void AUserListsTheSchedulingsPastAScheduleLogicThatHasNoTimesYet()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            int logic = ConsoleJobs.Insert("INSERT INTO BIGLOGICS (DESCRIPTION, KIND, ACTIVE, DELETED) VALUES ('Night lights', @p0, 1, 0)", (int)NotificationObjectKind.Schedule);
            int user = ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, DELETED) VALUES ('Planner', '', 0)");

            List<BIGScheduling> schedulings;
            Exception exception;
            Assert.True(query.WWW_GetSchedulingByWhereClause(" AND T4.IDLogic = " + logic, out schedulings, out exception, user), exception?.Message);
        }

        [Fact]
        public void ALoggedInUserReadsTheAccessHistoryPastARowWhoseRoomIsGone()
        {
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.EnvironmentDescription = "Room 103";
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            string nRoom = Guid.NewGuid().ToString("N"), where = "ACCESS_HISTORY.N_ROOM = '" + nRoom + "'";
            string access = "INSERT INTO ACCESS_HISTORY (EVENT, ID_ENVIRONMENT, N_ROOM, TIMESTAMP) VALUES (1, @p0, @p1, @p2)";
            ConsoleJobs.Insert(access, room.ID, nRoom, DateTime.Now.AddMinutes(-2));
            ConsoleJobs.Insert(access, room.ID + 100000, nRoom, DateTime.Now.AddMinutes(-1));
            query.CurrentUserID = ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, DELETED) VALUES ('Reception', '', 0)");

            List<HistoryAccess> history;
            Assert.True(query.GetAccessesHistoryByWhereClause(where, out history));
            Assert.Single(history);
            Assert.True(query.GetAccessesHistoryByWhereClauseTop400(where, out history));
            Assert.Single(history);
        }

        [Fact]
        public void AFirmwareNewerThanEveryCataloguedVersionIsMatchedToTheLatestOne()
        {
            string maker = "Maker " + Guid.NewGuid().ToString("N");
            string device = "INSERT INTO KNOWN_DEVICES (MANUFACTURER, DEVICE_FAMILY, MANUFACTURER_SYSTEM, DEVICE_TYPE, PROGRAM_VERSION, PROPERTY_ACCESS_CODE, PROPERTY_GUEST_DATA, PROPERTY_SERVER_CONFIRMATION, GATEWAY_KIND) VALUES (@p0, @p1, @p2, 1587, @p3, 0, 0, 0, 0)";
            ConsoleJobs.Insert(device, maker, (int)DeviceFamily.BlindShutterActuator, (int)ManufacturerSystem.MELVETO, 16);
            int latest = ConsoleJobs.Insert(device, maker, (int)DeviceFamily.BlindShutterActuator, (int)ManufacturerSystem.MELVETO, 32);
            Logger logger = new Logger(Path.GetTempPath(), "BIGQueryTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);

            Assert.Equal(latest, query.IDKnowDevice(maker, DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1587, 48));
        }
    }
}

using System;
using System.Data.SqlClient;
using System.IO;
using BIG.Calrara.Managers;
using BIG.Calrara.Managers.Classes;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // A MAC door lock of the access manager (027) that is also a point of sale: each transit it reports
    // is recorded in the access history.
    public class MACDeviceTests
    {
        [Fact]
        public void BothTransitsOfACardNotInTheDatabaseAreRecordedOnAPOSDoor()
        {
            Logger logger = new Logger(Path.GetTempPath(), "MACDeviceTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            BIGDeviceDB lockDB = new BIGDeviceDB(ref logger, TestDatabase.ConnectionString, false)
            {
                Description = "POS door " + Guid.NewGuid().ToString("N"),
                IDMelvetoDevice = 4,
                DeviceFamily = DeviceFamily.dfDPR,
                AccessNotificationMethod = AccessNotificationMethod.apiINTERNAL_TO_PMS,
                MAC2_UseAsPOS = true
            };
            string error;
            Assert.True(lockDB.SaveChanges("tests", out error), error);
            MACDevice device = new MACDevice(lockDB, ref logger, ref server, ref query, new WCSAccessManager(ref logger, ref server, ref query));

            // SEND_ACC_DATA (192), package 1: two transits with result 0 by card 0xF1F1 (61937), on 2024-03-15
            // at 10:05 and at 10:06.
            ulong cardNumber = 0;
            int eventOccured = 0, accessResult = 0;
            DateTime accessTimeStamp = DateTime.MinValue;
            device.ACC14_Updated("C001182F1505F1F1182F1506F1F1", ref cardNumber, ref eventOccured, ref accessResult, ref accessTimeStamp);

            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM ACCESS_HISTORY WHERE ID_DEVICE=@DEVICE AND CARD_NUMBER=61937", cn))
            {
                cmd.Parameters.AddWithValue("@DEVICE", lockDB.ID);
                cn.Open();
                Assert.Equal(2, Convert.ToInt32(cmd.ExecuteScalar()));
            }
        }

        // A PBI status telegram saves the room flags it carries on the rooms linked to the device.
        [Fact]
        public void APBIStatusWithTheRoomAvailableBitSetSavesTheLinkedRoomAsAvailable()
        {
            Logger logger = new Logger(Path.GetTempPath(), "MACDeviceTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString);
            BIGServer server = new BIGServer();
            BIGDeviceDB lockDB = new BIGDeviceDB(ref logger, TestDatabase.ConnectionString, false)
            {
                Description = "Room controller " + Guid.NewGuid().ToString("N"),
                IDMelvetoDevice = 4,
                DeviceFamily = DeviceFamily.dfDPR,
                AccessNotificationMethod = AccessNotificationMethod.apiINTERNAL_TO_PMS
            };
            string error;
            Assert.True(lockDB.SaveChanges("tests", out error), error);
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query) { EnvironmentDescription = "Room 103", NRoom = "103" };
            Assert.True(room.SaveChanges("tests", out error), error);
            ConsoleJobs.Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", lockDB.ID, room.ID);
            MACDevice device = new MACDevice(lockDB, ref logger, ref server, ref query, new WCSAccessManager(ref logger, ref server, ref query));

            // SEND_PBI_STATUS (210) by card 0xF1F1 on 2024-03-15 at 10:05, room flags 0x0C: maintenance
            // not required (bit 2) and room available (bit 3).
            ulong cardNumber = 0;
            int eventOccured = 0, accessResult = 0;
            DateTime accessTimeStamp = DateTime.MinValue;
            device.ACC14_Updated("D200182F1505F1F10C0000000000", ref cardNumber, ref eventOccured, ref accessResult, ref accessTimeStamp);

            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT STATE_ROOM_AVAILABLE FROM ENVIRONMENT WHERE ID=@ROOM", cn))
            {
                cmd.Parameters.AddWithValue("@ROOM", room.ID);
                cn.Open();
                Assert.True(Convert.ToBoolean(cmd.ExecuteScalar()));
            }
        }
    }
}

using System.IO;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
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
    }
}

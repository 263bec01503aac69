using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The BIGServer3 server (its stand-in, copied over the interop in the test output) driven as
    // the WCS service drives it: the event sink advised through the connection point, a login,
    // then a bus write made by the data layer, which comes back as an address update.
    public class BIGServerTests
    {
        static readonly string[] None = new string[0];

        [Fact]
        public void ACheckoutWritesTheCleaningAddressAndTheUpdateComesBack()
        {
            string cn = TestDatabase.ConnectionString;
            BIGServer server = new BIGServer();
            BIGServer3EventSink sink = new BIGServer3EventSink();
            IConnectionPointContainer container = (IConnectionPointContainer)server;
            IConnectionPoint point;
            Guid events = typeof(IBIGServer3Events).GUID;
            container.FindConnectionPoint(ref events, out point);
            int cookie;
            point.Advise(sink, out cookie);

            string received = null;
            ManualResetEvent updated = new ManualResetEvent(false);
            sink.OnEventAddressUpdated2 += (guid, address, value, techValue, formatted, timeStamp, priority, format, updateCase, source, node) =>
            {
                if (address == "1/2/3") { received = value; updated.Set(); }
            };
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            Assert.True(server.ConnectToMasterGateway());
            Assert.False(server.Login("Administrator", "wrong password", "1040", "tests"));
            Assert.True(server.Login("Administrator", "Administrator", "1040", "tests"));

            Logger logger = new Logger(Path.GetTempPath(), "BIGServerTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            BIGEnvironmentDB room = new BIGEnvironmentDB(logger, query);
            room.NRoom = "202";
            room.IsClean = true;
            room.InstanceGUIDCleaning = "{11111111-2222-3333-4444-555555555555}";
            room.AddressCleaning = "1/2/3";
            room.CleaningBusAction = CleanBusAction.AssignAddressOff;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "CleanCheckout", "VALUE", "True");
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "CleanBus", "VALUE", "True");

            Assert.Equal(1, query.UpdateCleanFrigobarStateOnCheckout(ref server, room.ID, "Administrator"));
            Assert.True(updated.WaitOne(20000), "no address update");
            Assert.Equal("0", received);

            BIGEnvironmentDB readBack;
            Assert.True(query.GetEnvironmentByID(room.ID, out readBack));
            Assert.False(readBack.IsClean);
        }
    }
}

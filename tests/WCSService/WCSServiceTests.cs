using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using BIG.Database;
using BIG.Shared.Classes;
using BIGServer3;
using Melveto.WCS.Services;
using Xunit;

namespace BIG.Tests
{
    // The WCS service (024). Its start runs its managers only behind the hardware-key check (kept in force:
    // the Sentinel stand-in never finds a key), so the test gives the service what its start fills before
    // the check (DelayedServiceStart: the log, the BIGQuery and the BIGServer3 stand-in on the plant's
    // database, the service's event sink advised on the server) and then takes the steps behind the check
    // as the check's timer takes them on its first pass with a key: the server's events attached, the four
    // managers started, the master gateway connected.
    public class WCSServiceTests
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        static string LogText(Logger logger)
        {
            using (StreamReader reader = new StreamReader(new FileStream(logger.CompleteFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void BehindTheKeyCheckItsStartLogsInAsSystemAndStartsItsManagers()
        {
            string cn = TestDatabase.ConnectionString;
            WCSService service = new WCSService();
            Func<string, object> get = field => typeof(WCSService).GetField(field, Private).GetValue(service);
            Action<string, object> set = (field, value) => typeof(WCSService).GetField(field, Private).SetValue(service, value);

            Logger logger = new Logger(Path.GetTempPath(), "WCSServiceTests", 0, 0);
            BIGServer server = new BIGServer();
            BIGServer3EventSink sink = new BIGServer3EventSink();
            IConnectionPoint point;
            Guid events = typeof(IBIGServer3Events).GUID;
            ((IConnectionPointContainer)server).FindConnectionPoint(ref events, out point);
            int cookie;
            point.Advise(sink, out cookie);
            server.DBConnectionString = cn;
            server.UpdateNotTreeAddresses = true;
            set("_logger", logger);
            set("_appConnectionString", cn);
            set("_eventAddressUpdate", new Queue());
            set("_bigQuery", new BIGQuery(ref logger, cn));
            set("_bigSrv3", server);
            set("_bigSrv3EventSink", sink);
            try
            {
                // The first pass of the check's timer (timerClientConnectedAndHWKey_Elapsed) past a key.
                foreach (string step in new[] { "AttachBIGServer3Events", "StartAccessManager", "StartBackupManager", "StartCoreManager", "StartLogicManager" })
                    typeof(WCSService).GetMethod(step, Private).Invoke(service, null);
                server.ConnectToMasterGateway();

                // The connection reaches the service as the server's event: it logs in as System, with
                // the password of HKLM\Software\Melveto\WCS\SystemPassword (none here), and its managers go on.
                ConsoleJobs.Wait(() => LogText(logger).Contains("BigServer3 Login Executed") || LogText(logger).Contains("LOGIN FAILED"));
                string log = LogText(logger);
                Assert.True(log.Contains("BigServer3 Login Executed") && !log.Contains("LOGIN FAILED"), log);
                Assert.Equal("System", server.CurrentUserLogged.UserName);
                Assert.All(new[] { "_accessManager", "_backupManager", "_coreManager", "_logicManager" }, manager => Assert.NotNull(get(manager)));
            }
            finally
            {
                typeof(WCSService).GetMethod("OnStop", Private).Invoke(service, null);
            }
        }
    }
}

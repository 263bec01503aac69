using System;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using Xunit;

namespace BIG.Tests
{
    // The PMS manager (027) with ISO selected and the Xerox integration on: each usage report dropped in the
    // report folder is read, and the pages of each user are stored as communication records.
    public class ISOXeroxReportTests
    {
        static readonly string[] None = new string[0];

        static int Count(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cn = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.AddRange(parameters);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        static int ColourPrints(string mail)
        {
            return Count("SELECT COUNT(*) FROM LOG_COMMUNICATIONS WHERE MAIL_SENDER=@MAIL AND COMMUNICATION_KIND=@KIND",
                new SqlParameter("@MAIL", mail), new SqlParameter("@KIND", (object)(int)Communications_Kind.XeroxColorPrint));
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

        // A report of one print job, written aside and then moved into the watched folder whole.
        static void Drop(string folder, string mail, DateTime completed)
        {
            string written = Path.GetTempFileName();
            File.WriteAllLines(written, new[]
            {
                "job-type;User Email;Color Pages Printed;Black And White Pages Printed;total-scan-pages-delivered;printer-completion-time",
                "PRINT;" + mail + ";3;1;0;" + completed.ToString("yyyyMMddHHmm") + "00",
            });
            File.Move(written, Path.Combine(folder, Guid.NewGuid().ToString("N") + ".csv"));
        }

        [Fact]
        public void ASecondReportStoresOnlyItsOwnUsersPages()
        {
            string cn = TestDatabase.ConnectionString;
            string folder = Path.Combine(Path.GetTempPath(), "ISOXeroxReportTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "done"));
            string selected = DB.GetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_SelectedPMS", "VALUE", "0");
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_SelectedPMS", "VALUE", ((int)PMS.ISO).ToString());
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_XeroxIntegration", "VALUE", "1");
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_XeroxReportPath", "VALUE", folder);
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_XeroxReportEvaluatedPath", "VALUE", Path.Combine(folder, "done"));
            DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_XeroxLastReportDate", "VALUE", "");
            string first = "first." + Guid.NewGuid().ToString("N") + "@example.com", second = "second." + Guid.NewGuid().ToString("N") + "@example.com";

            Logger logger = new Logger(Path.GetTempPath(), "ISOXeroxReportTests", 0);
            BIGQuery query = new BIGQuery(ref logger, cn);
            BIGServer server = new BIGServer();
            WCSPMSManager manager = new WCSPMSManager(ref logger, ref server, ref query);
            try
            {
                Assert.True(manager.Start());
                Drop(folder, first, DateTime.Now.AddMinutes(-10));
                Assert.True(WaitFor(() => ColourPrints(first) > 0, 60), "the first report was not read");
                Drop(folder, second, DateTime.Now.AddMinutes(-5));
                Assert.True(WaitFor(() => ColourPrints(second) > 0, 60), "the second report was not read");

                // The first user's pages were stored with the first report only.
                Assert.Equal(1, ColourPrints(first));
            }
            finally
            {
                manager.Dispose();
                DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_XeroxIntegration", "VALUE", "0");
                DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "PMS_SelectedPMS", "VALUE", selected);
                Directory.Delete(folder, true);
            }
        }
    }
}

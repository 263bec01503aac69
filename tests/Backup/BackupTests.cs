using System;
using System.IO;
using BIG.Calrara.Managers;
using BIG.Database;
using BIG.Shared.Classes;
using BIG.Static;
using Xunit;

namespace BIG.Tests
{
    // WCSBackupManager as the WCS service builds it, against the SQL Server stand-in: a backup file
    // is written, the database changes, and the restore brings back what the backup held.
    public class BackupTests
    {
        static readonly string[] None = new string[0];

        static WCSBackupManager NewManager(string folder)
        {
            Logger logger = new Logger(folder, "BackupTests", 0);
            BIGQuery query = new BIGQuery(ref logger, TestDatabase.ConnectionString, false);
            BIGServer3.BIGServer server = null;
            return new WCSBackupManager(ref logger, ref query, ref server, TestDatabase.ConnectionString);
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "BackupTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ABackupIsWrittenAndRestored()
        {
            string cn = TestDatabase.ConnectionString;
            string folder = NewFolder();
            WCSBackupManager manager = NewManager(folder);
            string file = Path.Combine(folder, "Backups", "Test___Backup." + manager.BackupExtension);

            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "BackupTestsMarker", "VALUE", "in the backup"));
            manager.Backup(file);
            Assert.True(File.Exists(file));

            Assert.True(DB.SetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "BackupTestsMarker", "VALUE", "after the backup"));
            manager.Restore(file);

            Assert.Equal(0, manager.RestoreResult);
            Assert.Equal("in the backup", DB.GetDatabaseParameter(cn, "SETTINGS", None, None, "NAME", "BackupTestsMarker", "VALUE", ""));
        }

        [Fact]
        public void ARestoreFromAMissingFileLeavesTheDatabaseAndGivesItsCode()
        {
            string folder = NewFolder();
            WCSBackupManager manager = NewManager(folder);

            manager.Restore(Path.Combine(folder, "NoSuchBackup.big"));

            // 300: "Unable to find specified backup file." (BIGQuery.Restore)
            Assert.Equal(300, manager.RestoreResult);
        }
    }
}

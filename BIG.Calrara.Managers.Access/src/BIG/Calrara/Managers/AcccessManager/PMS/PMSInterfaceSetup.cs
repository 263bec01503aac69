using System.IO;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // What the constructors of the PMS interfaces (written in their *.Fields.cs files, which no file of the
    // part declared) share: their SETTINGS values, the workstation their operations are recorded under, and the
    // watcher of the folder where a file-based PMS drops its exchange file.
    internal static class PMSInterfaceSetup
    {
        internal static string Setting(BIGQuery Query, string Name, string Default)
        {
            return BIG.Static.DB.GetDatabaseParameter(Query.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Name, "VALUE", Default, true);
        }

        internal static int SettingAsInt(BIGQuery Query, string Name, int Default)
        {
            return BIG.Static.DB.GetDatabaseParameterAsInt(Query.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", Name, "VALUE", Default, true);
        }

        /// <summary>
        /// The workstation of the interface, created on first use (as the FIAS interface does).
        /// </summary>
        internal static BIGWorkstationDB Workstation(ref Logger BIGLogger, BIGQuery Query, string Name, string Description, string Username)
        {
            BIGWorkstationDB workstation;
            if (!Query.GetWorkstationByName(Name, out workstation))
            {
                workstation = new BIGWorkstationDB(ref BIGLogger, Query.ConnectionString, Query.TraceActive);
                workstation.BIGWorkstation = Name;
                workstation.Description = Description;
                workstation.SaveChanges(Username);
            }
            return workstation;
        }

        /// <summary>
        /// A watcher raising events for the files created in the folder; null when the folder is not set or does not exist.
        /// </summary>
        internal static FileSystemWatcher Watcher(string Folder, Logger BIGLogger, string InterfaceName)
        {
            if (string.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
            {
                BIGLogger.Log(99, InterfaceName + ": exchange folder '" + Folder + "' not found, no file watcher.");
                return null;
            }
            return new FileSystemWatcher(Folder) { EnableRaisingEvents = true };
        }
    }
}

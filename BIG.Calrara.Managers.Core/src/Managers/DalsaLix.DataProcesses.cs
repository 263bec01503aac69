/*
 * Keeps the data-process list and the period-energy group sums in step with the database, and
 * loads the weekly-planning and load-control handlers. LoadBIGDataProcessFromDB merges active or
 * updated DATA_PROCESS rows into listDataProcess, then aligns each process's last processed time
 * to its range boundary. LoadEnergyPeriodGroupsConfiguration fills two dictionaries that map
 * period-energy folders to counter address keys and back. GenerateOldSumEnergyPeriodGroups then
 * writes hourly summed rows into LOG_TELEGRAMS for every folder in them.
 * ReLoadEnergyPeriodGroupsConfiguration runs both steps under the lock on listDataProcess. While
 * the back-fill runs, the data-process timer is stopped and every process is flagged as
 * calculating old data.
 */
using BIG.Shared.Classes;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using BIG.Database.Classes;
using BIG.Calrara.Libraries.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;


namespace BIG.Calrara.Managers
{
    public partial class DalsaLix
    {
        #region still in use
        /// <summary>
        /// Deletes *.wcs and *.big files, top level only, from the folder named by the
        /// BackupManager_BackupPathname setting when their last write time is older than Days
        /// before now. With Days = 30, a file last written 31 days ago is removed and one written
        /// 29 days ago is kept. Any exception, such as a locked file, is logged and ends the pass,
        /// so files later in the loop stay until the next call.
        /// </summary>
        void DeleteOldBackupFile(int Days)
        {
            bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old backup files...");
            try
            {
                // Zero or a negative value turns the cleanup off entirely; without this guard,
                // AddDays(-Days) would move the cutoff into the future and every file would be
                // deleted.
                if (Days > 0)
                {
                    // An empty setting skips the cleanup, and so does a path that does not exist
                    // as a directory.
                    string BackupPathname = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_BackupPathname", "VALUE", "", true);

                    if (BackupPathname.Length > 0)
                    {
                        if (Directory.Exists(BackupPathname))
                        {
                            DirectoryInfo oBackupFolder = new DirectoryInfo(BackupPathname);

                            FileInfo[] wcsFiles = oBackupFolder.GetFiles("*.wcs", SearchOption.TopDirectoryOnly);
                            for (int i = 0; i < wcsFiles.Length; i++)
                            {
                                // Compares against DateTime.Now, so LastWriteTime, which is local
                                // time, is compared in the same time base.
                                if (DateTime.Compare(wcsFiles[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0)
                                {
                                    wcsFiles[i].Delete();
                                }
                            }

                            // The same age rule is applied a second time for the other backup
                            // extension.
                            FileInfo[] bigFiles = oBackupFolder.GetFiles("*.big", SearchOption.TopDirectoryOnly);
                            for (int i = 0; i < bigFiles.Length; i++)
                            {
                                if (DateTime.Compare(bigFiles[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0)
                                {
                                    bigFiles[i].Delete();
                                }
                            }

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "DeleteOldBackupFile", ex.Message);
            }
        }




        /// <summary>
        /// Copies each stored column of a database row onto a live process object, field by field.
        /// It does not touch timers, events or the temporary timestamp. A property added to both
        /// types stays unsynchronised until a line for it is added here. Callers use it both to
        /// fill a new object and to refresh one that already exists.
        /// </summary>
        private void CopyDataProcessData(BIGDataProcess DataProcess, BIGDataProcessDB DataProcessDB)
        {
            DataProcess.ID = DataProcessDB.ID;
            DataProcess.Active = DataProcessDB.Active;
            DataProcess.Address = DataProcessDB.Address;
            DataProcess.Deleted = DataProcessDB.Deleted;
            DataProcess.ProcessFunction = DataProcessDB.ProcessFunction;
            DataProcess.ID_Folder = DataProcessDB.ID_Folder;
            DataProcess.ID_Object = DataProcessDB.ID_Object;
            DataProcess.IgnoreMaxValue = DataProcessDB.IgnoreMaxValue;
            DataProcess.IgnoreMinValue = DataProcessDB.IgnoreMinValue;
            DataProcess.InstanceGUID = DataProcessDB.InstanceGUID;
            DataProcess.LastProcessedTimeStamp = DataProcessDB.LastProcessedTimeStamp;
            DataProcess.Name = DataProcessDB.Name;
            DataProcess.ObjectKind = DataProcessDB.ObjectKind;
            DataProcess.ObjectName = DataProcessDB.ObjectName;
            DataProcess.Range = DataProcessDB.Range;
            DataProcess.RangeUM = DataProcessDB.RangeUM;
            DataProcess.Updated = DataProcessDB.Updated;
            DataProcess.OutputVariable = DataProcessDB.OutputVariable;
            DataProcess.Kind = DataProcessDB.Kind;


        }
        /// <summary>
        /// Back-fills one summed LOG_TELEGRAMS row per hour for each period-energy folder, from the
        /// last summed row it finds up to now. The value of each row is the sum of the latest state
        /// of every counter in the folder before that hour. The data-process timer stays stopped
        /// and CalculatingOldDataProcess stays true on every process for the whole run. Both are
        /// restored after the try block, so they are reset even when the SQL fails.
        /// </summary>
        private void GenerateOldSumEnergyPeriodGroups()
        {
            // LoadEnergyPeriodGroupsConfiguration must have run first; before that, the dictionary
            // is null and nothing happens, not even the timer stop.
            if (energyPeriodFolderAddresses == null)
                return;
            bigLogger.Log(99, "Starting GenerateOldSumEnergyPeriodGroups....");
            // Stopping the timer first keeps scheduled processing from running against
            // LOG_TELEGRAMS while the inserts below are made.
            TimerStop(TimerName.TimerDataProcess);
            for (int i = 0; i < listDataProcess.Count(); i++)
            {
                listDataProcess[i].CalculatingOldDataProcess = true;
            }
            SqlConnection myConn3 = new SqlConnection();
            SqlCommand myCommand3;
            SqlDataReader myReader3 = null;
            try
            {
                myCommand3 = new SqlCommand();
                myConn3.ConnectionString = bigQuery.ConnectionString;
                myCommand3.Connection = myConn3;
                myCommand3.CommandType = System.Data.CommandType.Text;
                myConn3.Open();

                // Each key is a folder ID. The address lists in the values are not used here,
                // because the SQL joins DATA_PROCESS_FOLDER_DATA_PROCESS by folder ID directly.
                foreach (KeyValuePair<int, List<string>> current in energyPeriodFolderAddresses)
                {
                    // Finds the newest summed row already written for this folder, under the same
                    // literal INSTANCEGUID that the insert below uses. Resuming one hour after it
                    // keeps existing hours from being written twice.
                    myCommand3.CommandText = "SELECT TOP 1 LOG_DATETIME FROM LOG_TELEGRAMS WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND " +
                            " ADDRESS = '" + BIG.Static.BIG.GetPeriodEnergyGroupAddressFromIdFolder(current.Key) + "' ORDER BY LOG_DATETIME DESC";
                    Object Result = myCommand3.ExecuteScalar();
                    // Fallback start used when neither query returns a value.
                    DateTime Ora = new DateTime(2019, 1, 1);
                    if (Result != null)
                        Ora = Convert.ToDateTime(Result.ToString(), BIG.Static.BIG.ITCultureInfo()).AddHours(1);
                    else
                    {
                        // No summed row exists yet, so the back-fill starts at the earliest
                        // counter log of any address in the folder.
                        myCommand3.CommandText = "select min(LOG_DATETIME) from LOG_TELEGRAMS " +
                                                                " inner join ADDRESSES on LOG_TELEGRAMS.INSTANCEGUID = ADDRESSES.INSTANCEGUID and LOG_TELEGRAMS.ADDRESS = ADDRESSES.ADDRESS " +
                                                                " inner join[DATA_PROCESS_FOLDER_DATA_PROCESS] on[DATA_PROCESS_FOLDER_DATA_PROCESS].ID_ADDRESS_COUNTER = addresses.id " +
                                                                " where[DATA_PROCESS_FOLDER_DATA_PROCESS].ID_DATAPROCESS_FOLDER = " + current.Key +
                                                                " and LOG_DATETIME <  " + Conversion.DateTimeToSQL(DateTime.Now);
                        Result = myCommand3.ExecuteScalar();
                        // MIN over no rows gives DBNull, so a folder whose counters have never
                        // logged anything is skipped.
                        if (Result == DBNull.Value)
                            continue;
                        if (Result != null)
                            Ora = Convert.ToDateTime(Result.ToString(), BIG.Static.BIG.ITCultureInfo());
                    }
                    // Rounds to the nearest whole hour: 10:40 plus 30 minutes is 11:10, which
                    // truncates to 11:00, while 10:20 becomes 10:50 and then 10:00.
                    var minutes = Ora.AddMinutes(30);
                    Ora = new DateTime(minutes.Year, minutes.Month, minutes.Day, minutes.Hour, 0, 0);
                    // Number of hourly rows to write. With Ora at 08:00 and now at 11:40, 3.67
                    // hours rounds to 4, so rows are made for 08:00, 09:00, 10:00 and 11:00.
                    // Math.Round rounds an exact .5 to the even number, and a start later than now
                    // gives zero or a negative count, so nothing is written.
                    int hours = Convert.ToInt32((Math.Round((DateTime.Now - Ora).TotalHours)));
                    for (int j = 0; j < hours; j++)
                    {
                        float valueT = 0f;
                        valueT = 0f;
                        // For each counter address in the folder, the inner query picks its latest
                        // LOG_DATETIME strictly before the target hour. The outer query sums the
                        // STATE of those rows, cast to DECIMAL(20,5).
                        myCommand3.CommandText = "select sum(CAST(LOG_TELEGRAMS.state as DECIMAL(20,5))) from LOG_TELEGRAMS " +
                                                    " inner join (select max(log_datetime) as log_datetime, LOG_TELEGRAMS.INSTANCEGUID, LOG_TELEGRAMS.ADDRESS from LOG_TELEGRAMS " +
                                                    " inner join ADDRESSES on LOG_TELEGRAMS.INSTANCEGUID = ADDRESSES.INSTANCEGUID and LOG_TELEGRAMS.ADDRESS = ADDRESSES.ADDRESS " +
                                                    " inner join[DATA_PROCESS_FOLDER_DATA_PROCESS] on [DATA_PROCESS_FOLDER_DATA_PROCESS].ID_ADDRESS_COUNTER = addresses.id " +
                                                    " where [DATA_PROCESS_FOLDER_DATA_PROCESS].ID_DATAPROCESS_FOLDER = " + current.Key + " and LOG_DATETIME < " + Conversion.DateTimeToSQL(Ora.AddHours(j)) +
                                                    "  group by LOG_TELEGRAMS.INSTANCEGUID, LOG_TELEGRAMS.ADDRESS) as top1 on LOG_TELEGRAMS.INSTANCEGUID = top1.INSTANCEGUID " +
                                                    " and LOG_TELEGRAMS.ADDRESS = top1.ADDRESS and LOG_TELEGRAMS.LOG_DATETIME = top1.log_datetime";
                        Result = myCommand3.ExecuteScalar();
                        // With no matching rows SUM returns DBNull, Convert.ToString turns it into
                        // an empty string and TryParse fails, so that hour gets no row instead of
                        // a zero.
                        if (Result != null && float.TryParse(Convert.ToString(Result), out valueT))
                        {
                            // Replacing the comma with a dot keeps the decimal separator a dot
                            // under cultures that use a comma, for example 12,5 is stored as 12.5.
                            myCommand3.CommandText = "INSERT INTO [LOG_TELEGRAMS] ([ADDRESS],[INSTANCEGUID],[STATE],[LOG_DATETIME],[UPDATECASE], [username], [TIMESTAMP]) " +
                                "VALUES ('" + BIG.Static.BIG.GetPeriodEnergyGroupAddressFromIdFolder(current.Key) + "','22222222-2222-2222-2222-222222222222'," +
                                "'" + Conversion.StrToSQL(valueT.ToString().Replace(",", ".")) + "'," +
                                Conversion.DateTimeToSQL(Ora.AddHours(j)) + "," + 1 + ",'System', GETDATE());";
                            myCommand3.ExecuteNonQuery();
                        }
                    }

                }

                // The reader is never assigned in this method, so only the connection is closed
                // here; the finally block covers the exception path.
                if (myReader3 != null)
                    myReader3.Close();
                myConn3.Close();

            }
            catch (Exception e)
            {
                // A failure stops the back-fill for all folders not yet done; the rows already
                // inserted stay in the table.
                bigLogger.Log(99, this.GetType().Name, "GenerateOldSumEnergyPeriodGroups", e.Message);
            }
            finally
            {
                if (myReader3 != null)
                    if (!myReader3.IsClosed)
                        myReader3.Close();
                if (myConn3 != null)
                    if (myConn3.State != System.Data.ConnectionState.Closed)
                        myConn3.Close();
            }

            // Runs after the finally block, so the timer restarts and the flags reset whether or
            // not the SQL succeeded.
            TimerStart(TimerName.TimerDataProcess);

            for (int i = 0; i < listDataProcess.Count(); i++)
            {
                listDataProcess[i].CalculatingOldDataProcess = false;
            }
        }

        /// <summary>
        /// Rebuilds the folder and address maps and then runs the back-fill at once, in that order,
        /// because the back-fill walks the freshly loaded folder keys.
        /// </summary>
        public void ReLoadEnergyPeriodGroupsConfiguration()
        {
            try
            {

                // Uses the same lock object as DalsaLix_EndedCalculatingOldDataProcess, so
                // the reload and the back-fill do not interleave with that handler.
                lock (listDataProcess)
                {
                    LoadEnergyPeriodGroupsConfiguration();
                    GenerateOldSumEnergyPeriodGroups();
                }

            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "ReLoadEnergyPeriodGroupsConfiguration", e.Message);
            }
        }
        /// <summary>
        /// Recreates, or clears, both maps and then loads every PeriodEnergy folder returned by the
        /// query. If the query fails, the maps are left empty, and a later back-fill walks no
        /// folders.
        /// </summary>
        public void LoadEnergyPeriodGroupsConfiguration()
        {
            try
            {
                List<BIGDataProcessFolderDB> lstDataProcessFolder = null;

                if (energyPeriodFolderAddresses == null)
                    energyPeriodFolderAddresses = new Dictionary<int, List<string>>(); // key: ID folder data process, value: address list (Address_InstanceGUID)
                if (energyPeriodAddressToFolder == null)
                    energyPeriodAddressToFolder = new Dictionary<string, Int32>(); // key: address (Address_InstanceGUID), value: folder id data process associato
                // Clearing both maps first keeps folders and addresses that were removed from the
                // database from lingering after a reload.
                energyPeriodFolderAddresses.Clear();
                energyPeriodAddressToFolder.Clear();

                if (bigQuery.GetDataProcessFolder(ref lstDataProcessFolder, DataProcessKind.PeriodEnergy))
                {
                    for (int i = 0; i < lstDataProcessFolder.Count(); i++)
                    {
                        LoadEnergyPeriodGroupsConfigurationSingleFolder(lstDataProcessFolder[i]);
                    }
                }

            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadEnergyPeriodGroupsConfiguration", e.Message);
            }
        }
        /// <summary>
        /// Adds one folder and, recursively, its child folders, with children added before their
        /// parent. An exception in a child is caught inside that child's call, so the parent and
        /// its siblings still load.
        /// </summary>
        private void LoadEnergyPeriodGroupsConfigurationSingleFolder(BIGDataProcessFolderDB folder)
        {
            try
            {
                // A null ChildFolders is treated as a leaf folder.
                if (folder.ChildFolders != null)
                {
                    for (int i = 0; i < folder.ChildFolders.Count(); i++)
                    {
                        LoadEnergyPeriodGroupsConfigurationSingleFolder(folder.ChildFolders[i]);
                    }
                }

                // Dictionary.Add throws on a folder ID that is already present. The catch below
                // then logs it and skips this folder's addresses.
                energyPeriodFolderAddresses.Add(folder.ID, new List<string>());
                List<BIGAddressDB> listAddress = null;
                if (bigQuery.GetAddressesByWhereClause("ADDRESSES.ID IN (SELECT [ID_ADDRESS_COUNTER] FROM [DATA_PROCESS_FOLDER_DATA_PROCESS] WHERE [ID_DATAPROCESS_FOLDER] = " + folder.ID + ")", out listAddress))
                {
                    foreach (var addr in listAddress)
                    {
                        // Keys take the form InstanceGUID_Address, and an address may belong to
                        // one folder only. A second folder listing the same address throws on Add,
                        // which stops the rest of that folder's addresses, while the folder entry
                        // added above remains.
                        energyPeriodAddressToFolder.Add(addr.InstanceGUID + "_" + addr.Address, folder.ID);
                        energyPeriodFolderAddresses[folder.ID].Add(addr.InstanceGUID + "_" + addr.Address);
                    }
                }

            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadEnergyPeriodGroupsConfigurationSingleFolder", e.Message);
            }
        }
        /// <summary>
        /// Reads, from SETTINGS, the per-unit minute limits applied to each process. The setting
        /// names end with the enum member name, for example
        /// DataProcess_MinutLimitRealTimeAddress_prHour. The defaults are 10 for hour, 60 for day
        /// and 360 for week, month and year. This must run before LimitDataProcessOnRangeUM is
        /// used, so LoadBIGDataProcessFromDB calls it first.
        /// </summary>
        void LoadDataProcessLimitOnRangeUM()
        {
            minutesLimitHour = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DataProcess_MinutLimitRealTimeAddress_" + Time_UM.prHour, "VALUE", 10, true);
            minutesLimitDay = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DataProcess_MinutLimitRealTimeAddress_" + Time_UM.prDay, "VALUE", 60, true);
            minutesLimitWeek = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DataProcess_MinutLimitRealTimeAddress_" + Time_UM.prWeek, "VALUE", 360, true);
            minutesLimitMonth = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DataProcess_MinutLimitRealTimeAddress_" + Time_UM.prMonth, "VALUE", 360, true);
            minutesLimitYear = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DataProcess_MinutLimitRealTimeAddress_" + Time_UM.prYear, "VALUE", 360, true);
        }
        /// <summary>
        /// Maps a range unit to the matching limit loaded above. Units that have no setting, such
        /// as prMinute, fall through the switch and return 0.
        /// </summary>
        int LimitDataProcessOnRangeUM(Time_UM RangeUM)
        {
            int Limit = 0;
            try
            {

                switch (RangeUM)
                {
                    case Time_UM.prHour:
                        Limit = minutesLimitHour;
                        break;
                    case Time_UM.prDay:
                        Limit = minutesLimitDay;
                        break;
                    case Time_UM.prWeek:
                        Limit = minutesLimitWeek;
                        break;
                    case Time_UM.prMonth:
                        Limit = minutesLimitMonth;
                        break;
                    case Time_UM.prYear:
                        Limit = minutesLimitYear;
                        break;
                }

            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LimitDataProcessOnRangeUM", e.Message);
            }
            return Limit;
        }

        /// <summary>
        /// With Reload false, or when no handler exists yet, a new weekly-planning handler is
        /// built, subscribed and started. Otherwise the existing one is reloaded with the current
        /// connection string and started again.
        /// </summary>
        public void LoadWeeklyPlanning(bool Reload)
        {
            try
            {
                bigLogger.Log(99, "CoreManager: LoadWeeklyPlanning...");
                if (Reload == false || _BIGWeeklyPlanningHandler == null)
                {
                    _BIGWeeklyPlanningHandler = new BIGWeeklyPlanningHandler(ref bigLogger, ref bigQuery);
                    _BIGWeeklyPlanningHandler.OnExecuteCoomandRequest += OnExecuteComandRequest;
                    _BIGWeeklyPlanningHandler.Start();
                }
                else if (Reload == true)
                {
                    // Detaching before Reload and attaching again afterwards leaves exactly one
                    // subscription, so each command request reaches OnExecuteComandRequest once
                    // and not once per reload.
                    _BIGWeeklyPlanningHandler.OnExecuteCoomandRequest -= OnExecuteComandRequest;
                    _BIGWeeklyPlanningHandler.Reload(bigQuery.ConnectionString);
                    _BIGWeeklyPlanningHandler.OnExecuteCoomandRequest += OnExecuteComandRequest;
                    _BIGWeeklyPlanningHandler.Start();
                }


            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadWeeklyPlanning", e.Message);
            }
        }

        /// <summary>
        /// Same create-or-reload pattern as LoadWeeklyPlanning, with one difference: a newly
        /// created load-control handler is not started here. StartLoadControl must be called for
        /// that, while the reload path restarts the handler itself.
        /// </summary>
        public void LoadControl(bool Reload) {
            try
            {
                bigLogger.Log(99, "CoreManager: LoadControl...");
                if (Reload == false || _BIGLoadControlHandler == null)
                {
                    _BIGLoadControlHandler = new BIGLoadControlHandler(ref bigLogger, ref bigQuery);
                    _BIGLoadControlHandler.OnExecuteCommandRequest += OnExecuteComandRequest;
                }
                else if (Reload == true)
                {
                    // The handler is unsubscribed during Reload and subscribed again afterwards,
                    // which avoids a double subscription.
                    _BIGLoadControlHandler.OnExecuteCommandRequest -= OnExecuteComandRequest;
                    _BIGLoadControlHandler.Reload();
                    _BIGLoadControlHandler.OnExecuteCommandRequest += OnExecuteComandRequest;
                    _BIGLoadControlHandler.Start();
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadControl", e.Message);
            }
        }

        /// <summary>
        /// Starts the load-control handler built by LoadControl and does nothing if LoadControl has
        /// not run yet.
        /// </summary>
        public void StartLoadControl() {
            try
            {
                if (_BIGLoadControlHandler != null)
                    _BIGLoadControlHandler.Start();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "StartLoadControl", e.Message);
            }
        }

        /// <summary>
        /// Merges DATA_PROCESS rows into listDataProcess, aligns every process's
        /// LastProcessedTimeStamp to the start of its range window, and then clears UPDATED flags
        /// and purges rows marked deleted. An exception at any step is logged, and the steps after
        /// it are skipped for this call.
        /// </summary>
        public void LoadBIGDataProcessFromDB()
        {
            SqlConnection myConn = new SqlConnection();
            try
            {
                bigLogger.Log(99, "DalsaLix - Start LoadBIGDataProcessFromDB function...");

                LoadDataProcessLimitOnRangeUM();

                List<BIGDataProcessDB> listDataProcessDB = null;
                if (listDataProcess == null)
                    listDataProcess = new List<BIGDataProcess>();

                // An empty list means a first load, which reads all active processes; later calls
                // read only the rows marked as updated.
                if (listDataProcess.Count == 0)
                {
                    bigQuery.GetActiveDataProcesses(ref listDataProcessDB, true);
                }
                else
                {
                    bigQuery.GetUpdatedDataProcesses(ref listDataProcessDB, true);
                }
                for (int i = 0; i < listDataProcessDB.Count; i++)
                {
                    // While the set exists, every ID read here counts as awaiting its initial elaboration. It is removed
                    // again in DataProcess_DataProcessInitialElaborationEnded.
                    if (dataProcessIDs != null && dataProcessIDs.Contains(listDataProcessDB[i].ID) == false)
                        dataProcessIDs.Add(listDataProcessDB[i].ID);
                    // Finds the live process by ID. It is updated when the row is still active and
                    // not deleted, and stopped and removed otherwise. A row without a match is
                    // created only when it is active.
                    int Index = listDataProcess.FindIndex(item => (item.ID == listDataProcessDB[i].ID));
                    if (Index > -1)
                    {
                        // A row that is inactive or flagged deleted removes the live process, so
                        // deactivating a process in the database stops it on the next reload.
                        if (listDataProcessDB[i].Deleted == false && listDataProcessDB[i].Active == true)
                        {
                            // Update dataProcess
                            CopyDataProcessData(listDataProcess[Index], listDataProcessDB[i]);
                            listDataProcess[Index].RefreshTimerInterval();
                            listDataProcess[Index].MinuteLimitRealTimeAddress = LimitDataProcessOnRangeUM(listDataProcess[Index].RangeUM);
                            listDataProcess[Index].EndedCalculatingOldDataProcess += DalsaLix_EndedCalculatingOldDataProcess;
                            bigLogger.Log(99, "DalsaLix - DataProcess updated '" + listDataProcessDB[i].Name + "'");
                        }
                        else
                        {
                            // Remove dataprocess
                            listDataProcess[Index].DataProcessInitialElaborationEnded -= DataProcess_DataProcessInitialElaborationEnded;
                            listDataProcess[Index].EndedCalculatingOldDataProcess -= DalsaLix_EndedCalculatingOldDataProcess;
                            listDataProcess[Index].Stop();
                            // The process is stopped and detached from both events before it
                            // leaves the list, so it raises no more callbacks into this class.
                            listDataProcess[Index] = null;
                            listDataProcess.RemoveAt(Index);
                            bigLogger.Log(99, "DalsaLix - DataProcess removed '" + listDataProcessDB[i].Name + "' from listDataProcess!");
                        }

                    }
                    else
                    {
                        // Create new dataprocess
                        if (listDataProcessDB[i].Active == true)
                        {

                            // Builds a live process from the row and attaches both completion
                            // events before its timer is created.
                            BIGDataProcess dataProcessNew = new BIGDataProcess(ref bigLogger, ref bigQuery, ref bigSrv3);
                            CopyDataProcessData(dataProcessNew, listDataProcessDB[i]);
                            dataProcessNew.DataProcessInitialElaborationEnded += DataProcess_DataProcessInitialElaborationEnded;
                            dataProcessNew.EndedCalculatingOldDataProcess += DalsaLix_EndedCalculatingOldDataProcess;
                            // The timer argument grows by 1000 with each row index, 1000 for the
                            // first row, 2000 for the second and so on, so processes created in
                            // one load do not all start together.
                            dataProcessNew.CreateTimer((i + 1) * 1000);
                            dataProcessNew.MinuteLimitRealTimeAddress = LimitDataProcessOnRangeUM(dataProcessNew.RangeUM);
                            listDataProcess.Add(dataProcessNew);
                            bigLogger.Log(99, "DalsaLix - DataProcess created - '" + dataProcessNew.Name + "'");
                        }
                    }
                }

                //Importo le ultime date processate
                myConn.ConnectionString = bigQuery.ConnectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConn;
                myCommand.CommandType = System.Data.CommandType.Text;
                myConn.Open();

                // Sets the starting point of each process in the list, including ones loaded on
                // earlier calls.
                for (int i = 0; i < listDataProcess.Count; i++)
                {
                    DateTime lastDateProcessed = DateTime.MinValue;
                    // A process that has never run, so its timestamp is DateTime.MinValue, starts
                    // from the earliest logged value of its source. If nothing is logged, it stays
                    // at MinValue.
                    if (listDataProcess[i].LastProcessedTimeStamp.CompareTo(DateTime.MinValue) == 0)
                    {
                        myCommand.Parameters.Clear();
                        myCommand.CommandText = "SELECT MIN(LOG_DATETIME) FROM LOG_TELEGRAMS WHERE INSTANCEGUID=@InstanceGUID AND ADDRESS=@Address;";
                        myCommand.Parameters.AddWithValue("@InstanceGUID", listDataProcess[i].InstanceGUID ?? string.Empty);
                        myCommand.Parameters.AddWithValue("@Address", listDataProcess[i].Address ?? string.Empty);
                        // When the source is another data process, the start is the earliest
                        // EndProcess logged for that process, and the address parameters set above
                        // play no part.
                        if (listDataProcess[i].ObjectKind == DataProcessObjectKind.prDataProcess)
                            myCommand.CommandText = "SELECT MIN(EndProcess) FROM LOG_DATA_PROCESSED WHERE ID_DataProcess=" + listDataProcess[i].ID_Object + ";";
                        Object oRes = myCommand.ExecuteScalar();
                        myCommand.Parameters.Clear();
                        // MIN over no rows returns DBNull, which leaves lastDateProcessed at
                        // MinValue.
                        if (!System.DBNull.Value.Equals(oRes))
                            lastDateProcessed = Convert.ToDateTime(oRes, BIG.Static.BIG.ITCultureInfo());
                    }
                    else
                        lastDateProcessed = listDataProcess[i].LastProcessedTimeStamp;

                    // Moves the time back to the start of a window that is Range units wide, then
                    // drops the smaller fields. A Range of zero throws DivideByZeroException in
                    // the modulo, and the outer catch then skips the rest of the load.
                    switch (listDataProcess[i].RangeUM)
                    {
                        // Day, with Range 7 and the 15th: 15 % 7 = 1, so the time moves to the
                        // 14th at 00:00.
                        case BIG.Static.Enum.Time_UM.prDay:
                            lastDateProcessed = lastDateProcessed.AddDays(-(lastDateProcessed.Day % listDataProcess[i].Range));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, lastDateProcessed.Month, lastDateProcessed.Day, 0, 0, 0);
                            break;
                        // Hour, with Range 4 and 10:35: 10 % 4 = 2, so the time becomes 08:35 and
                        // then 08:00.
                        case BIG.Static.Enum.Time_UM.prHour:
                            lastDateProcessed = lastDateProcessed.AddHours(-(lastDateProcessed.Hour % listDataProcess[i].Range));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, lastDateProcessed.Month, lastDateProcessed.Day, lastDateProcessed.Hour, 0, 0);
                            break;
                        // Minute, with Range 15 and 10:47: 47 % 15 = 2, so the time becomes
                        // 10:45:00.
                        case BIG.Static.Enum.Time_UM.prMinute:
                            lastDateProcessed = lastDateProcessed.AddMinutes(-(lastDateProcessed.Minute % listDataProcess[i].Range));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, lastDateProcessed.Month, lastDateProcessed.Day, lastDateProcessed.Hour, lastDateProcessed.Minute, 0);
                            break;
                        // Month, with Range 3 and May: 5 % 3 = 2, so the time moves to March and
                        // then to the 1st at midnight.
                        case BIG.Static.Enum.Time_UM.prMonth:
                            lastDateProcessed = lastDateProcessed.AddMonths(-(lastDateProcessed.Month % listDataProcess[i].Range));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, lastDateProcessed.Month, 1, 0, 0, 0);
                            break;
                        // Week windows start on Sunday, which is 0 in DayOfWeek.
                        case BIG.Static.Enum.Time_UM.prWeek:
                            if (lastDateProcessed.DayOfWeek == System.DayOfWeek.Sunday)
                                lastDateProcessed.AddDays(-7);
                            else
                            {
                                // val is the number of days since Sunday, so a Wednesday (3) steps
                                // back 3 days to the preceding Sunday.
                                int val = (int)lastDateProcessed.DayOfWeek - (int)System.DayOfWeek.Sunday;
                                if (val < 0)
                                    val += 7;
                                lastDateProcessed = lastDateProcessed.AddDays(-1 * val);
                            }
                            // For multi-week ranges, whole extra weeks are subtracted: Range 2
                            // moves the time back one more week.
                            if (listDataProcess[i].Range > 1)
                                lastDateProcessed = lastDateProcessed.AddDays(-7 * (listDataProcess[i].Range - 1));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, lastDateProcessed.Month, lastDateProcessed.Day, 0, 0, 0);
                            break;
                        // Year, with Range 5 and 2023: 2023 % 5 = 3, so the result is 2020-01-01.
                        case BIG.Static.Enum.Time_UM.prYear:
                            lastDateProcessed = lastDateProcessed.AddYears(-(lastDateProcessed.Year % listDataProcess[i].Range));
                            listDataProcess[i].LastProcessedTimeStamp = new DateTime(lastDateProcessed.Year, 1, 1, 0, 0, 0);
                            break;
                    }

                    // The temporary timestamp starts equal to the aligned one.
                    listDataProcess[i].LastProcessedTempTimeStamp = listDataProcess[i].LastProcessedTimeStamp;
                }

                // Every UPDATED flag is cleared once the rows have been merged, so the next reload
                // does not pick up the same changes again.
                myCommand.CommandText = "UPDATE DATA_PROCESS SET UPDATED = 0;";
                myCommand.ExecuteNonQuery();
                // Report columns are detached from deleted processes before those rows are
                // removed, so no column keeps the ID of a row that no longer exists.
                myCommand.CommandText = "UPDATE REPORTS_COLUMNS SET ID_DataProcess=NULL WHERE ID_DataProcess IN (SELECT ID FROM DATA_PROCESS WHERE DELETED = 1);";
                myCommand.ExecuteNonQuery();
                myCommand.CommandText = "DELETE FROM DATA_PROCESS WHERE DELETED = 1;";
                myCommand.ExecuteNonQuery();

                myConn.Close();
                bigLogger.Log(99, "DalsaLix - LoadBIGDataProcess function ended.");

            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadBIGDataProcessFromDB", e.Message);
            }
            finally
            {
                if (myConn != null)
                    if (myConn.State != System.Data.ConnectionState.Closed)
                        myConn.Close();
            }

        }
        /// <summary>
        /// Handles a process finishing its old-data calculation. It takes the same lock on
        /// listDataProcess as ReLoadEnergyPeriodGroupsConfiguration and checks the
        /// CalculatingOldDataProcess flag of every process in the list.
        /// </summary>
        private void DalsaLix_EndedCalculatingOldDataProcess(int DataProcessID)
        {
            try
            {
                lock (listDataProcess)
                {
                    Boolean b = true;
                    for (int i = 0; i < listDataProcess.Count(); i++)
                    {
                        b = b && !listDataProcess[i].CalculatingOldDataProcess;
                    }
                }
            }
            catch (Exception exp)
            {
                bigLogger.Log(99, this.GetType().Name, "DalsaLix_EndedCalculatingOldDataProcess", exp.Message);
            }
        }
        /// <summary>
        /// Removes the finished process from the set of IDs awaiting their first elaboration. Once
        /// the set is empty it is logged and set to null, after which LoadBIGDataProcessFromDB no
        /// longer adds IDs to it.
        /// </summary>
        private void DataProcess_DataProcessInitialElaborationEnded(Int32 DataProcessID)
        {
            try
            {
                if (dataProcessIDs != null)
                    if (dataProcessIDs.Contains(DataProcessID))
                        dataProcessIDs.Remove(DataProcessID);
                // A set that is already null is treated the same as an empty one, so later events
                // log the completion message again.
                if (dataProcessIDs == null || dataProcessIDs.Count == 0)
                {
                    bigLogger.Log(99, "___________________ FINITO");
                    if (dataProcessIDs != null)
                    {
                        dataProcessIDs.Clear();
                        dataProcessIDs = null;
                    }
                }
            }
            catch (Exception exp)
            {
                bigLogger.Log(99, this.GetType().Name, "DataProcess_DataProcessInitialElaborationEnded", exp.Message);
            }
        }

        /// <summary>
        /// Publishes a processed result to BIGServer3 at low priority and, when the process has an
        /// output variable, also writes the value there.
        /// </summary>
        private void OnDataProcessElaboratedEvent(int DataProcessID, DateTime LastProcessedTimeStamp, string Value, string OutputVariable)
        {
            long SrvError;

            // Sends a STRING built as ID|timestamp|value, for example 12|<formatted
            // timestamp>|34.5, to the RESERVED_DATA_PROCESSED item under the fixed GUID literal.
            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED", DataProcessID.ToString() + "|" + BIG.Static.BIG.GetTimeStampWelbeRiaFormat(LastProcessedTimeStamp, false) + "|" + Value, 0, "STRING", out SrvError, BIGServer3.Priority.prLow, "");
            // An empty OutputVariable means there is no target, so the value goes only to the
            // reserved item; otherwise it is sent as FLOAT to the named variable.
            if (OutputVariable != "")
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", OutputVariable, Value, 0, "FLOAT", out SrvError, BIGServer3.Priority.prLow, "");
        }

        #endregion


    }
}

/*
 * Runs database backups on a schedule and performs restores, handing the backup and restore work
 * to a query object and sending backup replies through a server object. After construction, Start
 * arms a five-second timer. Its handler, at most once per clock minute, reads scheduling settings
 * from the SETTINGS table and calls Backup when the configured day, hour and minute match. Backup
 * can also be called directly with a client instance GUID to broadcast its "code|message" result.
 * Restore replaces the database, then copies settings from it into the registry and the master
 * gateway, recording its outcome code in RestoreResult and the registry.
 */
using System;
using System.IO;
using System.Timers;
using System.Reflection;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Database.Classes;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// Holds the injected logger, query and server references plus its own timer. Nothing runs on a
    /// schedule until Start is called, and Stop or Dispose halts the timer.
    /// </summary>
    public class WCSBackupManager
    {
       
        #region Private methods and variables
        #region Manager variables
        /// <summary>
        /// Marked volatile because the Elapsed handler reads it on a thread-pool thread, while the
        /// constructor and the public methods use it on the caller's thread.
        /// </summary>
        private volatile Logger bigLogger;
        private volatile BIGServer3.BIGServer bigSrv3;
        private BIGQuery bigQuery;
        #endregion

        /// <summary>
        /// Converted form of the connection string passed to the constructor. The timer handler
        /// reads every scheduling setting through it, while Restore reads and writes settings
        /// through bigQuery.ConnectionString instead.
        /// </summary>
        private volatile string dbAppConnectionString = "";

        /// <summary>
        /// Created in the constructor with a 5 s interval. The Elapsed handler stops it while it
        /// checks settings and runs a backup, and starts it again in its finally block.
        /// </summary>
        private Timer timerBackup;

        /// <summary>
        /// Minute (0-59) of the last tick that was evaluated. Starting at 255, which no
        /// DateTime.Minute can equal, makes the first tick after Start always evaluate. Ticks come
        /// every 5 s, so about twelve fall in each minute. This guard lets only the first of them
        /// read settings and possibly back up, so a matching minute triggers one backup rather than
        /// twelve.
        /// </summary>
        private int lastMinuteExecuteBackup = 255;
        #endregion

        #region Public variables
        /// <summary>
        /// File extension, without the dot, appended to scheduled backup names as "___Backup." plus
        /// the extension. It affects only scheduled backups, since Backup uses whatever name it is
        /// given.
        /// </summary>
        private string backupExtension = "big";
        public string BackupExtension { get { return backupExtension; } set { backupExtension = value; } }

        /// <summary>
        /// Outcome code of the last Restore. It is -1 until a restore has run. After a restore it
        /// holds the value from bigQuery.Restore, where 0 counts as success in this class, or 10
        /// when Restore throws or receives an empty file name.
        /// </summary>
        public short RestoreResult = -1;

        #endregion

        #region Public methods
        /// <summary>
        /// Constructor
        /// </summary>
        public WCSBackupManager(ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer3.BIGServer BIGServer3, string BIGDBConnectionString)
        {
            // Set module variables
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;
            dbAppConnectionString = ConnectionString.GetConnectionStringForDotNet2(BIGDBConnectionString);
            
            bigLogger.Log(99, "BIGBackupManager - BIGBackupManager new instance:");

            /* The timer will check every 5 seconds ( interval = 5000) if a backup must be executed. */
            timerBackup = new Timer();
            // Five-second polling, while the schedule itself has minute resolution set by the
            // minute guard in the handler. The timer is only configured here; Start must be called
            // before it ticks.
            timerBackup.Interval = 5 * 1000;
            // System.Timers raises Elapsed on a thread-pool thread, not on the thread that built
            // this object.
            timerBackup.Elapsed += TimerBackup_Elapsed;

            bigLogger.Log(99, "                 - timerBackup.Interval:             " + (timerBackup.Interval / 1000).ToString() + " s");
        }

        /// <summary>
        /// "Start" the BIGBackupManager
        /// </summary>
        public bool Start()
        {
           
            // Returns false only when starting the timer throws; the exception message is logged,
            // not rethrown.
            bool Result = true;

            try
            {
                bigLogger.Log(99, "BIGBackupManager - Service Starting...");

                bigLogger.Log(99, "BIGBackupManager - Starting all timers...");
                // Start backup timer
                timerBackup.Start();

                bigLogger.Log(99, "BIGBackupManager - Service Started.");
            }
            catch (Exception ex)
            {
                Result = false;
                bigLogger.Log(99, GetType().Name, "BIGBackupManager.Start", ex.Message);
            }
            
            return Result;
            
           
        }

        /// <summary>
        /// "Stop" the BIGBackupManager
        /// </summary>
        public bool Stop()
        {
            
            // Mirrors Start: returns false only if stopping the timer throws, after logging the
            // message.
            bool Result = true;

            try
            {
                bigLogger.Log(99, "BIGBackupManager - Service Stopping...");

                bigLogger.Log(99, "BIGBackupManager - Stopping all timers");
                // Stop backup timer
                timerBackup.Stop();

                bigLogger.Log(99, "BIGBackupManager - Service Stopped.");
            }
            catch (Exception ex)
            {
                Result = false;
                bigLogger.Log(99, GetType().Name, "BIGBackupManager.Stop", ex.Message);
            }
            
            return Result;
            
        }

        /// <summary>
        /// Destructor, disposes used resources
        /// </summary>
        public void Dispose()
        {
            // Delegates to Stop, so after this call no further scheduled backups run unless Start
            // is called again.
            Stop();
           
            bigLogger.Log(99, "BIGBackupManager - Service Disposed.");
            
        }

        /// <summary>
        /// BIGBackupManager Backup
        /// </summary>
        public void Backup(string BackupFileName, string ClientInstanceGUID = "")
        {
            string Result = "";
            // Path.GetDirectoryName gives the folder part, e.g. "D:\Backups\x.big" becomes
            // "D:\Backups", and the folder is created when missing. A creation failure is only
            // logged, and the backup is still attempted afterwards.
            string NomeDirectory = Path.GetDirectoryName(BackupFileName);
            if (!new DirectoryInfo(NomeDirectory).Exists)
            {
                bigLogger.Log(99, "BIGBackupManager - Path does not exist: " + NomeDirectory);
                bigLogger.Log(99, "BIGBackupManager - Trying to create it...");

                // Try to create it
                try
                {
                    Directory.CreateDirectory(NomeDirectory);
                }
                catch (Exception ex)
                {
                    Result = "Cannot create path " + NomeDirectory + ". Exception " + ex.Message;
                    bigLogger.Log(99, Result);

                }
            }
            bigLogger.Log(99, "BIGBackupManager - Filename: " + BackupFileName);
            bigLogger.Log(99, "BIGBackupManager - DB ConnectionString original : " + dbAppConnectionString);

            string ErrorMsg = "";
            // bigQuery.Backup does the actual work. Its integer return and error text are combined
            // below into the reply.
            int Toret = bigQuery.Backup(BackupFileName, out ErrorMsg);

            if (ErrorMsg.Length == 0)
                ErrorMsg = "NO ERROR";
           
            // Reply format is "<code>|<message>"; for example, a return of 0 with empty error text
            // gives "0|NO ERROR". An empty message is replaced, so the part after the bar is never
            // empty.
            Result = Toret.ToString() + "|" + ErrorMsg;


            // Only callers that pass a client instance GUID get the reply broadcast. Scheduled
            // backups from the timer use the default empty GUID, so their result is only logged.
            if (ClientInstanceGUID.Length > 0)
            {
                // The time tag returned by Refresh is not used afterwards.
                long TimeTag = 0;
                // Broadcast response
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESPONSE_BACKUP", Result, 0, "STRING", out TimeTag, BIGServer3.Priority.prLow, ClientInstanceGUID);
            }
       


        }

        public void Restore(string RestoreFileName, bool WCS = false, bool FullRestore = true)
        {
            // An empty file name sets RestoreResult to 10 without touching the database or the
            // registry. Otherwise bigQuery.Restore runs, and only a 0 result triggers the
            // follow-up steps: copying the connection string into the gateways key, carrying
            // settings over to the master gateway, mirroring its crypto settings, pushing SMTP
            // settings and clearing downloaded upgrades. Whatever happens inside the try, the
            // finally block writes RestoreResult to the SOFTWARE\BIG key.
            string Result = "";
            if (RestoreFileName.Length > 0)
            {
                #region Restore
                try
                {
                    bigLogger.Log(99, "BIGBackupManager - Restore Filename: " + RestoreFileName);
                    bigLogger.Log(99, "BIGBackupManager - Restore DB ConnectionString original : " + dbAppConnectionString);

                    string ErrorMsg = "";

                    // The integer result is narrowed to short, and FullRestore is passed straight
                    // through to bigQuery.Restore.
                    RestoreResult = (short)bigQuery.Restore(RestoreFileName.ToString(), out ErrorMsg, FullRestore);

                    if (RestoreResult == 0)
                    {
                        #region Write connection string into BIG key registry
                        // Write connection string into HKEY_LOCAL_MACHINE for DB and TCP/IP Server
                        // THAT WAY IS USED BY DB!
                        string cnnString = Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "DBConnectionString", "");
                        // The WCS flag chooses the source key. By default the connection string is
                        // read from the BIG key; with WCS it is read from the WCS service key
                        // instead. Either way it is copied into the gateways subkey, and an absent
                        // value yields the empty default, which is then written.
                        if (WCS)
                            cnnString = Registry.GetKeyFromReg(@"SOFTWARE\Melveto\WCS\WCSService", "DBConnectionString", "");

                        
                        Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2\BIGGateways", "DBConnectionString", cnnString);
                        #endregion

                        #region Apply option "LogAllTelegrams" to master gateway

                        // Global values from SETTINGS are read first and serve as fallbacks for
                        // the gateway-level reads below. LogAllTelegrams falls back to true and
                        // the read interval to 1.
                        bool logAllTelegrams = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString,
                                                                            "SETTINGS",
                                                                            new string[] { },
                                                                            new string[] { },
                                                                            "NAME",
                                                                            "CoreManager_LogAllTelegrams",
                                                                            "VALUE",                                                                     
                                                                            true, false);
                         /* AddressServiceRead_Interval */
                        int addressServiceRead_Interval = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString,
                                                                           "SETTINGS",
                                                                           new string[] { },
                                                                           new string[] { },
                                                                           "NAME",
                                                                           "CoreManager_AddressServiceRead_Interval",
                                                                           "VALUE",                                                                     
                                                                           (int)1, false);
                        /* MasterGateway */
                        string gwID = bigQuery.GetScalarRequestValue("SELECT TOP(1) ID FROM GATEWAYS WHERE Kind=" + ((int)GatewayKind.Master).ToString());
                        int idGW;
                        // This step runs only when the TOP(1) query returns text that parses as an
                        // integer. An empty or non-numeric result skips the whole block and leaves
                        // GATEWAYS_SETTINGS untouched.
                        if (int.TryParse(gwID, out idGW))
                        {
                            // A LogAllTelegrams value in GATEWAYS_SETTINGS overrides the global
                            // one, with the global value as fallback. This read passes no filter
                            // columns, while the write that follows is scoped by ID_GATEWAY =
                            // gwID. For example, with CoreManager_LogAllTelegrams set to False and
                            // no LogAllTelegrams row, "False" is written for the master gateway.
                            logAllTelegrams = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString,
                                                                               "GATEWAYS_SETTINGS",
                                                                               new string[] { },
                                                                               new string[] { },
                                                                               "NAME",
                                                                               "LogAllTelegrams",
                                                                               "VALUE",
                                                                               logAllTelegrams, true);

                            // Stored as the bool's ToString text, "True" or "False".
                            BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString,
                                                                "GATEWAYS_SETTINGS",
                                                                new string[] { "ID_GATEWAY" },
                                                                new string[] { gwID },
                                                                "NAME",
                                                                "LogAllTelegrams",
                                                                "VALUE",
                                                                logAllTelegrams.ToString());

                            // Same override-then-write pattern for the read interval, which is
                            // stored as its decimal text.
                            addressServiceRead_Interval = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString,
                                                                                 "GATEWAYS_SETTINGS",
                                                                                 new string[] { },
                                                                                 new string[] { },
                                                                                 "NAME",
                                                                                 "AddressServiceRead_Interval",
                                                                                 "VALUE",
                                                                                 addressServiceRead_Interval, true);

                            BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString,
                                "GATEWAYS_SETTINGS",
                                new string[] { "ID_GATEWAY" },
                                new string[] { gwID },
                                "NAME",
                                "AddressServiceRead_Interval",
                                "VALUE",
                                addressServiceRead_Interval.ToString());
                            
                        }
                        #endregion

                        #region Write master gateway crypto parameters into registry
                        // default(BIGGatewayDB) only gives the out argument a starting value. gw
                        // is used only when GetGatewayByKind returns true; otherwise no crypto
                        // values are written.
                        BIGGatewayDB gw = default(BIGGatewayDB);
                        // The encryption flag and key are mirrored under both WCS keys, or under
                        // the WelbeRia2 key. When encryption is off, the key is blanked rather
                        // than deleted.
                        if (bigQuery.GetGatewayByKind(GatewayKind.Master, out gw))
                        {
                           if (WCS)
                           {
                              Registry.WriteKeyIntoReg(@"Software\Melveto\WCS", "MasterGatewayUseCrypto", gw.UseCryptography.ToString());
                              Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayUseCrypto", gw.UseCryptography.ToString());

                              if (gw.UseCryptography == false)
                              {
                                 // Delete master crypto key
                                 Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayCryptoKey", "");
                                 Registry.WriteKeyIntoReg(@"Software\Melveto\WCS", "MasterGatewayCryptoKey", "");
                              }
                              else
                              {
                                 // The gateway key is encrypted with DES through EncryptMessage
                                 // before storage, so the registry receives the encrypted text
                                 // rather than gw.CryptoKey itself. The same text is written to
                                 // both WCS keys.
                                 string sEncryptedKey = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.DES, gw.CryptoKey, "PLACEHOLDER_KEY_");
                                 Registry.WriteKeyIntoReg(@"SOFTWARE\Melveto\WCS\WCSService", "MasterGatewayCryptoKey", sEncryptedKey);
                                 Registry.WriteKeyIntoReg(@"Software\Melveto\WCS", "MasterGatewayCryptoKey", sEncryptedKey);
                              }
                           }
                           else
                           {
                              Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2", "MasterGatewayUseCrypto", gw.UseCryptography.ToString());
                              if (!gw.UseCryptography)
                              {
                                 // Delete master crypto key
                                 Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2", "MasterGatewayCryptoKey", "");
                              }
                              else
                              {
                                 // Same DES encryption as in the WCS branch, but written only to
                                 // the BIG key.
                                 string sEncryptedKey = BIG.Static.Cryptography.EncryptMessage(CryptographyAlgorithm.DES, gw.CryptoKey, "PLACEHOLDER_KEY_");
                                 Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2", "MasterGatewayCryptoKey", sEncryptedKey);
                              }
                           }                       

                           
                        }
                        #endregion
						
                        #region Write SMTP params into registry
                        // Copies the SMTP parameters of the restored database into the registry.
                        // An exception here reaches the outer catch, which skips the later upgrade
                        // cleanup and sets RestoreResult to 10.
                        bigQuery.UpdateSMTPParamFromDBtoReg();
                        #endregion

                        #region Delete systems Upgrades
                        try
                        {
                            // Clears the Downloads folder under the install path read from the
                            // registry. Any exception, such as a missing folder or a locked file,
                            // is swallowed, so this cleanup cannot turn a successful restore into
                            // a failure. A failure partway through leaves the remaining files in
                            // place.
                            DirectoryInfo di = new DirectoryInfo(Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "InstallPath", "") + @"\WelbeRia3API\Downloads\");
                            FileInfo[] filenames = di.GetFiles();
                            foreach (FileInfo file in filenames)
                            {
                                file.Delete();
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion

                        // Result is only logged below. The method returns nothing, so callers read
                        // RestoreResult to learn the outcome.
                        Result = "BIGBackupManager - Restore succesfully completed.";
                    }
                    else
                    {
                        Result = "BIGBackupManager - Error during restore, message: " + ErrorMsg;
                    }

                    bigLogger.Log(99, Result);
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "Restore exception: ", ex.Message);
                    // 10 is this class's code for an exception during the restore or its follow-up
                    // steps. It replaces whatever bigQuery.Restore returned, so a successful
                    // database restore followed by a failing registry write still reports 10.
                    RestoreResult = 10;
                    Result = "BIGBackupManager - Restore generic exception (" + ex.Message + ")";
                }
                finally
                {
                    bigLogger.Log(99, "BIGBackupManager - Write RestoreResult in registry, value = " + RestoreResult.ToString());
                    // Runs on success, error and exception alike. The registry therefore holds the
                    // latest code of any restore that got past the file-name check.
                    BIG.Static.Registry.WriteKeyIntoReg(@"SOFTWARE\BIG", "RestoreResult", RestoreResult.ToString());
                }
                #endregion
            }
            else
            {
                bigLogger.Log(99, "Restore: called with Parameters is NULL!");
                // This branch bypasses the try/finally above, so the 10 is set in RestoreResult
                // but not written to the registry.
                RestoreResult = 10;
                Result = "Restore: called with Parameters is NULL!";
            }
           
        }
        #endregion

        #region Events
        /// <summary>
        /// On backup timer elapsed event handler
        /// </summary>
        private void TimerBackup_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick first checks whether this minute was already handled. If not, it pauses
            // the timer, reads whether scheduling is on, and if so reads the path, type and time
            // and compares them with the clock. The finally block restarts the timer on every
            // path, including when the minute was already handled.
            try
            {
                // Example: a tick at 02:30:03 with lastMinuteExecuteBackup 29 passes and records
                // 30. Ticks from 02:30:08 through 02:30:58 are then skipped, and the first tick at
                // 02:31 passes again.
                if (lastMinuteExecuteBackup != DateTime.Now.Minute)
                {
                    // Stop timer
                    timerBackup.Stop();

                    // Scheduling counts as off when the setting is false or absent, since false is
                    // the fallback. The minute is still recorded below.
                    if (BIG.Static.DB.GetDatabaseParameterAsBool(dbAppConnectionString,
                                                                        "SETTINGS",
                                                                        new string[] { },
                                                                        new string[] { },
                                                                        "NAME",
                                                                        "BackupManager_BackupScheduling",
                                                                        "VALUE",
                                                                        false,
                                                                        true))
                    {
                        // The fallback folder is "<assembly folder>\..\DatabaseBackup", beside the
                        // folder holding the executing assembly. Path.Combine leaves the ".." in
                        // the string unresolved.
                        string BackupPathname = BIG.Static.DB.GetDatabaseParameter(dbAppConnectionString,
                                                                        "SETTINGS",
                                                                        new string[] { },
                                                                        new string[] { },
                                                                        "NAME",
                                                                        "BackupManager_BackupPathname",
                                                                        "VALUE",
                                                                        System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"..\DatabaseBackup"),
                                                                        true);

                        // 1 means daily, 2 weekly and 3 monthly, per the switch below. Any other
                        // value matches no case, so nothing is backed up.
                        int TypeBackup = BIG.Static.DB.GetDatabaseParameterAsInt(dbAppConnectionString,
                                                                                  "SETTINGS",
                                                                                  new string[] { },
                                                                                  new string[] { },
                                                                                  "NAME",
                                                                                  "BackupManager_TypeBackupScheduling",
                                                                                  "VALUE",
                                                                                  (int)1,
                                                                                  true);
                        // HH:mm
                        string TimeOfBackup = BIG.Static.DB.GetDatabaseParameter(dbAppConnectionString,
                                                                        "SETTINGS",
                                                                        new string[] { },
                                                                        new string[] { },
                                                                        "NAME",
                                                                        "BackupManager_TimeOfBackupScheduling",
                                                                        "VALUE",
                                                                        "0:00",
                                                                        true);

                        // Parses "HH:mm" by splitting at the first colon. The fallback "0:00"
                        // gives "0" and "00", so hour 0 and minute 0; "23:45" gives 23 and 45. A
                        // part that is not a number makes TryParse leave 0, not -1. A value
                        // without a colon makes Substring(0, -1) throw, and the catch logs it; the
                        // minute is then not recorded, so the next tick retries.
                        int tHour = -1;
                        int.TryParse(TimeOfBackup.Substring(0, TimeOfBackup.IndexOf(':')), out tHour);
                        int tMinute = -1;
                        int.TryParse(TimeOfBackup.Substring(TimeOfBackup.IndexOf(':') + 1), out tMinute);

                        // The name carries only the day, e.g. yyyy_MM_dd___Backup.big with the
                        // default extension. Two scheduled backups on the same day therefore
                        // target the same path.
                        string sFilePath = Path.Combine(BackupPathname, DateTime.Now.ToString("yyyy_MM_dd") + "___Backup." + backupExtension);
                      
                        switch (TypeBackup)
                        {
                            #region DailyBackup
                            case (int)1:
                                // Fires when both hour and minute equal the configured time. The
                                // minute guard lets this check run once in that minute, giving one
                                // backup per day.
                                if ((DateTime.Now.Hour == tHour) && (DateTime.Now.Minute == tMinute))
                                {
                                    bigLogger.Log(99, "BIGBackupManager - Executing daily backup - " + DateTime.Now.ToString());
                                    Backup(sFilePath);
                                }
                                break;
                            #endregion
                            #region WeeklyBackup
                            case (int)2:
                                // Weekly and monthly share the BackupManager_DayOfBackupScheduling
                                // setting, read with fallback 1. Here it is compared with
                                // BIG.Static.BIG.DayOfTheWeek, whose numbering is defined there.
                                int DayOfWeek = BIG.Static.DB.GetDatabaseParameterAsInt(dbAppConnectionString,
                                                                                            "SETTINGS",
                                                                                            new string[] { },
                                                                                            new string[] { },
                                                                                            "NAME",
                                                                                            "BackupManager_DayOfBackupScheduling",
                                                                                            "VALUE",
                                                                                            (int)1,
                                                                                            true);

                                if (DateTime.Now.Hour == tHour)
                                {
                                    if (DateTime.Now.Minute == tMinute)
                                    {
                                        if (BIG.Static.BIG.DayOfTheWeek(DateTime.Now) == DayOfWeek)
                                        {
                                            bigLogger.Log(99, "BIGBackupManager - Executing weekly backup - " + DateTime.Now.ToString());
                                            Backup(sFilePath);
                                        }
                                    }
                                }
                                break;
                            #endregion
                            #region Monthly backup
                            case (int)3:
                                int DayOfMonth = BIG.Static.DB.GetDatabaseParameterAsInt(dbAppConnectionString,
                                                                                            "SETTINGS",
                                                                                            new string[] { },
                                                                                            new string[] { },
                                                                                            "NAME",
                                                                                            "BackupManager_DayOfBackupScheduling",
                                                                                            "VALUE",
                                                                                            (int)1,
                                                                                            true);

                                if (DateTime.Now.Hour == tHour)
                                {
                                    if (DateTime.Now.Minute == tMinute)
                                    {
                                        // Compared with DateTime.Day (1 to 31). A configured 31
                                        // therefore fires only in months that have 31 days, and a
                                        // value above 31 never fires.
                                        if (DateTime.Now.Day == DayOfMonth)
                                        {
                                            bigLogger.Log(99, "BIGBackupManager - Executing monthly backup - " + DateTime.Now.ToString());
                                            Backup(sFilePath);

                                        }
                                    }
                                }
                                break;
                            #endregion
                        }

                    }
                    // Recorded whether or not scheduling is on or a backup ran. It is skipped only
                    // when an exception leaves the try early, so the next tick in the same minute
                    // checks again.
                    lastMinuteExecuteBackup = DateTime.Now.Minute;

                }             

            }
            catch (Exception ex)
            {
                // Exceptions from settings reads, time parsing or Backup are logged here. They
                // never stop the schedule, since the finally block restarts the timer.
                bigLogger.Log(99, GetType().Name, "BackupTimer_Elapsed", ex.Message);
            }
            finally
            {
                // Start timer
                timerBackup.Start();
            }

        }
        
        #endregion

    }
}

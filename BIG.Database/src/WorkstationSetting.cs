/*
 * Two holders for the same workstation settings. WorkstationSettings is a plain shape that
 * JSON.NET fills from WorkstationSetting.json. BIGWorkstationSetting, exposed to COM, loads that
 * file by copying each property across and writes itself back with SaveChanges. Both start from
 * the same defaults except the catalog name in the connection string, and each new instance draws
 * a fresh random WorkstationGUID.
 */
using BIG.Static;
using System;
using System.Net.Configuration;
using System.Runtime.InteropServices;

namespace BIG.Database
{
    public class WorkstationSettings
    {
        private string _serverIP = "127.0.0.1";
        private string _dbConnectionString = @"Password=<password>;Persist Security Info=True;User ID=sa;Initial Catalog=WelbeRia2_Demo;Data Source=127.0.0.1\SQLWELBERIA";
        private int _masterPort = 4321;
        private int _APIPort = 8022;
        /// <summary>
        /// Json.NET keeps this initializer value for a property missing from the file, so a file
        /// without WorkstationGUID gives a different GUID on every load.
        /// </summary>
        private string _workstationGUID = Guid.NewGuid().ToString();
        private string _workstationName = "";
        private string _logPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\";
        private int _logLevel = 0; // 0 log all, 1 warning only, 99 error only, 100 log off
        private int _startingDelayInSeconds = 20;

        public string ServerIP { get => _serverIP; set => _serverIP = value; }
        public string DBConnectionString { get => _dbConnectionString; set => _dbConnectionString = value; }
        public int MasterPort { get => _masterPort; set => _masterPort = value; }
        public int APIPort { get => _APIPort; set => _APIPort = value; }
        public string WorkstationGUID { get => _workstationGUID; set => _workstationGUID = value; }
        public string WorkstationName { get => _workstationName; set => _workstationName = value; }
        public string LogPath { get => _logPath; set => _logPath = value; }
        public int LogLevel { get => _logLevel; set => _logLevel = value; }
        public int StartingDelayInSeconds { get => _startingDelayInSeconds; set => _startingDelayInSeconds = value; }
    }

    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGWorkstationSetting : IBIGWorkstationSetting
    {
        private string _serverIP = "127.0.0.1";
        private string _dbConnectionString = @"Password=<password>;Persist Security Info=True;User ID=sa;Initial Catalog=WelbeRia2;Data Source=127.0.0.1\SQLWELBERIA";
        private int _masterPort = 4321;
        private int _APIPort = 8022;
        private string _workstationGUID = Guid.NewGuid().ToString();
        private string _workstationName = "";
        private string _logPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\";
        private int _logLevel = 0; // 0 log all, 1 warning only, 99 error only, 100 log off
        private int _startingDelayInSeconds = 20;

        public BIGWorkstationSetting()
        {
        }
        /// <summary>
        /// FilePath must end with a directory separator, because the file name is appended with
        /// none. Read and parse errors are not caught and reach the caller. The assignments before
        /// the read are all overwritten from the file afterwards, logging level included.
        /// </summary>
        public BIGWorkstationSetting(string FilePath)
        {
            _serverIP = "127.0.0.1";
            _dbConnectionString = @"Password=<password>;Persist Security Info=True;User ID=sa;Initial Catalog=WelbeRia2;Data Source=127.0.0.1\SQLWELBERIA";
            _masterPort = 4321;
            _APIPort = 8022;
            _workstationGUID = Guid.NewGuid().ToString();
            _workstationName = "";
            _logPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\";
            _startingDelayInSeconds = 20;

            FilePath = FilePath + "WorkstationSetting.json";

            WorkstationSettings BIGWorkstationSetting = Newtonsoft.Json.JsonConvert.DeserializeObject<WorkstationSettings>(System.IO.File.ReadAllText(FilePath));
            _serverIP = BIGWorkstationSetting.ServerIP;
            _dbConnectionString = BIGWorkstationSetting.DBConnectionString;
            _masterPort = BIGWorkstationSetting.MasterPort;
            _APIPort = BIGWorkstationSetting.APIPort;
            _workstationGUID = BIGWorkstationSetting.WorkstationGUID;
            _workstationName = BIGWorkstationSetting.WorkstationName;
            _logPath = BIGWorkstationSetting.LogPath;
            _logLevel = BIGWorkstationSetting.LogLevel;
            _startingDelayInSeconds = BIGWorkstationSetting.StartingDelayInSeconds;
        }
        /// <summary>
        /// Here FilePath is a folder without a trailing separator, because a backslash is added
        /// before the file name. Any exception gives false with no detail. All public properties
        /// are written under the same names WorkstationSettings uses, so the loading constructor
        /// can read the file back.
        /// </summary>
        public bool SaveChanges(string FilePath)
        {
            try
            {
                FilePath = FilePath + @"\WorkstationSetting.json";
                System.IO.File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(this));
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
        public string ServerIP { get => _serverIP; set => _serverIP = value; }
        public string DBConnectionString { get => _dbConnectionString; set => _dbConnectionString = value; }
        public int MasterPort { get => _masterPort; set => _masterPort = value; }
        public int APIPort { get => _APIPort; set => _APIPort = value; }
        public string WorkstationGUID { get => _workstationGUID; set => _workstationGUID = value; }
        public string WorkstationName { get => _workstationName; set => _workstationName = value; }
        public string LogPath { get => _logPath; set => _logPath = value; }
        public int LogLevel { get => _logLevel; set => _logLevel = value; }
        public int StartingDelayInSeconds { get => _startingDelayInSeconds; set => _startingDelayInSeconds = value; }

    }
}

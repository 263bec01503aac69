using System;
using System.Data.SqlClient;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using BIG.Shared.Classes;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Web.Administration;
using BIG.Static;
using Newtonsoft.Json.Linq;
using BIG.Static.Enum;

namespace BIG.Database
{
  public partial class BIGQuery
  {
    #region Public Database interface

    /// <summary>
    /// Writes the IMAGE bytes of each matching IMAGES row to a file under path, and returns false
    /// only when an exception was caught and logged. whereClause is appended directly after the
    /// fixed NAME filter, so it has to start with a connector such as AND. The file name depends on
    /// the row: names containing ScreenShot_ are kept unchanged, wav rows become
    /// Audio_&lt;ID&gt;.wav, and all others become Image_&lt;ID&gt;.&lt;FORMAT&gt;. For example, ID
    /// 7 with FORMAT png gives path\Image_7.png.
    /// </summary>
    public bool WWW_DownloadImageFromDBByWhereClause(string whereClause, string path)
    {
      bool fcnResult = true;
      SqlConnection cn = new SqlConnection();
      // The reader is declared outside the try so the finally block can close it whichever step
      // failed.
      SqlDataReader reader = null;

      try
      {
        SqlCommand queryCommand = new SqlCommand();
        cn.ConnectionString = this._connectionString;
        queryCommand.Connection = cn;
        queryCommand.CommandType = CommandType.Text;
        cn.Open();

        // WWW social networks, news images, user profile icons etc..
        queryCommand.CommandText = "SELECT * FROM IMAGES WHERE NAME <> '' " + whereClause;
        reader = queryCommand.ExecuteReader();

        if (reader.HasRows)
        {
          while (reader.Read())
          {
            string pathWrite = "";
            // The screenshot test comes first, so a screenshot stored with FORMAT wav keeps its
            // own NAME instead of getting an Audio_ name.
            if (reader["NAME"].ToString().Contains("ScreenShot_"))
              pathWrite = path + "\\" + reader["NAME"].ToString();
            else if (reader["FORMAT"].Equals("wav"))
              pathWrite = path + "\\Audio_" + reader["ID"].ToString() + "." + reader["FORMAT"]?.ToString(); // es. audioSound.wav
            else
              pathWrite = path + "\\Image_" + reader["ID"].ToString() + "." + reader["FORMAT"]?.ToString();

            if (!File.Exists(path))
              File.WriteAllBytes(pathWrite, (byte[])reader["IMAGE"]);
          }
        }

        cn.Close();

        fcnResult = true;
      }
      catch (Exception exc)
      {
        if (_bigLogger != null)
          _bigLogger.Log((short)99, this.GetType().Name, "WWW_DownloadImageFromDB  exception: ", exc.Message);
        fcnResult = false;
      }
      finally
      {
        // Cleanup in finally covers both the normal path and the exception path; the state checks
        // skip objects that were already closed explicitly.
        if (reader != null)
          if (reader.IsClosed == false)
            reader.Close();
        if (cn != null)
          if (cn.State != ConnectionState.Closed)
            cn.Close();
      }

      return fcnResult;
    }

    /// <summary>
    /// Gets database version
    /// </summary>
    /// <param name="Version">Version database</param>
    /// <returns>If executed returns true, otherwise returns false</returns>
    public bool GetDBVersion(out int Version)
    {
      bool fcnResult = false;
      // Version is set before anything can fail, so the out parameter always has a value. It stays
      // 0 when the table is empty, when the value is NULL, or when an exception is caught.
      Version = 0;
      SqlConnection cn = new SqlConnection();
      SqlDataReader reader = null;

      try
      {
        SqlCommand queryCommand = new SqlCommand();
        cn.ConnectionString = _connectionString;
        queryCommand.Connection = cn;
        queryCommand.CommandType = CommandType.Text;
        cn.Open();

        queryCommand.CommandText = "SELECT Version FROM VERSION;";
        reader = queryCommand.ExecuteReader();
        if (reader.HasRows == true)
        {
          // Only the first row is read. A NULL Version still counts as success, with Version left
          // at 0.
          if (reader.Read())
          {
            if (!DBNull.Value.Equals(reader["Version"]))
              Version = Convert.ToInt32(reader["Version"]);
            fcnResult = true;
          }
        }
        else
        {
          // An empty VERSION table yields false, even though the query itself succeeded.
          fcnResult = false;
        }
        reader.Close();
        cn.Close();
      }
      catch (Exception exc)
      {
        if (_bigLogger != null)
          _bigLogger.Log((short)99, this.GetType().Name, "GetDBVersion, exception: ", exc.Message);
        fcnResult = false;
      }
      finally
      {
        if (reader != null)
          if (reader.IsClosed == false)
            reader.Close();
        if (cn != null)
          if (cn.State != ConnectionState.Closed)
            cn.Close();
      }

      return fcnResult;
    }

    /// <summary>
    /// Restores the application database from a zip produced by Backup and returns 0 on success or
    /// a code for the failing step. The codes are 300 for a missing file, 100 for no connection, 10
    /// for the temp folder, 310 to 360 for unzip and untar problems, 400 or 420 for restore or
    /// bring-online failures, and 410 for the gateway merge; ExceptionMessage carries the text.
    /// When FullRestore is false, licence, MQTT, port and LAN/WAN address settings are read before
    /// the restore and written back afterwards, so they survive the overwrite.
    /// </summary>
    public short Restore(string BackupFile, out string ExceptionMessage, bool FullRestore = true)
    {
      short fnReturn = 0;
      ExceptionMessage = "";
      // Keyed by setting NAME and filled only when FullRestore is false.
      Dictionary<string, string> licenceData = new Dictionary<string, string>();

      if (File.Exists(BackupFile))
      {
        string lastOperationOutput = "";
        if (BIG.Static.ConnectionString.CheckDBConnection(_connectionString, out lastOperationOutput))
        {
          // TEMP FOLDER
          string tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
          try
          {
            Directory.CreateDirectory(tempFolder);
          }
          catch (Exception exc)
          {
            fnReturn = 10;
            ExceptionMessage = exc.Message + " " + exc.StackTrace;
          }

          // Each later stage is gated on fnReturn still being 0, so a failing stage skips
          // everything after it apart from deleting the temp folder.
          if (fnReturn == 0)
          {
            // unzip
            string tarFile = "";
            try
            {
              if (BIG.Static.ZIP.UnZIPFile(BackupFile, tempFolder))
              {
                // The zip is expected to hold a single tar, so the first file in the new,
                // otherwise empty folder is taken as the tar.
                string[] tarFiles = Directory.GetFiles(tempFolder);
                if (tarFiles.Length > 0)
                  tarFile = tarFiles[0];
                else
                {
                  fnReturn = 310;
                  ExceptionMessage = "Unable to find TAR file inside backup file.";
                }
              }
              else
              {
                ExceptionMessage = "Unable to unzip backup file.";
                fnReturn = 320;
              }
            }
            catch (Exception exc)
            {
              fnReturn = 330;
              ExceptionMessage = exc.Message + " " + exc.StackTrace;
            }

            if (fnReturn == 0)
            {
              // BIGWeb DB name
              string applicationDBName = BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", _connectionString);

              // untar
              string backupDBFile = "";
              // Untarring goes into the same folder, so the tar itself and all extracted files are
              // listed together in the search below.
              if (BIG.Static.Tar.UnTarFile(tarFile, tempFolder))
              {
                string[] localFiles = Directory.GetFiles(tempFolder);
                backupDBFile = "";
                foreach (string file in localFiles)
                {
                  // Takes the first .bak whose path does not contain the gateway name. The gateway
                  // .bak, if present, is handled separately after the main restore.
                  if (file.Contains(".bak") && !file.Contains(@"BIGGateways")) // keep the application, avoid gateway
                  {
                    backupDBFile = file;
                    break;
                  }
                }
                if (backupDBFile == "")
                {
                  ExceptionMessage = "Unable to find .bak for application DB.";
                  fnReturn = 340;
                }
              }
              else
              {
                ExceptionMessage = "Unable to untar backup file.";
                fnReturn = 360;
              }

              if (fnReturn == 0)
              {
                // checking if WCSPlants.config exists. In this case will be overwrited
                string configFile = Path.Combine(tempFolder, "WCSPlants.config");
                // A plant config carried in the backup overwrites the client copy only when the
                // registry install directory and its Client subfolder both exist; otherwise it is
                // skipped without error.
                if (File.Exists(configFile))
                {
                  string pathInstallazione = BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "InstallDir", "", false);
                  if (pathInstallazione != "" && Directory.Exists(pathInstallazione))
                  {
                    string pathClient = Path.Combine(pathInstallazione, "Client");
                    if (Directory.Exists(pathClient))
                    {
                      File.Copy(configFile, Path.Combine(pathClient, "WCSPlants.config"), true);
                    }
                  }
                }

                if (!FullRestore)
                {
                  // Save licence data before restore
                  DataTable restDataTable = null;
                  // Each query that returns true adds its NAME/VALUE rows; a query returning false
                  // adds nothing, and that setting is simply not preserved.
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME LIKE 'Licence%'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());
                  // Add MQTT server ports settings
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME LIKE 'MQTT%'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());
                  // Add user interface ports
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME = 'WelbeRia2WebClientPort'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME = 'WelbeRia3WebClientPort'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());
                  // Add LAN/WAN ip
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME = 'WANIP'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());
                  if (GetGenericDataTableFromQuery("SELECT distinct NAME,VALUE FROM SETTINGS WHERE NAME = 'LANIP'", out restDataTable))
                    foreach (DataRow dr in restDataTable.Rows)
                      licenceData.Add(dr["NAME"].ToString(), dr["VALUE"].ToString());

                } // if (!FullRestore)

                // BIGWeb
                SqlConnection cn = new SqlConnection();
                cn.ConnectionString = _connectionString;

                // BIGWeb
                SqlCommand command = new SqlCommand();
                // A timeout of 0 removes the limit, because restoring a large database can run far
                // longer than the default 30 seconds.
                command.CommandTimeout = 0;
                command.Connection = cn;
                command.CommandType = CommandType.Text;

                try
                {
                  cn.Open();

                  // restore BIGWeb

                  command.CommandText = "ALTER DATABASE [" + applicationDBName.Replace("]", "]]") + "] SET OFFLINE WITH ROLLBACK IMMEDIATE";
                  // Taking the database offline with ROLLBACK IMMEDIATE ends other sessions so
                  // RESTORE gets exclusive access. The name is bracketed with ] doubled, and the
                  // path has ' doubled, so both stay literals inside the T-SQL.
                  command.ExecuteNonQuery();

                  // REPLACE lets the restore overwrite the existing database even if the backup
                  // came from a database with another name or file layout.
                  command.CommandText = "RESTORE DATABASE [" + applicationDBName.Replace("]", "]]") + "] FROM DISK = N'" + backupDBFile.Replace("'", "''") + "' WITH FILE=1,  REPLACE";
                  command.CommandTimeout = 0;
                  command.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                  ExceptionMessage = exc.Message + " " + exc.StackTrace;
                  fnReturn = 400;
                }
                finally
                {
                  // Bringing the database back online runs in finally, so it happens even when the
                  // restore failed; if this step fails, 420 replaces any earlier code.
                  try
                  {
                    command.CommandText = "ALTER DATABASE [" + applicationDBName.Replace("]", "]]") + "] SET ONLINE";
                    command.ExecuteNonQuery();
                  }
                  catch (Exception exc1)
                  {
                    ExceptionMessage = exc1.Message + " " + exc1.StackTrace;
                    fnReturn = 420;
                  }
                  finally
                  {
                    if (cn != null)
                      if (cn.State != ConnectionState.Closed)
                        cn.Close();
                  }
                }

                // Runs after the restore so the saved values replace what came from the backup.
                // Existing rows are updated and missing ones are inserted, with quotes doubled in
                // keys and values.
                if (!FullRestore)
                {
                  // Restore licence data after restore
                  foreach (string key in licenceData.Keys)
                  {
                    string safeKey = key.Replace("'", "''");
                    string safeValue = licenceData[key].Replace("'", "''");
                    ExecuteNonQueryRequest(@"IF EXISTS (SELECT * FROM SETTINGS WHERE NAME = '" + safeKey + @"') 
                                                        UPDATE SETTINGS SET VALUE = '" + safeValue + "' WHERE NAME = '" + safeKey + @"'
                                                    ELSE
                                                        INSERT INTO SETTINGS (NAME,VALUE) VALUES ('" + safeKey + @"','" + safeValue + @"')", 30);
                  }
                }

                // check for gateway
                string[] localFiles1 = Directory.GetFiles(tempFolder, "*.bak");
                // Exactly two .bak files mean the backup also carried a gateway database, and it
                // is processed only when the main restore succeeded.
                if (fnReturn == 0 && localFiles1.Length == 2)
                {
                  // The same connection object, already closed by the finally block above, is
                  // reused and reopened for the gateway steps.
                  cn.ConnectionString = _connectionString;

                  // BIGWeb
                  command = new SqlCommand();
                  command.CommandTimeout = 0;
                  command.Connection = cn;

                  try
                  {
                    cn.Open();

                    // Creating the gateway database when it is absent lets the following ALTER
                    // succeed on the first restore into this server.
                    command.CommandText = "IF NOT EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = N'BIGGateways') CREATE DATABASE [BIGGateways];";
                    command.ExecuteNonQuery();

                    command.CommandText = "ALTER DATABASE BIGGateways SET SINGLE_USER WITH ROLLBACK IMMEDIATE USE master";
                    command.ExecuteNonQuery();

                    string gatewayBackupFile = Path.Combine(tempFolder, "BIGGateways.bak");
                    // MOVE places the gateway data and log files in the temp folder, so the
                    // restored copy does not depend on the file paths recorded inside the backup.
                    command.CommandText = "RESTORE DATABASE BIGGateways FROM DISK = N'" + gatewayBackupFile.Replace("'", "''") + "' WITH FILE=1, REPLACE, MOVE 'BigGatewaysDB' TO '" + Path.Combine(tempFolder, "BigGatewaysDB.mdf").Replace("'", "''") + "', MOVE 'BigGatewaysDB_log' TO '" + Path.Combine(tempFolder, "BigGatewaysDB_log.ndf").Replace("'", "''") + "'";
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();

                    // The connection is closed before the pause and schema update, which use their
                    // own connection string pointing at the gateway database.
                    cn.Close();

                    // wait to be resealy restored
                    Thread.Sleep(1500);

                    // Upgrade gateway DB
                    string gatewayDBConnectionString = BIG.Static.ConnectionString.SetConnectionStringParameter("Initial Catalog", "BIGGateways", _connectionString);

                    // The gateway connection string is the application one with Initial Catalog
                    // swapped, and UpdateBIGGatewaysDB receives it before any tables are copied.
                    UpdateBIGGatewaysDB(gatewayDBConnectionString);
                    // Tables are cloned only when UpdateDB_GatewaysTables returns true. The column
                    // list comes from the application database's target table each time, and the
                    // gateway SETTINGS table is copied into GATEWAYS_SETTINGS.
                    if (UpdateDB_GatewaysTables(false))
                    {

                      // Clone TABLE <GATEWAYS>
                      List<string> allColumnsNotKey = BIG.Static.DB.GetTableColumnsList(_connectionString, "GATEWAYS");
                      BIG.Static.DB.CloneTable(gatewayDBConnectionString, "GATEWAYS", _connectionString, "GATEWAYS", "SELECT * FROM GATEWAYS;", allColumnsNotKey, allColumnsNotKey);

                      // Clone TABLE <GATEWAYS_SETTINGS>
                      allColumnsNotKey = BIG.Static.DB.GetTableColumnsList(_connectionString, "GATEWAYS_SETTINGS");
                      BIG.Static.DB.CloneTable(gatewayDBConnectionString, "SETTINGS", _connectionString, "GATEWAYS_SETTINGS", "SELECT * FROM SETTINGS;", allColumnsNotKey, allColumnsNotKey);

                      // Clone TABLE <GATEWAYS_RELATIONS>
                      allColumnsNotKey = BIG.Static.DB.GetTableColumnsList(_connectionString, "GATEWAYS_RELATIONS");
                      BIG.Static.DB.CloneTable(gatewayDBConnectionString, "GATEWAYS_RELATIONS", _connectionString, "GATEWAYS_RELATIONS", "SELECT * FROM GATEWAYS_RELATIONS;", allColumnsNotKey, allColumnsNotKey);
                    }

                    // wait before destroy the db
                    Thread.Sleep(1500);
                    cn.Open();
                    // On the success path the temporary gateway database is forced to single user
                    // and dropped; the catch path leaves it in place and returns 410.
                    command.CommandText = "ALTER DATABASE [BIGGateways] SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE [BIGGateways];";
                    command.ExecuteNonQuery();
                  }
                  catch (Exception exc)
                  {
                    ExceptionMessage = exc.Message + " " + exc.StackTrace;
                    fnReturn = 410;
                  }
                  finally
                  {
                    if (cn != null)
                      if (cn.State != ConnectionState.Closed)
                        cn.Close();
                  }
                } // check for gateway
              }
            }
          }
          // clean
          Directory.Delete(tempFolder, true);
        }
        else
        {
          // Reached when CheckDBConnection fails before any file work, so no temp folder exists at
          // this point.
          ExceptionMessage = "Error during SQL connection to application DB.";
          fnReturn = 100;
        }
      }
      else
      {
        ExceptionMessage = "Unable to find specified backup file.";
        fnReturn = 300;
      }

      return fnReturn;
    }

    /// <summary>
    /// For any tables will remain the same scheme, except for the relationships
    /// </summary>
    /// <param name="BackupFile"></param>
    /// <param name="ExceptionMessage"></param>
    /// <returns></returns>
    public short Backup(string TempFolder, string BackupFile, out string ExceptionMessage)
    {
      short fnReturn = 0;
      ExceptionMessage = "";

      // check BackupFile folder existance
      DirectoryInfo inFolder = new DirectoryInfo(Path.GetDirectoryName(BackupFile));
      if (inFolder.Exists)
      {
          // Test connection
          string lastOperationOutput = "";
          if (BIG.Static.ConnectionString.CheckDBConnection(_connectionString, out lastOperationOutput))
          {
              // temp folder for sql+config bkp files
              string copyBackupFile = Path.Combine(TempFolder, Guid.NewGuid().ToString("D"));
              try
              {
                  Directory.CreateDirectory(copyBackupFile);
              }
              catch (Exception exc)
              {
                  fnReturn = 10;
                  ExceptionMessage = exc.Message;
              }

              // add wcsplants config
              string pathInstallazione = BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "InstallDir", "", false);
              // The plant config is optional: a missing registry value, install folder or file
              // simply leaves it out of the backup.
              if (pathInstallazione != "" && Directory.Exists(pathInstallazione))
              {
                  string pathClient = Path.Combine(pathInstallazione, "Client");
                  if (Directory.Exists(pathClient))
                  {
                      string configFile = Path.Combine(pathClient, "WCSPlants.config");
                      if (File.Exists(configFile))
                      {
                          File.Copy(configFile, Path.Combine(copyBackupFile, "WCSPlants.config"));
                      }
                  }
              }

              if (fnReturn == 0)
              {
                  // we cannot backup the active db file (BIGWebDB, BIGGateways)

                  SqlConnection cn = new SqlConnection();
                  cn.ConnectionString = _connectionString;
                  SqlCommand command = new SqlCommand();
                  command.Connection = cn;
                  command.CommandTimeout = 0;
                  command.CommandType = CommandType.Text;

                  try
                  {
                      cn.Open();
                      string applicationDBName = BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", _connectionString);
                      // SQL Server writes the .bak file itself, so the staging path must be
                      // writable by the database server. INIT overwrites any existing backup sets
                      // in that file, and STATS = 10 reports progress every 10 percent.
                      command.CommandText = @"BACKUP DATABASE [" + applicationDBName.Replace("]", "]]") + "] " +
                                        "TO DISK = N'" + Path.Combine(copyBackupFile, applicationDBName + ".bak").Replace("'", "''") + "' WITH NOFORMAT, INIT, NAME = N'ApplicationDB - Full Database Backup', SKIP, " +
                                        "NOREWIND, NOUNLOAD, STATS = 10";

                      command.ExecuteNonQuery();
                  }
                  catch (Exception exc)
                  {
                      fnReturn = 520;
                      ExceptionMessage = exc.Message;
                  }
                  finally
                  {
                      if (cn != null)
                          if (cn.State != ConnectionState.Closed)
                              cn.Close();
                  }
              }


              if (fnReturn == 0)
              {
                  // new Temp folder for tar/zip files
                  string TarAndZipFolder = TempFolder + Guid.NewGuid().ToString("D");
                  try
                  {
                      Directory.CreateDirectory(TarAndZipFolder);
                  }
                  catch (Exception exc)
                  {
                      fnReturn = 10;
                      ExceptionMessage = exc.Message;
                  }

                  // Tarring goes ahead whenever the folder exists, independent of what the
                  // creation step reported.
                  if (Directory.Exists(TarAndZipFolder))
                  {
                      string tarFilePath = Path.Combine(TarAndZipFolder, "BACKUP.tar");

                      // TarFile and ZIPFile both write ExceptionMessage, so a later call replaces
                      // any earlier message.
                      bool tarOk = BIG.Static.Tar.TarFile(copyBackupFile, tarFilePath, out ExceptionMessage);
                      try
                      {
                          // The staging folder is removed whatever the tar result. A failure here
                          // sets 10, but the tar and zip outcome below then decides the final
                          // code.
                          Directory.Delete(copyBackupFile, true);
                      }
                      catch (Exception exc)
                      {
                          fnReturn = 10;
                          ExceptionMessage = exc.Message;
                      }
                      if (tarOk)
                      {
                          // only *.tar file
                          bool zipOk = BIG.Static.ZIP.ZIPFile(BackupFile, tarFilePath, out ExceptionMessage);

                          try
                          {
                              // delete tar temp folder
                              Directory.Delete(TarAndZipFolder, true);
                          }
                          catch (Exception exc)
                          {
                              fnReturn = 20;
                              ExceptionMessage = exc.Message;
                          }
                          if (zipOk)
                          {
                              // Success is confirmed by the zip file actually existing, which also
                              // resets any earlier cleanup code to 0.
                              if (File.Exists(BackupFile))
                                  fnReturn = 0;
                              else
                                  fnReturn = 550;
                          }
                          else
                          {
                              if (_bigLogger != null) _bigLogger.Log(99, "_______________ zipOk = FALSE");
                              fnReturn = 510;
                          }

                      }
                      else
                      {
                          fnReturn = 500;
                          if (_bigLogger != null) _bigLogger.Log(99, "_______________ tarOk = FALSE");
                      }
                  }

              }
          } // TEST connection
          else
          {
              fnReturn = 100;
          }
      }
      else
      {
          fnReturn = 540;
      }

      return fnReturn;
    }
    /// <summary>
    /// For any tables will remain the same scheme, except for the relationships
    /// </summary>
    /// <param name="BackupFile"></param>
    /// <param name="ExceptionMessage"></param>
    /// <returns></returns>
    public short Backup(string BackupFile, out string ExceptionMessage)
    {
      string tempPath = Path.GetTempPath();
      Directory.CreateDirectory(Path.Combine(tempPath, Guid.NewGuid().ToString("D")));
      return Backup(tempPath, BackupFile, out ExceptionMessage);
    }

    #endregion : Public Database interface

    #region DB Management

    private void CheckBIGServerConfiguration()
    {
      try
      {
        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'LANIP'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '127.0.0.1:8020' WHERE NAME = 'LANIP'");
        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'WANIP'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '127.0.0.1:8020' WHERE NAME = 'WANIP'");
        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'WelbeRia2WebClientPort'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '801' WHERE NAME = 'WelbeRia2WebClientPort'");
        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'WelbeRia3WebClientPort'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '8021' WHERE NAME = 'WelbeRia3WebClientPort'");

        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'MQTTServerPortWS'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '8022' WHERE NAME = 'MQTTServerPortWS'");
        if (((string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'MQTTServerPortWSWAN'")).Trim() == "")
          ExecuteNonQueryRequest("UPDATE SETTINGS SET VALUE = '8022' WHERE NAME = 'MQTTServerPortWSWAN'");
      }
      catch (Exception exc)
      {
        _bigLogger.Log(99, "CheckBIGServerConfiguration " + exc.Message);
      }
    }

    /// <summary>
    /// Brings IIS bindings and the MQTT settings file into line with SETTINGS and returns false if
    /// any step failed. The order matters: defaults are filled first so the port lookups find
    /// values, IIS restarts once and only if a binding changed, pm2 restarts only if the MQTT port
    /// in the file differed, and finally the credentials of the user named in the MQTT file are
    /// copied into both settings files.
    /// </summary>
    public bool ResetBIGServerConfiguration()
    {
      bool Ok = true;
      try
      {
        CheckBIGServerConfiguration();
        bool Changed=false;
        bool Changed1 = false;

        // API
        string APIPort = (string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'LANIP'");
        _bigLogger.Log(1,"ResetBIGServerConfiguration LAN IP "+APIPort);
        string Port = APIPort.Split(':')[1];
        string Protocol = "http";
        bool APIHttps = BIG.Static.Conversion.GetBoolFromObjectValue(ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'LANHTTPS'").ToString());
        // The HTTPS flag sets the protocol for the API binding and the second web client binding;
        // the first web client always uses http.
        if (APIHttps) Protocol = "https";
        Ok = EditBinding("WelbeRia3API", Protocol, Port, out Changed1);
        Changed |= Changed1;

        // Web
        string ClientWebPort = (string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'WelbeRia2WebClientPort'");
        _bigLogger.Log(1, "ResetBIGServerConfiguration WelbeRia2 web " + ClientWebPort);
        // Once Ok is false, the && skips the remaining binding edits and restarts.
        Ok = Ok && EditBinding("WelbeRia2WebClient", "http", ClientWebPort, out Changed1);
        Changed |= Changed1;

        string ClientWebPort1 = (string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'WelbeRia3WebClientPort'");
        _bigLogger.Log(1, "ResetBIGServerConfiguration WelbeRia3 web " + ClientWebPort1);
        Ok = Ok && EditBinding("WelbeRia3Web", Protocol, ClientWebPort1, out Changed1);
        Changed |= Changed1;

        // Restart IIS
        if (Changed) Ok = Ok && RestartIIS();

        // Modifico il settingsMQTT.json
        string settingsMqttPath = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "BIGWebSocketPath", "", true);
        // The registry value is the MQTT service's folder, and the file name is appended to it.
        settingsMqttPath += "\\settingsMQTT.json";

        // Read settings.json
        var currentMQTTContent = JObject.Parse(File.ReadAllText(settingsMqttPath));
        string ServerPortWS = (string)ExecuteQueryRequest("SELECT VALUE FROM SETTINGS WHERE NAME = 'MQTTServerPortWS'");
        string JsonSearchKeyMqtt = "Release.Ports.MQTTServerWs";
        // SelectToken with a dotted path walks nested objects. The file is rewritten and pm2
        // restarted only when the stored port differs from SETTINGS.
        if (currentMQTTContent.SelectToken(JsonSearchKeyMqtt).ToString() != ServerPortWS)
        {
          currentMQTTContent.SelectToken(JsonSearchKeyMqtt).Replace(ServerPortWS);
          File.WriteAllText(settingsMqttPath, currentMQTTContent.ToString());
          Ok = Ok && RestartPM2();
        }

        // Modifico settingsAPI.json
        JsonSearchKeyMqtt = "Username";
        // The Username in the MQTT file decides which USERS row supplies the password passed on to
        // ChangeAdministratorPasswordForWSandIIS.
        string Username = currentMQTTContent.SelectToken(JsonSearchKeyMqtt).ToString();
        string Password = (string)ExecuteQueryRequest("SELECT PASSWORD FROM USERS WHERE USERNAME = '" + Username.Replace("'", "''") + "'");
        ChangeAdministratorPasswordForWSandIIS(Username, Password);
      }
      catch (Exception exc)
      {
        _bigLogger.Log(99, "ResetBIGServerConfiguration " + exc.Message);
        Ok = false;
      }

      return Ok;
    }

    /// <summary>
    /// Stops and starts the W3SVC service, waiting for each state without a time limit. The call
    /// blocks until IIS is running again and returns false if either step throws.
    /// </summary>
    public bool RestartIIS()
    {
      bool Ok = true;
      try
      {
        _bigLogger.Log(1, "RestartIIS ");

        ServiceController sc = new ServiceController("W3SVC");
        sc.Stop();
        sc.WaitForStatus(ServiceControllerStatus.Stopped);
        sc.Start();
        sc.WaitForStatus(ServiceControllerStatus.Running);
      }
      catch (Exception exc)
      {
        _bigLogger.Log(99, "RestartIIS " + exc.Message);
        Ok = false;
      }

      return Ok;
    }

    /// <summary>
    /// Runs pm2 stop all and then pm2 start all, waiting for each to exit. A nonzero exit code is
    /// only logged and the method still returns true; false means a process could not be launched
    /// or another exception occurred.
    /// </summary>
    public bool RestartPM2()
    {
      bool Ok = true;
      try
      {
        int Result;
        using (Process process = new Process())
        {
          var processInfo = process.StartInfo;
          processInfo.FileName = "pm2";
          processInfo.WindowStyle = ProcessWindowStyle.Hidden;
          processInfo.Arguments = "stop all";
          process.Start();
          process.WaitForExit();
          Result = process.ExitCode;
        }
        if (Result != 0)
        {
          _bigLogger.Log(10, "RestartPM2 error stopping all with exit code " + Result.ToString());
        }

        using (Process process = new Process())
        {
          var processInfo = process.StartInfo;
          processInfo.FileName = "pm2";
          processInfo.WindowStyle = ProcessWindowStyle.Hidden;
          processInfo.Arguments = "start all";
          process.Start();
          process.WaitForExit();
          Result = process.ExitCode;
        }
        if (Result != 0)
        {
          _bigLogger.Log(10, "RestartPM2 error starting all with exit code " + Result.ToString());
        }
      }
      catch (Exception exc)
      {
        _bigLogger.Log(99, "RestartPM2 " + exc.Message);
        Ok = false;
      }
      return Ok;
    }

    /// <summary>
    /// Finds the IIS site by exact name, takes its first binding with the given protocol and
    /// rebinds it to all addresses on Port with no host name, committing only when the port
    /// differs. Changed reports whether a commit happened. A missing site or protocol leaves
    /// Changed false and still returns true; false is returned when Sites is null or an exception
    /// occurs, for example a non-numeric Port.
    /// </summary>
    public bool EditBinding(string SiteName, string Protocol, string Port, out bool Changed)
    {
      bool Ok = true;
      Changed = false;
      try
      {
        using (ServerManager serverManager = new ServerManager())
        {
          if (serverManager.Sites == null) return false;
          for (int i = 0; i < serverManager.Sites.Count; i++)
          {
            if (serverManager.Sites[i].Name == SiteName)
            {
              var bindingCollection = serverManager.Sites[i].Bindings;
              _bigLogger.Log(99, "bindingCollection is null "+(bindingCollection==null).ToString());
              _bigLogger.Log(99, "bindingCollection.count "+bindingCollection.Count.ToString());
              Binding bindingTmp = null;
              for (int j = 0; j < bindingCollection.Count; j++)
              {
                if (bindingCollection[j].Protocol == Protocol)
                {
                  bindingTmp = bindingCollection[j];
                  break;
                }
              }
              _bigLogger.Log(99, "bindingTmp is null "+(bindingTmp==null).ToString());
              // This break leaves the site loop too, since only one site is meant to match the
              // name.
              if (bindingTmp == null) break;
              _bigLogger.Log(99, "bindingTmp.EndPoint is null "+(bindingTmp.EndPoint==null).ToString());
              if (bindingTmp.EndPoint.Port == Convert.ToInt32(Port)) break;
              Changed = true;
              // Binding information has the form address:port:host; for example, Port 8021 gives
              // *:8021: which listens on every address with no host header.
              bindingTmp.BindingInformation = String.Format("{0}:{1}:{2}", "*", Port, "");
              serverManager.CommitChanges();
              break;
            }
          }
        }
      }
      catch (Exception exc)
      {
        _bigLogger.Log(99, "EditBinding " + exc.Message);
        Ok = false;
      }
      return Ok;
    }

    /// <summary>
    /// True when the Administrator row still stores the MD5 hash of the text Administrator, meaning
    /// its password equals its username.
    /// </summary>
    public bool IsAdministratorPasswordDefault()
    {
      return ExecuteScalarRequest("SELECT COUNT(*) FROM USERS WHERE USERNAME='Administrator' AND PASSWORD='" + BIG.Static.BIG.GetMd5Hash("Administrator") + "'") > 0;
    }

    /// <summary>
    /// Writes NewUsername and NewPassword into the top-level Username and Password of the MQTT
    /// settings file and into webSocket.Username and webSocket.Password of the API settings file.
    /// It restarts pm2 or IIS only for the file that actually changed. Unlike the other methods,
    /// exceptions such as a missing file or key reach the caller, while restart failures are not
    /// reported.
    /// </summary>
    public void ChangeAdministratorPasswordForWSandIIS(string NewUsername, string NewPassword)
    {
      try
      {
        // Change MQTT
        string settingsMqttPath = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "BIGWebSocketPath", "", true);
        settingsMqttPath += "\\settingsMQTT.json";

        // Read settings.json
        var currentMQTTContent = JObject.Parse(File.ReadAllText(settingsMqttPath));
        string JsonSearchKeyMqtt = "Password";
        string JsonSearchKeyMqtt2 = "Username";
        if (currentMQTTContent.SelectToken(JsonSearchKeyMqtt).ToString() != NewPassword ||
          currentMQTTContent.SelectToken(JsonSearchKeyMqtt2).ToString() != NewUsername)
        {
          currentMQTTContent.SelectToken(JsonSearchKeyMqtt).Replace(NewPassword);
          currentMQTTContent.SelectToken(JsonSearchKeyMqtt2).Replace(NewUsername);
          File.WriteAllText(settingsMqttPath, currentMQTTContent.ToString());
          RestartPM2();
        }

        // Change API
        string settingsApiPath = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "BIGAPIPath", "", true);
        settingsApiPath += "\\settingsAPI.json";

        // Read settings.json
        var currentAPIContent = JObject.Parse(File.ReadAllText(settingsApiPath));
        JsonSearchKeyMqtt = "webSocket.Password";
        JsonSearchKeyMqtt2 = "webSocket.Username";
        if (currentAPIContent.SelectToken(JsonSearchKeyMqtt).ToString() != NewPassword ||
          currentAPIContent.SelectToken(JsonSearchKeyMqtt2).ToString() != NewUsername)
        {
          currentAPIContent.SelectToken(JsonSearchKeyMqtt).Replace(NewPassword);
          currentAPIContent.SelectToken(JsonSearchKeyMqtt2).Replace(NewUsername);
          File.WriteAllText(settingsApiPath, currentAPIContent.ToString());
          RestartIIS();
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Appends this notification's media values to PreviousMediaValues and returns them as a
    /// semicolon-separated list with no duplicates or blank entries. The notification kind selects
    /// the media kind, and any kind not listed falls back to Smart_EncryptPusher.
    /// </summary>
    private string GetUsersMediaFromUsersUsersgroupForNotifications(int NotificationID, string PreviousMediaValues, NotificationKind NotificationKind)
    {
      string fnReturn = "";
      try
      {
        MediaKind mediaKind = MediaKind.Smart_EncryptPusher;
        switch (NotificationKind)
        {
          case NotificationKind.Mail: mediaKind = MediaKind.Regular_Mail; break;
          case NotificationKind.SocialTelegram: mediaKind = MediaKind.Smart_Telegram; break;
          case NotificationKind.SMS: mediaKind = MediaKind.Regular_SMS; break;
          case NotificationKind.SocialTextToSpeech: mediaKind = MediaKind.Smart_TextToSpeech; break;
        }
        // The two strings are joined without a separator. For example, "a;" followed by "b;a"
        // splits into a, b, a and comes out as a;b.
        fnReturn = PreviousMediaValues + GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, mediaKind);

        // remove duplicated and empty media values
        string[] strSplit = fnReturn.Split(';');
        // Distinct keeps first occurrences in their original order. Entries are compared
        // untrimmed, so " a" and "a" both survive.
        string[] outputStrSplit = strSplit.Distinct().ToArray();
        fnReturn = "";
        for (int i = 0; i < outputStrSplit.Length; i++)
        {
          if (outputStrSplit[i].Trim().Length > 0)
          {
            if (fnReturn.Length > 0)
              fnReturn += ";";
            fnReturn += outputStrSplit[i];
          }
        }
      }
      catch (Exception exc)
      {
        // On an exception the value built so far is returned, which may be empty.
        _bigLogger.Log((short)99, this.GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", exc.Message);
      }

      return fnReturn;
    }
    #endregion DB Management
  }
}

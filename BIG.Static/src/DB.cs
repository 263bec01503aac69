using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BIG.Static
{
    /// <summary>
    /// Database helpers: parameters kept as name/value rows (SETTINGS: NAME, VALUE;
    /// GATEWAYS_SETTINGS: ID_GATEWAY, NAME, VALUE; or any table with the columns given), table
    /// copies, and the backup file (ZIP of a TAR of the SQL Server .bak files).
    /// Connection strings are the SqlClient form. Table and column names are the callers' own;
    /// every value travels as a parameter.
    /// </summary>
    public static partial class DB
    {
        private const string SETTINGS_TABLE = "SETTINGS";
        private const string GATEWAYS_SETTINGS_TABLE = "GATEWAYS_SETTINGS";
        private const string NAME_FIELD = "NAME";
        private const string VALUE_FIELD = "VALUE";
        private const string ID_GATEWAY_FIELD = "ID_GATEWAY";
        private const string GATEWAYS_DB_NAME = "BIGGateways";

        #region Parameters

        /// <summary>
        /// Value of the row of SettingsTable where ParameterFieldName = ParameterName and each
        /// FilterFields[i] = FilterValues[i]. A missing row or a NULL value gives Default; with
        /// CreateNotFound a missing row is written with Default. Any database error gives Default.
        /// </summary>
        public static string GetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, string Default = "", bool CreateNotFound = false)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                {
                    connection.Open();
                    return ReadParameter(connection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default, CreateNotFound);
                }
            }
            catch (Exception)
            {
                return Default;
            }
        }

        /// <summary>
        /// GetDatabaseParameter on a connection the caller holds: used as it is when open (and
        /// left open), opened and closed again when closed.
        /// </summary>
        public static string GetDatabaseParameter(ref SqlConnection Connection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, string Default = "", bool CreateNotFound = false)
        {
            bool opened = false;
            try
            {
                if (Connection.State != ConnectionState.Open)
                {
                    Connection.Open();
                    opened = true;
                }
                return ReadParameter(Connection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default, CreateNotFound);
            }
            catch (Exception)
            {
                return Default;
            }
            finally
            {
                if (opened && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
        }

        private static string ReadParameter(SqlConnection Connection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, string Default, bool CreateNotFound)
        {
            string result = Default;
            using (SqlCommand command = Connection.CreateCommand())
            {
                command.CommandText = "SELECT " + Name(ValueFieldName) + " FROM " + Name(SettingsTable) +
                                      " WHERE " + WhereClause(command, FilterFields, FilterValues, ParameterFieldName, ParameterName);
                bool found = false;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        found = true;
                        if (!reader.IsDBNull(0))
                            result = Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture);
                    }
                }
                if (!found && CreateNotFound)
                    Insert(Connection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default);
            }
            return result;
        }

        /// <summary>
        /// GetDatabaseParameter read as an integer; a value that is not an integer gives Default.
        /// </summary>
        public static int GetDatabaseParameterAsInt(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, int Default = 0, bool CreateNotFound = false)
        {
            int result;
            string value = GetDatabaseParameter(SQLDBConnection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default.ToString(CultureInfo.InvariantCulture), CreateNotFound);
            if (int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return Default;
        }

        /// <summary>
        /// GetDatabaseParameter read as a bool ("True"/"False", or a number: not 0 is true); other
        /// text gives Default. A created row holds "True" or "False".
        /// </summary>
        public static bool GetDatabaseParameterAsBool(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, bool Default = false, bool CreateNotFound = false)
        {
            return ToBool(GetDatabaseParameter(SQLDBConnection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default.ToString(), CreateNotFound), Default);
        }

        /// <summary>
        /// GetDatabaseParameterAsBool on a connection the caller holds (see GetDatabaseParameter).
        /// </summary>
        public static bool GetDatabaseParameterAsBool(ref SqlConnection Connection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, bool Default = false, bool CreateNotFound = false)
        {
            return ToBool(GetDatabaseParameter(ref Connection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, ValueFieldName, Default.ToString(), CreateNotFound), Default);
        }

        /// <summary>
        /// Writes the value in the row of the parameter, adding the row when missing. False on a
        /// database error.
        /// </summary>
        public static bool SetDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string FieldNameValue, string ValueToSet)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "UPDATE " + Name(SettingsTable) + " SET " + Name(FieldNameValue) + " = @value" +
                                          " WHERE " + WhereClause(command, FilterFields, FilterValues, ParameterFieldName, ParameterName);
                    command.Parameters.AddWithValue("@value", (object)ValueToSet ?? DBNull.Value);
                    if (command.ExecuteNonQuery() == 0)
                        Insert(connection, SettingsTable, FilterFields, FilterValues, ParameterFieldName, ParameterName, FieldNameValue, ValueToSet);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the row of the parameter. True also when there was no row; false on a database
        /// error.
        /// </summary>
        public static bool DeleteDatabaseParameter(string SQLDBConnection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "DELETE FROM " + Name(SettingsTable) +
                                          " WHERE " + WhereClause(command, FilterFields, FilterValues, ParameterFieldName, ParameterName);
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// All name/value rows of SettingsTable (NAME, VALUE), optionally limited by a WHERE
        /// clause.
        /// </summary>
        public static DatabaseParameters GetDatabaseParameters(string SQLDBConnection, string SettingsTable, string Where)
        {
            DatabaseParameters result = new DatabaseParameters();
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "SELECT " + Name(NAME_FIELD) + ", " + Name(VALUE_FIELD) + " FROM " + Name(SettingsTable) +
                                          (string.IsNullOrWhiteSpace(Where) ? "" : " WHERE " + Where);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!reader.IsDBNull(0))
                                result.Values[Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture)] = reader.IsDBNull(1) ? null : Convert.ToString(reader.GetValue(1), CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Name/value rows read once by GetDatabaseParameters. Names compare ignoring case; a
        /// missing name or a NULL value gives the default.
        /// </summary>
        public class DatabaseParameters
        {
            internal readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public string GetParameterValue(string Name, string Default = "")
            {
                string value;
                if (Values.TryGetValue(Name, out value) && value != null)
                    return value;
                return Default;
            }

            public int GetParameterValueAsInt(string Name, int Default = 0)
            {
                int result;
                if (int.TryParse(GetParameterValue(Name, "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    return result;
                return Default;
            }

            public bool GetParameterValueAsBool(string Name, bool Default = false)
            {
                string value = GetParameterValue(Name, "").Trim();
                bool result;
                if (Conversion.GetBoolFromObjectValue(value, out result))
                    return result;
                double number;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return Default;
            }
        }

        #endregion

        #region SETTINGS and GATEWAYS_SETTINGS

        public static string GetSetting(string SQLDBConnection, string Name, string Default = "", bool CreateNotFound = false)
        {
            return GetDatabaseParameter(SQLDBConnection, SETTINGS_TABLE, new string[0], new string[0], NAME_FIELD, Name, VALUE_FIELD, Default, CreateNotFound);
        }

        public static int GetSettingAsInt(string SQLDBConnection, string Name, int Default = 0, bool CreateNotFound = false)
        {
            return GetDatabaseParameterAsInt(SQLDBConnection, SETTINGS_TABLE, new string[0], new string[0], NAME_FIELD, Name, VALUE_FIELD, Default, CreateNotFound);
        }

        public static bool GetSettingAsBool(string SQLDBConnection, string Name, bool Default = false, bool CreateNotFound = false)
        {
            return GetDatabaseParameterAsBool(SQLDBConnection, SETTINGS_TABLE, new string[0], new string[0], NAME_FIELD, Name, VALUE_FIELD, Default, CreateNotFound);
        }

        public static bool SetSetting(string SQLDBConnection, string Name, string Value)
        {
            return SetDatabaseParameter(SQLDBConnection, SETTINGS_TABLE, new string[0], new string[0], NAME_FIELD, Name, VALUE_FIELD, Value);
        }

        public static bool GetGatewaySettingAsBool(string SQLDBConnection, int IDGateway, string Name, bool Default = false, bool CreateNotFound = false)
        {
            return GetDatabaseParameterAsBool(SQLDBConnection, GATEWAYS_SETTINGS_TABLE, new string[] { ID_GATEWAY_FIELD }, new string[] { IDGateway.ToString(CultureInfo.InvariantCulture) }, NAME_FIELD, Name, VALUE_FIELD, Default, CreateNotFound);
        }

        public static bool SetGatewaySetting(string SQLDBConnection, int IDGateway, string Name, string Value)
        {
            return SetDatabaseParameter(SQLDBConnection, GATEWAYS_SETTINGS_TABLE, new string[] { ID_GATEWAY_FIELD }, new string[] { IDGateway.ToString(CultureInfo.InvariantCulture) }, NAME_FIELD, Name, VALUE_FIELD, Value);
        }

        #endregion

        #region Tables

        /// <summary>
        /// Names of all the columns of the table, in table order. Empty on a database error.
        /// </summary>
        public static List<string> GetTableColumnsList(string SQLDBConnection, string TableName)
        {
            List<string> result = new List<string>();
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "SELECT TOP 0 * FROM " + Name(TableName);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            result.Add(reader.GetName(i));
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Makes DestinationTable a copy of the rows SelectQuery reads from the source database:
        /// the destination rows are deleted, then each source row is inserted, SourceColumns[i]
        /// going into DestinationColumns[i]. Identity values are kept (IDENTITY_INSERT), so rows
        /// referring to them stay valid. Runs in one transaction; false (nothing changed) on error.
        /// </summary>
        public static bool CloneTable(string SourceConnectionString, string SourceTable, string DestinationConnectionString, string DestinationTable, string SelectQuery, List<string> SourceColumns, List<string> DestinationColumns)
        {
            if (SourceColumns == null || DestinationColumns == null || SourceColumns.Count == 0 || SourceColumns.Count != DestinationColumns.Count)
                return false;
            DataTable rows = new DataTable();
            try
            {
                using (SqlConnection source = new SqlConnection(SourceConnectionString))
                using (SqlCommand command = source.CreateCommand())
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    command.CommandText = string.IsNullOrWhiteSpace(SelectQuery) ? "SELECT * FROM " + Name(SourceTable) : SelectQuery;
                    adapter.Fill(rows);
                }

                using (SqlConnection destination = new SqlConnection(DestinationConnectionString))
                {
                    destination.Open();
                    bool identityInsert = HasIdentityColumn(destination, DestinationTable, DestinationColumns);
                    using (SqlTransaction transaction = destination.BeginTransaction())
                    using (SqlCommand command = destination.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = "DELETE FROM " + Name(DestinationTable);
                        command.ExecuteNonQuery();
                        if (identityInsert)
                        {
                            command.CommandText = "SET IDENTITY_INSERT " + Name(DestinationTable) + " ON";
                            command.ExecuteNonQuery();
                        }

                        command.CommandText = "INSERT INTO " + Name(DestinationTable) + " (" + string.Join(", ", DestinationColumns.Select(Name).ToArray()) + ") VALUES (" +
                                              string.Join(", ", DestinationColumns.Select((c, i) => "@p" + i.ToString(CultureInfo.InvariantCulture)).ToArray()) + ")";
                        foreach (DataRow row in rows.Rows)
                        {
                            command.Parameters.Clear();
                            for (int i = 0; i < SourceColumns.Count; i++)
                            {
                                object value = rows.Columns.Contains(SourceColumns[i]) ? row[SourceColumns[i]] : DBNull.Value;
                                command.Parameters.AddWithValue("@p" + i.ToString(CultureInfo.InvariantCulture), value ?? DBNull.Value);
                            }
                            command.ExecuteNonQuery();
                        }
                        command.Parameters.Clear();

                        if (identityInsert)
                        {
                            command.CommandText = "SET IDENTITY_INSERT " + Name(DestinationTable) + " OFF";
                            command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the LOG_ALL_TELEGRAMS table (every telegram seen on the buses) when missing.
        /// </summary>
        public static bool CreateTable_LogAllTelegrams(string SQLDBConnection)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(SQLDBConnection))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText =
                        "IF OBJECT_ID(N'LOG_ALL_TELEGRAMS', N'U') IS NULL " +
                        "CREATE TABLE [LOG_ALL_TELEGRAMS] (" +
                        "[ID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                        "[SOURCE_ADDRESS] NVARCHAR(255) NULL, " +
                        "[DESCRIPTION_SOURCE_ADDRESS] NVARCHAR(255) NULL, " +
                        "[ADDRESS] NVARCHAR(255) NULL, " +
                        "[DESCRIPTION_ADDRESS] NVARCHAR(255) NULL, " +
                        "[DESCRIPTION_ADDRESS_FULL] NVARCHAR(1000) NULL, " +
                        "[INSTANCEGUID] NVARCHAR(50) NULL, " +
                        "[DESCRIPTION_GATEWAY] NVARCHAR(255) NULL, " +
                        "[STATE] NVARCHAR(MAX) NULL, " +
                        "[PRIORITY] INT NULL, " +
                        "[LOG_DATETIME] DATETIME NULL, " +
                        "[UPDATECASE] INT NULL, " +
                        "[ID_DEVICE_KIND] INT NULL)";
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Backup and restore

        /// <summary>
        /// Backup file of the application database and, when its connection string is given, the
        /// gateways database: SQL Server backups (.bak) put in a TAR, the TAR zipped into
        /// BackupFile. The .bak files are written by the server, so the server must reach the temp
        /// folder. Returns 0 when done, otherwise the step that failed: 10 temp folder, 100 no
        /// connection, 200 application backup, 210 gateways backup, 500 TAR, 510 ZIP, 550 no file.
        /// </summary>
        public static short Backup(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            if (!ConnectionString.CheckDBConnection(DBAppConnectionString, out ExceptionMessage))
                return 100;

            string workFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
            string bakFolder = Path.Combine(workFolder, "BACKUP");
            try
            {
                Directory.CreateDirectory(bakFolder);
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return 10;
            }

            try
            {
                if (!BackupDatabase(DBAppConnectionString, bakFolder, out ExceptionMessage))
                    return 200;
                if (!string.IsNullOrWhiteSpace(DBGatewaysConnectionString) && !BackupDatabase(DBGatewaysConnectionString, bakFolder, out ExceptionMessage))
                    return 210;

                string tarFile = Path.Combine(workFolder, "BACKUP.tar");
                if (!Tar.TarFile(bakFolder, tarFile, out ExceptionMessage))
                    return 500;
                if (!ZIP.ZIPFile(BackupFile, tarFile, out ExceptionMessage))
                    return 510;
                return File.Exists(BackupFile) ? (short)0 : (short)550;
            }
            finally
            {
                DeleteFolder(workFolder);
            }
        }

        /// <summary>
        /// Restores a backup file made by Backup: the application database from its .bak, and the
        /// gateways database from BIGGateways.bak when that is in the file and its connection
        /// string is given. Existing databases are replaced. Returns 0 when done, otherwise the
        /// step that failed: 10 temp folder, 100 no connection, 300 no file, 320 ZIP, 340 no
        /// application .bak, 360 TAR, 400 application restore, 410 gateways restore.
        /// </summary>
        public static short Restore(string BackupFile, string DBAppConnectionString, string DBGatewaysConnectionString, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            if (!File.Exists(BackupFile))
            {
                ExceptionMessage = "Unable to find specified backup file.";
                return 300;
            }
            if (!ConnectionString.CheckDBConnection(DBAppConnectionString, out ExceptionMessage))
                return 100;

            string workFolder;
            short result = ExtractBackupFile(BackupFile, out workFolder, out ExceptionMessage);
            try
            {
                if (result != 0)
                    return result;
                string appBak = FindBakFile(workFolder, DBAppConnectionString, false);
                if (appBak == "")
                {
                    ExceptionMessage = "Unable to find .bak for application DB.";
                    return 340;
                }
                if (!RestoreDatabase(DBAppConnectionString, appBak, out ExceptionMessage))
                    return 400;

                if (!string.IsNullOrWhiteSpace(DBGatewaysConnectionString))
                {
                    string gatewaysBak = FindBakFile(workFolder, DBGatewaysConnectionString, true);
                    if (gatewaysBak != "" && !RestoreDatabase(DBGatewaysConnectionString, gatewaysBak, out ExceptionMessage))
                        return 410;
                }
                return 0;
            }
            finally
            {
                DeleteFolder(workFolder);
            }
        }

        /// <summary>
        /// Version (major, minor) of the SQL Server that wrote the application backup in the
        /// backup file, read with RESTORE HEADERONLY on the given server.
        /// </summary>
        public static bool GetBackupFileVersion(string BackupFile, string DBConnectionString, out int MajorVersion, out int MinorVersion, out string ExceptionMessage)
        {
            MajorVersion = 0;
            MinorVersion = 0;
            DataRow header;
            if (!ReadBackupHeader(BackupFile, DBConnectionString, out header, out ExceptionMessage))
                return false;
            MajorVersion = Convert.ToInt32(header["SoftwareVersionMajor"], CultureInfo.InvariantCulture);
            MinorVersion = Convert.ToInt32(header["SoftwareVersionMinor"], CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Compatibility level of the application database in the backup file (RESTORE
        /// HEADERONLY), or -1 when it cannot be read.
        /// </summary>
        public static int GetBackupFileCompatibilityVersion(string BackupFile, string DBConnectionString)
        {
            DataRow header;
            string exceptionMessage;
            if (!ReadBackupHeader(BackupFile, DBConnectionString, out header, out exceptionMessage))
                return -1;
            return Convert.ToInt32(header["CompatibilityLevel"], CultureInfo.InvariantCulture);
        }

        #endregion

        #region Internals

        /// <summary>
        /// A table or column name as a T-SQL identifier: [name], ] doubled.
        /// </summary>
        private static string Name(string Identifier)
        {
            return "[" + (Identifier ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// "True"/"False" (any case) or a number (not 0 is true); other text gives Default.
        /// </summary>
        private static bool ToBool(string Value, bool Default)
        {
            string value = (Value ?? "").Trim();
            bool result;
            if (Conversion.GetBoolFromObjectValue(value, out result))
                return result;
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number != 0;
            return Default;
        }

        private static string WhereClause(SqlCommand Command, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName)
        {
            List<string> conditions = new List<string>();
            if (FilterFields != null && FilterValues != null)
            {
                for (int i = 0; i < FilterFields.Length && i < FilterValues.Length; i++)
                {
                    string parameter = "@f" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add(Name(FilterFields[i]) + " = " + parameter);
                    Command.Parameters.AddWithValue(parameter, (object)FilterValues[i] ?? DBNull.Value);
                }
            }
            conditions.Add(Name(ParameterFieldName) + " = @name");
            Command.Parameters.AddWithValue("@name", (object)ParameterName ?? DBNull.Value);
            return string.Join(" AND ", conditions.ToArray());
        }

        private static void Insert(SqlConnection Connection, string SettingsTable, string[] FilterFields, string[] FilterValues, string ParameterFieldName, string ParameterName, string ValueFieldName, string Value)
        {
            using (SqlCommand command = Connection.CreateCommand())
            {
                List<string> fields = new List<string>();
                List<string> values = new List<string>();
                if (FilterFields != null && FilterValues != null)
                {
                    for (int i = 0; i < FilterFields.Length && i < FilterValues.Length; i++)
                    {
                        string parameter = "@f" + i.ToString(CultureInfo.InvariantCulture);
                        fields.Add(Name(FilterFields[i]));
                        values.Add(parameter);
                        command.Parameters.AddWithValue(parameter, (object)FilterValues[i] ?? DBNull.Value);
                    }
                }
                fields.Add(Name(ParameterFieldName));
                values.Add("@name");
                command.Parameters.AddWithValue("@name", (object)ParameterName ?? DBNull.Value);
                fields.Add(Name(ValueFieldName));
                values.Add("@value");
                command.Parameters.AddWithValue("@value", (object)Value ?? DBNull.Value);
                command.CommandText = "INSERT INTO " + Name(SettingsTable) + " (" + string.Join(", ", fields.ToArray()) + ") VALUES (" + string.Join(", ", values.ToArray()) + ")";
                command.ExecuteNonQuery();
            }
        }

        private static bool HasIdentityColumn(SqlConnection Connection, string TableName, List<string> Columns)
        {
            using (SqlCommand command = Connection.CreateCommand())
            {
                command.CommandText = "SELECT TOP 0 * FROM " + Name(TableName);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    DataTable schema = reader.GetSchemaTable();
                    if (schema == null || !schema.Columns.Contains("IsAutoIncrement"))
                        return false;
                    foreach (DataRow column in schema.Rows)
                    {
                        if (column["IsAutoIncrement"] is bool && (bool)column["IsAutoIncrement"] &&
                            Columns.Any(c => string.Equals(c, Convert.ToString(column["ColumnName"]), StringComparison.OrdinalIgnoreCase)))
                            return true;
                    }
                }
            }
            return false;
        }

        private static bool BackupDatabase(string DBConnectionString, string Folder, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            try
            {
                string databaseName = ConnectionString.GetConnectionStringParameter("Initial Catalog", DBConnectionString);
                using (SqlConnection connection = new SqlConnection(DBConnectionString))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandTimeout = 0;
                    command.CommandText = "BACKUP DATABASE " + Name(databaseName) + " TO DISK = @file WITH NOFORMAT, INIT, SKIP, NOREWIND, NOUNLOAD";
                    command.Parameters.AddWithValue("@file", Path.Combine(Folder, databaseName + ".bak"));
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return false;
            }
        }

        private static bool RestoreDatabase(string DBConnectionString, string BakFile, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            try
            {
                string databaseName = ConnectionString.GetConnectionStringParameter("Initial Catalog", DBConnectionString);
                using (SqlConnection connection = new SqlConnection(ConnectionString.GetConnectionStringMasterWithOriginalSecurity(DBConnectionString)))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandTimeout = 0;
                    command.CommandText = "IF DB_ID(@name) IS NOT NULL ALTER DATABASE " + Name(databaseName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
                    command.Parameters.AddWithValue("@name", databaseName);
                    command.ExecuteNonQuery();
                    command.Parameters.Clear();
                    command.CommandText = "RESTORE DATABASE " + Name(databaseName) + " FROM DISK = @file WITH REPLACE";
                    command.Parameters.AddWithValue("@file", BakFile);
                    command.ExecuteNonQuery();
                    command.Parameters.Clear();
                    command.CommandText = "ALTER DATABASE " + Name(databaseName) + " SET MULTI_USER";
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return false;
            }
        }

        private static bool ReadBackupHeader(string BackupFile, string DBConnectionString, out DataRow Header, out string ExceptionMessage)
        {
            Header = null;
            string workFolder;
            if (ExtractBackupFile(BackupFile, out workFolder, out ExceptionMessage) != 0)
            {
                DeleteFolder(workFolder);
                return false;
            }
            try
            {
                string appBak = FindBakFile(workFolder, DBConnectionString, false);
                if (appBak == "")
                {
                    ExceptionMessage = "Unable to find .bak for application DB.";
                    return false;
                }
                DataTable headers = new DataTable();
                using (SqlConnection connection = new SqlConnection(DBConnectionString))
                using (SqlCommand command = connection.CreateCommand())
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    command.CommandTimeout = 0;
                    command.CommandText = "RESTORE HEADERONLY FROM DISK = @file";
                    command.Parameters.AddWithValue("@file", appBak);
                    adapter.Fill(headers);
                }
                if (headers.Rows.Count == 0)
                {
                    ExceptionMessage = "Empty backup header.";
                    return false;
                }
                Header = headers.Rows[0];
                return true;
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                DeleteFolder(workFolder);
            }
        }

        /// <summary>
        /// Unzips the backup file and untars its TAR into a new temp folder.
        /// </summary>
        private static short ExtractBackupFile(string BackupFile, out string WorkFolder, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            WorkFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
            string zipFolder = Path.Combine(WorkFolder, "ZIP");
            try
            {
                Directory.CreateDirectory(zipFolder);
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return 10;
            }
            if (!ZIP.UnZIPFile(BackupFile, zipFolder))
            {
                ExceptionMessage = "Unable to unzip backup file.";
                return 320;
            }
            string tarFile = Directory.GetFiles(zipFolder, "*", SearchOption.AllDirectories).FirstOrDefault();
            if (tarFile == null || !Tar.UnTarFile(tarFile, WorkFolder))
            {
                ExceptionMessage = "Unable to untar backup file.";
                return 360;
            }
            return 0;
        }

        /// <summary>
        /// The .bak of the database of the connection string (named after it), else the first
        /// .bak that is (Gateways) or is not (application) the gateways one. "" when none.
        /// </summary>
        private static string FindBakFile(string Folder, string DBConnectionString, bool Gateways)
        {
            string[] files = Directory.GetFiles(Folder, "*.bak", SearchOption.AllDirectories);
            string databaseName = ConnectionString.GetConnectionStringParameter("Initial Catalog", DBConnectionString);
            string named = files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), databaseName, StringComparison.OrdinalIgnoreCase));
            if (named != null)
                return named;
            string other = files.FirstOrDefault(f => Path.GetFileName(f).IndexOf(GATEWAYS_DB_NAME, StringComparison.OrdinalIgnoreCase) >= 0 == Gateways);
            return other ?? "";
        }

        private static void DeleteFolder(string Folder)
        {
            try
            {
                if (!string.IsNullOrEmpty(Folder) && Directory.Exists(Folder))
                    Directory.Delete(Folder, true);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}

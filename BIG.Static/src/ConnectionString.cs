using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BIG.Static
{
    /// <summary>
    /// Connection strings: the stored form (OLE DB, with Provider=..., as Delphi and the registry
    /// keep it) and the form System.Data.SqlClient takes; reading and setting single parameters;
    /// checking that a connection opens.
    /// </summary>
    public static partial class ConnectionString
    {
        /// <summary>
        /// Keywords of the stored (OLE DB) form that SqlClient does not take.
        /// </summary>
        private static readonly string[] OLEDB_ONLY_KEYWORDS = new string[]
        {
            "Provider", "Auto Translate", "Use Procedure for Prepare", "Use Encryption for Data",
            "Tag with column collation when possible", "DataTypeCompatibility", "MARS Connection",
            "Locale Identifier", "OLE DB Services", "Extended Properties", "Prompt", "Mode"
        };

        /// <summary>
        /// Other spellings of the same parameter; the first is the one written.
        /// </summary>
        private static readonly string[][] SYNONYMS = new string[][]
        {
            new string[] { "Data Source", "Server", "Address", "Addr", "Network Address" },
            new string[] { "Initial Catalog", "Database" },
            new string[] { "User ID", "UID", "User" },
            new string[] { "Password", "PWD" },
            new string[] { "Integrated Security", "Trusted_Connection" },
            new string[] { "Workstation ID", "WSID" }
        };

        /// <summary>
        /// Passwords the sa login has had in the installations (the same pair the console tries).
        /// </summary>
        private static readonly string[] SA_PASSWORDS = new string[] { "<DB_PASSWORD_A>", "<DB_PASSWORD_B>" };

        #region Parsing

        private static List<KeyValuePair<string, string>> Parse(string ConnectionString)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(ConnectionString))
                return result;
            foreach (string part in ConnectionString.Split(';'))
            {
                int index = part.IndexOf('=');
                if (index <= 0)
                    continue;
                string value = part.Substring(index + 1).Trim();
                if (value.Length >= 2 && ((value.StartsWith("\"") && value.EndsWith("\"")) || (value.StartsWith("'") && value.EndsWith("'"))))
                    value = value.Substring(1, value.Length - 2);
                result.Add(new KeyValuePair<string, string>(part.Substring(0, index).Trim(), value));
            }
            return result;
        }

        private static string Build(List<KeyValuePair<string, string>> Parameters)
        {
            return string.Join(";", Parameters.Select(p => p.Key + "=" + p.Value).ToArray()) + (Parameters.Count > 0 ? ";" : "");
        }

        private static bool SameParameter(string Name1, string Name2)
        {
            if (string.Equals(Name1, Name2, StringComparison.OrdinalIgnoreCase))
                return true;
            foreach (string[] names in SYNONYMS)
            {
                if (names.Any(n => string.Equals(n, Name1, StringComparison.OrdinalIgnoreCase)) &&
                    names.Any(n => string.Equals(n, Name2, StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Value of a parameter ("Initial Catalog", "Password", ...; other spellings found too).
        /// "" when absent.
        /// </summary>
        public static string GetConnectionStringParameter(string ParameterName, string ConnectionString)
        {
            foreach (KeyValuePair<string, string> parameter in Parse(ConnectionString))
            {
                if (SameParameter(parameter.Key, ParameterName))
                    return parameter.Value;
            }
            return "";
        }

        /// <summary>
        /// The connection string with the parameter set to the value: replaced where present
        /// (under any spelling), appended otherwise.
        /// </summary>
        public static string SetConnectionStringParameter(string ParameterName, string ParameterValue, string ConnectionString)
        {
            List<KeyValuePair<string, string>> parameters = Parse(ConnectionString);
            bool found = false;
            for (int i = 0; i < parameters.Count; i++)
            {
                if (SameParameter(parameters[i].Key, ParameterName))
                {
                    parameters[i] = new KeyValuePair<string, string>(parameters[i].Key, ParameterValue ?? "");
                    found = true;
                }
            }
            if (!found)
                parameters.Add(new KeyValuePair<string, string>(ParameterName, ParameterValue ?? ""));
            return Build(parameters);
        }

        private static string RemoveConnectionStringParameter(string ParameterName, string ConnectionString)
        {
            return Build(Parse(ConnectionString).Where(p => !SameParameter(p.Key, ParameterName)).ToList());
        }

        /// <summary>
        /// The stored form (from Delphi or the registry, OLE DB with SQLOLEDB or SQLNCLI10) as
        /// SqlClient takes it: the OLE DB keywords removed, "Integrated Security=SSPI" kept.
        /// </summary>
        public static string GetConnectionStringForDotNet2(string strConnDB)
        {
            List<KeyValuePair<string, string>> parameters = Parse(strConnDB);
            parameters.RemoveAll(p => OLEDB_ONLY_KEYWORDS.Any(k => string.Equals(k, p.Key, StringComparison.OrdinalIgnoreCase)));
            return Build(parameters);
        }

        /// <summary>
        /// Opens and closes a connection. False with the error text when it cannot open.
        /// </summary>
        public static bool CheckDBConnection(string SQLDBConnectionString, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            SqlConnection connection = new SqlConnection();
            try
            {
                connection.ConnectionString = GetConnectionStringForDotNet2(SQLDBConnectionString);
                connection.Open();
                connection.Close();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                if (connection.State != System.Data.ConnectionState.Closed)
                    connection.Close();
            }
        }

        /// <summary>
        /// For the sa login: when the connection does not open with the stored password and it is
        /// one of the known sa passwords, the other one is tried; the connection string that opens
        /// is returned. Any other case returns the connection string unchanged.
        /// </summary>
        public static string CheckAndUpdateSAPassword(string ConnectionString)
        {
            string exceptionMessage;
            if (!string.Equals(GetConnectionStringParameter("User ID", ConnectionString).Trim(), "sa", StringComparison.OrdinalIgnoreCase))
                return ConnectionString;
            string password = GetConnectionStringParameter("Password", ConnectionString);
            if (!SA_PASSWORDS.Contains(password))
                return ConnectionString;
            if (CheckDBConnection(ConnectionString, out exceptionMessage))
                return ConnectionString;
            foreach (string otherPassword in SA_PASSWORDS.Where(p => p != password))
            {
                string other = SetConnectionStringParameter("Password", otherPassword, ConnectionString);
                if (CheckDBConnection(other, out exceptionMessage))
                    return other;
            }
            return ConnectionString;
        }

        /// <summary>
        /// Name of the PC of the server: the Data Source without instance ("PC\SQLEXPRESS" gives
        /// "PC") and port; ".", "(local)", "localhost" and "127.0.0.1" give this machine's name.
        /// False and Default when the connection string has no Data Source.
        /// </summary>
        public static bool GetPCNameByDBConnectionString(string ConnectionString, out string PCName, string Default)
        {
            PCName = Default;
            string dataSource = GetConnectionStringParameter("Data Source", ConnectionString).Trim();
            if (dataSource.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase))
                dataSource = dataSource.Substring(4);
            dataSource = dataSource.Split('\\')[0].Split(',')[0].Trim();
            if (dataSource.Length == 0)
                return false;
            if (dataSource == "." || dataSource == "(local)" || dataSource == "127.0.0.1" || string.Equals(dataSource, "localhost", StringComparison.OrdinalIgnoreCase))
                dataSource = Environment.MachineName;
            PCName = dataSource;
            return true;
        }

        /// <summary>
        /// The connection string with Windows authentication instead of user and password.
        /// </summary>
        public static string GetConnectionStringWithIntegratedSecurity(string ConnectionString)
        {
            string result = RemoveConnectionStringParameter("User ID", ConnectionString);
            result = RemoveConnectionStringParameter("Password", result);
            return SetConnectionStringParameter("Integrated Security", "SSPI", result);
        }

        /// <summary>
        /// The connection string to the master database with Windows authentication.
        /// </summary>
        public static string GetConnectionStringMasterWithIntegratedSecurity(string ConnectionString)
        {
            return SetConnectionStringParameter("Initial Catalog", "master", GetConnectionStringWithIntegratedSecurity(ConnectionString));
        }

        /// <summary>
        /// The connection string to the master database with the same login.
        /// </summary>
        public static string GetConnectionStringMasterWithOriginalSecurity(string ConnectionString)
        {
            return SetConnectionStringParameter("Initial Catalog", "master", ConnectionString);
        }
    }
}

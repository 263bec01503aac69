/*
 * Runs SQL text against a database and keeps a fixed culture that callers can use to format
 * values. The constructor first resolves the connection string from a registry value, then sets up
 * the culture. Each execute method opens a fresh connection, runs the query with a caller-chosen
 * timeout (30 seconds by default) and closes the connection in a finally block. None of them
 * throws: failures come back through the out exception, and the return value falls back to false
 * or 0.
 */
using BIG.Static;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Security;

namespace BIG.Calrara.Libraries.CustomLogicsInterfaces
{
    public class BIGCustomLogics
    {
        public string ConnectonString = "";
        /// <summary>
        /// LCID 1033 is en-US, and false ignores the machine's regional overrides, so formatting
        /// does not vary between machines.
        /// </summary>
        public CultureInfo welbeRiaCultureInfo = new CultureInfo(1033, false);

        public BIGCustomLogics()
        {
            Intitialize();
            InitializeCultureInfo();
        }
        private void Intitialize()
        {
            string enCryptedConnectionString = Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "DBConnectionString", "", false, "HKEY_LOCAL_MACHINE");
            // Every execute method uses this string. It is read only once, so a later registry
            // change needs a new instance.
            ConnectonString = ConnectionString.GetConnectionStringForDotNet2(enCryptedConnectionString);
        }
        private void InitializeCultureInfo()
        {
            // en-US already uses '.' and ':', so the real change is that dates use '-' instead of
            // '/'.
            welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = '.'.ToString();
            welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ':'.ToString();
            welbeRiaCultureInfo.DateTimeFormat.DateSeparator = '-'.ToString();
        }
        public bool ExecuteNonQueryRequest(string Query, out Exception exception, int CommandTimeout = 30)
        {
            exception = null;
            bool success = false;
            SqlConnection connection = new SqlConnection();
            try
            {
                connection.ConnectionString = ConnectonString;
                SqlCommand command = new SqlCommand() { Connection = connection, CommandType = CommandType.Text };
                connection.Open();
                command.CommandTimeout = CommandTimeout;
                command.CommandText = Query;
                command.ExecuteNonQuery();
                success = true;
                // On failure this line is skipped, and finally closes the connection only if its
                // State is not Closed.
                connection.Close();


            }
            catch (Exception ex)
            {
                success = false;
                exception = ex;
            }
            finally
            {
                if (connection != null && connection.State != ConnectionState.Closed)
                {
                    connection.Close();
                }
            }
            return success;
        }
        public int ExecuteScalarRequest(string Query, out Exception exception, int timeoutQuery = 30)
        {
            int count = 0;
            SqlConnection connection = new SqlConnection();
            exception = null;
            try
            {
                connection.ConnectionString = ConnectonString;
                SqlCommand command = new SqlCommand() { Connection = connection, CommandType = CommandType.Text };
                connection.Open();
                command.CommandTimeout = timeoutQuery;
                command.CommandText = Query;
                // A null result (no rows) converts to 0. DBNull or a non-numeric value throws and
                // is caught, which also returns 0, so a real 0 is told apart from failure only by
                // exception.
                count = Convert.ToInt32(command.ExecuteScalar());
                connection.Close();
            }
            catch (Exception ex)
            {
                exception = ex;
                count = 0;
            }
            finally
            {
                if (connection != null && connection.State != ConnectionState.Closed)
                {
                    connection.Close();
                }
            }
            return count;
        }
        public Object ExecuteQueryRequest(string Query, out Exception exception, int CommandTimeout = 30)
        {
            // Starting at boxed 0 makes failure return 0. No rows returns null and SQL NULL
            // returns DBNull.Value; both pass through unchanged.
            object obj = 0;
            SqlConnection connection = new SqlConnection();
            exception = null;
            try
            {
                connection.ConnectionString = ConnectonString;
                SqlCommand command = new SqlCommand() { Connection = connection, CommandType = CommandType.Text };
                connection.Open();
                command.CommandTimeout = CommandTimeout;
                command.CommandText = Query;
                obj = command.ExecuteScalar();
                connection.Close();
            }
            catch (Exception ex)
            {
                exception = ex;
                obj = 0;
            }
            finally
            {
                if (connection != null && connection.State != ConnectionState.Closed)
                {
                    connection.Close();
                }
            }
            return obj;
        }
    }
}

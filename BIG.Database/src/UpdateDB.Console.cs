using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace BIG.Database
{
    /// <summary>
    /// The two steps the WCS console (037) runs after the server and BIGQuery updated the
    /// database: the version table, then the data.
    /// </summary>
    public partial class UpdateDB
    {
        /// <summary>
        /// Leaves one row in the VERSION table, the highest version: BIGQuery.GetDBVersion reads
        /// the first row and the server the highest, so both then read the same version. False
        /// when the database cannot be reached.
        /// </summary>
        public bool UpdateVersionTable()
        {
            SqlConnection connection = new SqlConnection(_bigQuery.ConnectionString);
            try
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand("DELETE FROM VERSION WHERE VERSION IS NULL OR VERSION < (SELECT MAX(VERSION) FROM VERSION)", connection);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                if (_logger != null)
                    _logger.LogException(e, this.GetType().Name, MethodBase.GetCurrentMethod()?.Name, null);
                return false;
            }
            finally
            {
                if (connection.State != ConnectionState.Closed) connection.Close();
            }
        }

        /// <summary>
        /// Brings the data of a database of the given version up to date: the default device kinds
        /// and events (Execute). FirstStart tells a database met for the first time; it is logged.
        /// False when the database cannot be opened.
        /// </summary>
        public bool UpdateDataBaseData(int DBVersion, bool FirstStart)
        {
            if (_logger != null)
                _logger.Log(1, this.GetType().Name, "UpdateDataBaseData", "DB version " + DBVersion.ToString() + (FirstStart ? ", first start" : ""));
            return Execute();
        }
    }
}

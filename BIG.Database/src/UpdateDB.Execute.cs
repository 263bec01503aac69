using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace BIG.Database
{
    public partial class UpdateDB
    {
        /// <summary>
        /// Runs the update on the database of the BIGQuery it was made with: the default device
        /// kinds and events of the lock makers (InsertDefaultValues). False when the database
        /// cannot be opened.
        /// </summary>
        public bool Execute()
        {
            SqlConnection connection = new SqlConnection(_bigQuery.ConnectionString);
            try
            {
                connection.Open();
                InsertDefaultValues(ref connection);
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
    }
}

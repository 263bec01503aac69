// The generic query layer the areas-tree drop handler (Configuration.AreaTreeDrop) reads through
// Globals.WCSDataLayer.ExecuteQuery<T>(sql), written from that caller: it runs the query on the
// plant's database and maps each row onto a new T by column name (Dapper; underscores in column
// names are ignored, so ID_MASTERFUNCTION fills IDMasterFunction).
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;

namespace Melveto.WCS.Package
{
    public class WCSDataLayer
    {
        private readonly string connectionString;

        static WCSDataLayer()
        {
            DefaultTypeMap.MatchNamesWithUnderscores = true;
        }

        public WCSDataLayer(string ConnectionString)
        {
            connectionString = ConnectionString;
        }

        public List<T> ExecuteQuery<T>(string Query)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return connection.Query<T>(Query).AsList();
            }
        }
    }
}

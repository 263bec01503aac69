// Stands in for the BIGServer3 COM server: how it reads its configuration rows. Columns are read
// by name and a missing or NULL column gives the default, since the server reads only a part of
// each table.
namespace BIGServer3
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;

    internal static class Db
    {
        /// <summary>Runs the first query that the database accepts and returns its rows.</summary>
        public static DataTable Query(SqlConnection Connection, params string[] Queries)
        {
            SqlException last = null;
            foreach (string q in Queries)
            {
                try
                {
                    using (SqlCommand cmd = Connection.CreateCommand())
                    {
                        cmd.CommandText = q;
                        DataTable t = new DataTable();
                        using (SqlDataReader rd = cmd.ExecuteReader())
                            t.Load(rd);
                        return t;
                    }
                }
                catch (SqlException ex)
                {
                    last = ex;
                }
            }
            throw last;
        }

        private static object Get(DataRow Row, string Column)
        {
            return Row.Table.Columns.Contains(Column) ? Row[Column] : DBNull.Value;
        }

        private static object Get(IDataRecord Record, string Column)
        {
            for (int i = 0; i < Record.FieldCount; i++)
                if (string.Equals(Record.GetName(i), Column, StringComparison.OrdinalIgnoreCase))
                    return Record.GetValue(i);
            return DBNull.Value;
        }

        public static string Str(DataRow Row, string Column, string Default) { return ToStr(Get(Row, Column), Default); }
        public static string Str(IDataRecord Record, string Column, string Default) { return ToStr(Get(Record, Column), Default); }
        public static int Int(DataRow Row, string Column, int Default) { return ToInt(Get(Row, Column), Default); }
        public static int Int(IDataRecord Record, string Column, int Default) { return ToInt(Get(Record, Column), Default); }
        public static bool Bool(DataRow Row, string Column, bool Default) { return ToBool(Get(Row, Column), Default); }
        public static bool Bool(IDataRecord Record, string Column, bool Default) { return ToBool(Get(Record, Column), Default); }

        private static string ToStr(object Value, string Default)
        {
            return Value == null || Value == DBNull.Value ? Default : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        private static int ToInt(object Value, int Default)
        {
            if (Value == null || Value == DBNull.Value)
                return Default;
            int i;
            return int.TryParse(Convert.ToString(Value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : Default;
        }

        private static bool ToBool(object Value, bool Default)
        {
            if (Value == null || Value == DBNull.Value)
                return Default;
            if (Value is bool)
                return (bool)Value;
            string s = Convert.ToString(Value, CultureInfo.InvariantCulture).Trim();
            bool b;
            if (bool.TryParse(s, out b))
                return b;
            int i;
            return int.TryParse(s, out i) ? i != 0 : Default;
        }
    }
}

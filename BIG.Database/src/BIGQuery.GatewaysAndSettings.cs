/*
 * Reads gateway rows and gateway settings rows from a SQL Server database, and upgrades the
 * gateway-related schema and data in place. Each read method opens its own SqlConnection and runs
 * one text query. It maps every returned row through a row-mapping helper into a list or single
 * object handed back through an out parameter, then closes reader and connection in a finally
 * block. Most readers return true only when at least one row came back, and false for no rows or
 * any exception; the single-gateway-by-kind lookups build on the list lookups. UpdateBIGGatewaysDB
 * is a sequence of guarded ALTER and UPDATE statements that must run in order, because later steps
 * read columns and rows that earlier steps create or move.
 */
namespace BIG.Database
{
    using BIG.Database.Classes;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public partial class BIGQuery
    {
        #region [ GATEWAYS ]

        /// <summary>
        /// Loads every GATEWAYS row, ordered by KIND descending, using the ConnectionString
        /// argument rather than the class-level connection string. Returns true when at least one
        /// row was read, and false when the table is empty or when opening, querying or mapping
        /// throws. Gateways is assigned before the try, so callers always receive a list; it can be
        /// partly filled if mapping fails midway.
        /// </summary>
        public bool GetGateways(string ConnectionString, out List<BIGGatewayDB> Gateways)
        {
            // Every path below assigns _return, either in the HasRows branch or in the catch, so
            // this initial value never reaches the caller.
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            Gateways = new List<BIGGatewayDB>();

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS ORDER BY KIND DESC";

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each successful Read moves to the next row, and GatewayData builds the
                        // object from the row the reader currently points at, so it is only called
                        // after Read returned true.
                        Gateways.Add(GatewayData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                // These closes run on the success path; the finally block closes again only what
                // an exception left open, so each object is closed once either way.
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                // The null and IsClosed checks cover an exception thrown before ExecuteReader
                // assigned the reader, or after it was already closed.
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Returns the first gateway of the given kind, using the supplied connection string. It
        /// takes gateways[0] only when the list call reports success, and expects success to mean
        /// the list holds at least one element; that index is outside any try here. On false,
        /// Gateway is null.
        /// </summary>
        public bool GetGatewayByKind(BIG.Static.Enum.GatewayKind Kind, string ConnectionString, out BIGGatewayDB Gateway)
        {
            List<BIGGatewayDB> gateways;
            bool _result = GetGatewaysByKind(Kind, ConnectionString, out gateways);
            if (_result)
            {
                Gateway = gateways[0];
                return _result;
            }
            else
            {
                Gateway = null;
                return _result;
            }
        }

        /// <summary>
        /// Selects gateways whose KIND equals the enum's integer value. For example, a kind whose
        /// underlying value is 2 produces "...WHERE Kind=2". It uses the class-level
        /// _connectionString field instead of a parameter. Returns true only when at least one
        /// matching row exists.
        /// </summary>
        public bool GetGatewaysByKind(BIG.Static.Enum.GatewayKind Kind, out List<BIGGatewayDB> Gateways)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            Gateways = new List<BIGGatewayDB>();

            try
            {
                _connection.ConnectionString = _connectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS WHERE Kind=" + Convert.ToInt32(Kind).ToString();

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Gateways.Add(GatewayData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Works like the other GetGatewayByKind overload, but goes through the list lookup that
        /// uses _connectionString. When several gateways share a kind, only the first returned row
        /// is kept, and that query has no ORDER BY, so which row comes first is up to the database.
        /// </summary>
        public bool GetGatewayByKind(BIG.Static.Enum.GatewayKind Kind, out BIGGatewayDB Gateway)
        {
            List<BIGGatewayDB> gateways;
            bool _result = GetGatewaysByKind(Kind, out gateways);
            if (_result)
            {
                Gateway = gateways[0];
                return _result;
            }
            else
            {
                Gateway = null;
                return _result;
            }
        }

        /// <summary>
        /// Lists gateways linked to a workstation through WORKSTATIONS_GATEWAYS, matched on the
        /// WORKSTATIONS.BIG_WORKSTATION text. The value "NONE" instead selects gateways that have
        /// no link at all. A null Workstation makes Trim throw inside the try, so the method
        /// returns false with an empty list.
        /// </summary>
        public bool GetGatewaysByWorkstation(string Workstation, out List<BIGGatewayDB> Gateways)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command;
            SqlDataReader reader = null;
            Gateways = new List<BIGGatewayDB>();

            try
            {
                _command = new SqlCommand();
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                // The test uses the trimmed value and is case-sensitive. The untrimmed Workstation
                // string is what StrToSQL receives for the query text.
                if (Workstation.Trim() != "NONE")
                {
                    _command.CommandText = @"SELECT GATEWAYS.* FROM GATEWAYS 
                        INNER JOIN WORKSTATIONS_GATEWAYS ON WORKSTATIONS_GATEWAYS.ID_GATEWAY = GATEWAYS.ID
                        INNER JOIN WORKSTATIONS ON WORKSTATIONS_GATEWAYS.ID_BIG_WORKSTATION = WORKSTATIONS.ID
                        WHERE [WORKSTATIONS].[BIG_WORKSTATION]='" + BIG.Static.Conversion.StrToSQL(Workstation) + "';";
                }
                else {
                    // The LEFT JOIN keeps gateways without any link row. Their ID_BIG_WORKSTATION
                    // comes back NULL, ISNULL turns it into '-1', and the WHERE clause keeps only
                    // those rows.
                    _command.CommandText = @"SELECT GATEWAYS.* FROM GATEWAYS 
                        LEFT JOIN WORKSTATIONS_GATEWAYS ON WORKSTATIONS_GATEWAYS.ID_GATEWAY = GATEWAYS.ID                        
                        WHERE ISNULL([WORKSTATIONS_GATEWAYS].[ID_BIG_WORKSTATION], '-1') = '-1'";
                }

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Gateways.Add(GatewayData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Finds the gateway whose INSTANCEGUID equals the given text, which is passed through
        /// StrToSQL before being placed between quotes. If more than one row matches, only the
        /// first is read. Returns false with Gateway null when nothing matches or on any exception.
        /// </summary>
        public bool GetGatewayByInstanceGUID(string InstanceGUID, out BIGGatewayDB Gateway)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            Gateway = null;

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(InstanceGUID) + "';";

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    // HasRows guarantees that this Read succeeds, so GatewayData sees a valid
                    // current row.
                    reader.Read();
                    Gateway = GatewayData(ref reader);
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Looks up one gateway by ID, with the int formatted straight into the SQL; for example,
        /// ID 12 gives "WHERE ID=12". When no row matches, Gateway stays null and the result is
        /// false.
        /// </summary>
        public bool GetGatewayByID(int ID, out BIGGatewayDB Gateway)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            Gateway = null;

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS WHERE ID=" + ID.ToString();

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    Gateway = GatewayData(ref reader);
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Returns the final gateways attached to a master gateway through GATEWAYS_RELATIONS. Each
        /// row carries the gateway columns plus the relation's FG_HOST, FG_PORT, FG_USECRYPTOGRAPHY
        /// and FG_CRYPTOKEY, which is why ConnectedGatewayData maps it instead of GatewayData.
        /// Unlike the other readers, an empty result still returns true with an empty list. Only an
        /// exception returns false, and it is logged when a logger is set.
        /// </summary>
        public bool GetGatewaysByMasterID(int MasterID, string ConnectionString, out List<BIGGatewayDB> FinalGateways)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            FinalGateways = new List<BIGGatewayDB>();

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                // string.Format inserts MasterID at {0}; for example, MasterID 3 ends the query
                // with "ID_MASTERGATEWAY = 3". The FG_* columns are added by UpdateBIGGatewaysDB,
                // so on a schema that lacks them this query throws and the method returns false.
                _command.CommandText = string.Format(@"
                    SELECT 
                        GATEWAYS.*, 
                        GATEWAYS_RELATIONS.FG_HOST, 
                        GATEWAYS_RELATIONS.FG_PORT, 
                        GATEWAYS_RELATIONS.FG_USECRYPTOGRAPHY, 
                        GATEWAYS_RELATIONS.FG_CRYPTOKEY
                    FROM GATEWAYS
                        INNER JOIN GATEWAYS_RELATIONS ON GATEWAYS.ID = GATEWAYS_RELATIONS.ID_FINALGATEWAY
                    WHERE GATEWAYS_RELATIONS.ID_MASTERGATEWAY = {0}", MasterID);

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // No explicit close follows on the success path; the finally block closes
                        // both the reader and the connection.
                        FinalGateways.Add(ConnectedGatewayData(ref reader));
                    }
                    _return = true;
                }
            }
            catch (Exception ex)
            {
                _return = false;
                if (_bigLogger != null)
                    _bigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Convenience overload that passes the class-level _connectionString field to the overload
        /// above.
        /// </summary>
        public bool GetGatewaysByMasterID(int MasterID, out List<BIGGatewayDB> FinalGateways)
        {
            return GetGatewaysByMasterID(MasterID, _connectionString, out FinalGateways);
        }

        /// <summary>
        /// Reads rows from the SETTINGS table for one gateway, using the given connection string;
        /// the other GetGatewaySettingsByGatewayID overload reads GATEWAYS_SETTINGS instead.
        /// UpdateBIGGatewaysDB deletes SETTINGS rows of master gateways after copying them, so
        /// after that update this finds no rows for those gateways and returns false.
        /// </summary>
        public bool GetGatewaySettingsByGatewayID(int GatewayID, string ConnectionString, out List<BIGGatewaySettingDB> GatewaySettings)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            GatewaySettings = new List<BIGGatewaySettingDB>();

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM SETTINGS WHERE ID_GATEWAY=" + GatewayID.ToString();

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewaySettings.Add(GatewaySettingData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Where is appended verbatim after WHERE, so it must be a complete SQL predicate over
        /// GATEWAYS_SETTINGS columns. For example, "ID_GATEWAY=5" yields "SELECT * FROM
        /// GATEWAYS_SETTINGS WHERE ID_GATEWAY=5". An empty or whitespace-only string selects every
        /// row, and null throws at Trim, which returns false.
        /// </summary>
        public bool GetGatewaySettingsByWhere(string Where, out List<BIGGatewaySettingDB> GatewaySettings)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command;
            SqlDataReader reader = null;
            GatewaySettings = new List<BIGGatewaySettingDB>();

            try
            {
                _command = new SqlCommand();
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;
                _connection.Open();

                if (Where.Trim().Length > 0)
                {
                    _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS WHERE " + Where;
                }
                else
                {
                    _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS";
                }

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewaySettings.Add(GatewaySettingData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Reads GATEWAYS_SETTINGS for one gateway, using the class-level ConnectionString member.
        /// A false result covers both a gateway with no settings rows and an exception; in the
        /// first case the list is empty.
        /// </summary>
        public bool GetGatewaySettingsByGatewayID(int GatewayID, out List<BIGGatewaySettingDB> GatewaySettings)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            GatewaySettings = new List<BIGGatewaySettingDB>();

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=" + GatewayID.ToString();

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewaySettings.Add(GatewaySettingData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Applies the same filter rules as GetGatewaySettingsByWhere, but turns each row into the
        /// web-layer BIGGatewaySettings through its reader-taking constructor. _return starts false
        /// and becomes true only after at least one row was read.
        /// </summary>
        public bool WWW_GetGatewaySettingsByWhere(string Where, out List<Classes.Web.BIGGatewaySettings> GatewaySettings, out Exception ex)
        {
            bool _return = false;
            ex = null;
            GatewaySettings = new List<Classes.Web.BIGGatewaySettings>();

            SqlConnection _connection = new SqlConnection();
            SqlCommand _command;
            SqlDataReader reader = null;

            try
            {
                _command = new SqlCommand();
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;
                _connection.Open();

                if (Where.Trim().Length > 0)
                {
                    _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS WHERE " + Where;
                }
                else
                {
                    _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS";
                }

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewaySettings.Add(new Classes.Web.BIGGatewaySettings(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                
                reader.Close();
                _connection.Close();
            }
            catch (Exception)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        /// <summary>
        /// Resolves the gateway ID with a subquery on INSTANCEGUID, then reads that gateway's
        /// GATEWAYS_SETTINGS rows. The scalar subquery must yield at most one ID; if two gateways
        /// share the GUID, SQL Server raises an error and the method returns false. An unknown GUID
        /// compares ID_GATEWAY with NULL, which matches nothing, so the result is false.
        /// </summary>
        public bool GetGatewaySettingsByInstanceGUID(string InstanceGUID, out List<BIGGatewaySettingDB> GatewaySettings)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command = new SqlCommand();
            SqlDataReader reader = null;
            GatewaySettings = new List<BIGGatewaySettingDB>();

            try
            {
                _connection.ConnectionString = ConnectionString;
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();
                _command.CommandText = "SELECT * FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=(SELECT ID FROM GATEWAYS WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(InstanceGUID) + "')";

                reader = _command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        GatewaySettings.Add(GatewaySettingData(ref reader));
                    }
                    _return = true;
                }
                else _return = false;
                reader.Close();

                _connection.Close();
            }
            catch (Exception ex)
            {
                _return = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }
        #endregion

        #region [ UPDATE TABLES ]

        /// <summary>
        /// Brings an existing database up to the current gateway schema and data layout. Each step
        /// is guarded by INFORMATION_SCHEMA checks, or by WHERE clauses that match only old data,
        /// so running it again leaves already converted parts unchanged. One connection and one
        /// SqlCommand are reused throughout. An uncaught failure stops the remaining steps, logs
        /// its message and returns false; statements executed before it are not undone here.
        /// </summary>
        public bool UpdateBIGGatewaysDB(string ConnectionString)
        {
            bool _return = true;
            SqlConnection _connection = new SqlConnection();
            SqlCommand _command;
            SqlDataReader reader = null;

            try
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "Start update BIGGateways DB...");

                _connection.ConnectionString = ConnectionString;
                _command = new SqlCommand();
                _command.Connection = _connection;
                _command.CommandType = CommandType.Text;

                _connection.Open();

                if (_bigLogger != null)
                    _bigLogger.Log(99, "- executing (if necessary) alter table GATEWAYS");

                // Removes the UPDATED column from GATEWAYS when it is present.
                _command.CommandText = "IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS' AND COLUMN_NAME = 'UPDATED') ALTER TABLE GATEWAYS DROP COLUMN UPDATED";
                _command.ExecuteNonQuery();

                // NOT NULL DEFAULT 0 lets this ALTER succeed on a table that already has rows, and
                // existing rows are filled with 0.
                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS' AND COLUMN_NAME = 'USECRYPTOGRAPHY') ALTER TABLE GATEWAYS ADD USECRYPTOGRAPHY bit NOT NULL DEFAULT 0";
                _command.ExecuteNonQuery();

                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS' AND COLUMN_NAME = 'CRYPTOKEY') ALTER TABLE GATEWAYS ADD CRYPTOKEY varchar(255) NULL";
                _command.ExecuteNonQuery();


                if (_bigLogger != null)
                    _bigLogger.Log(99, "- executing (if necessary) alter table GATEWAYS_RELATIONS");

                // Relation rows get their own host, port and crypto columns. The defaults fill
                // existing rows until the host/port copy further down overwrites them.
                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS_RELATIONS' AND COLUMN_NAME = 'FG_HOST') ALTER TABLE GATEWAYS_RELATIONS ADD FG_HOST varchar(255) NOT NULL DEFAULT '127.0.0.1'";
                _command.ExecuteNonQuery();

                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS_RELATIONS' AND COLUMN_NAME = 'FG_PORT') ALTER TABLE GATEWAYS_RELATIONS ADD FG_PORT int NOT NULL DEFAULT '6501'";
                _command.ExecuteNonQuery();

                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS_RELATIONS' AND COLUMN_NAME = 'FG_USECRYPTOGRAPHY') ALTER TABLE GATEWAYS_RELATIONS ADD FG_USECRYPTOGRAPHY bit NOT NULL DEFAULT 0";
                _command.ExecuteNonQuery();

                _command.CommandText = "IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS_RELATIONS' AND COLUMN_NAME = 'FG_CRYPTOKEY') ALTER TABLE GATEWAYS_RELATIONS ADD FG_CRYPTOKEY varchar(255) NULL";
                _command.ExecuteNonQuery();

                if (_bigLogger != null)
                    _bigLogger.Log(99, "- executing (if necessary) update table GATEWAYS and GATEWAYS_RELATIONS");
                // Collects master gateway IDs. The follow-up statements are only queued in
                // commands here and run after reader.Close, because the shared command's
                // connection cannot execute another statement while this reader is still open.
                _command.CommandText = "SELECT ID FROM GATEWAYS WHERE KIND=" + ((int)BIG.Static.Enum.GatewayKind.BIGMaster).ToString();
                reader = _command.ExecuteReader();
                
                List<string> commands = new List<string>();

                //Move settings of master gateways to gateways and relations tables, then delete them
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        string _id = reader["ID"].ToString();

                        // _sqlGet and _sqlCrypto are scalar subqueries on the master's SETTINGS
                        // rows, and each IF EXISTS guard skips its update when the setting is
                        // missing. A setting stored twice makes the subquery fail. For a master
                        // with ID 4, the queued statements copy USECRYPTOGRAPHY and CRYPTOKEY to
                        // gateway 4, to every final gateway related to master 4, and to the
                        // relation rows of master 4.
                        string _sqlGet = "SELECT VALUE FROM SETTINGS WHERE ID_GATEWAY=" + _id + " AND NAME='USECRYPTOGRAPHY'";
                        commands.Add("IF EXISTS (" + _sqlGet + ") UPDATE GATEWAYS SET USECRYPTOGRAPHY=(" + _sqlGet + ") WHERE ID=" + reader["ID"].ToString());

                        string _sqlCrypto = "SELECT VALUE FROM SETTINGS WHERE ID_GATEWAY=" + _id + " AND NAME='CRYPTOKEY'";
                        commands.Add("IF EXISTS (" + _sqlCrypto + ") UPDATE GATEWAYS SET CRYPTOKEY=(" + _sqlCrypto + ") WHERE ID=" + _id);

                        commands.Add("IF EXISTS (" + _sqlGet + ") UPDATE GATEWAYS SET USECRYPTOGRAPHY=(" + _sqlGet + ") WHERE ID IN (SELECT ID_FINALGATEWAY FROM GATEWAYS_RELATIONS WHERE ID_MASTERGATEWAY=" + _id + ");");
                        commands.Add("IF EXISTS (" + _sqlCrypto + ") UPDATE GATEWAYS SET CRYPTOKEY=(" + _sqlCrypto + ") WHERE ID IN (SELECT ID_FINALGATEWAY FROM GATEWAYS_RELATIONS WHERE ID_MASTERGATEWAY=" + _id + ");");

                        commands.Add("IF EXISTS (" + _sqlGet + ") UPDATE GATEWAYS_RELATIONS SET FG_USECRYPTOGRAPHY=(" + _sqlGet + ") WHERE ID_MASTERGATEWAY=" + _id);
                        commands.Add("IF EXISTS (" + _sqlCrypto + ") UPDATE GATEWAYS_RELATIONS SET FG_CRYPTOKEY=(" + _sqlCrypto + ") WHERE ID_MASTERGATEWAY=" + _id);


                        // The delete is queued after the six updates that read these SETTINGS
                        // rows, so it runs only after their values have been copied. Queued
                        // earlier, it would make every IF EXISTS guard find nothing.
                        commands.Add("DELETE FROM SETTINGS WHERE ID_GATEWAY=" + _id);
                    }
                }
                reader.Close();

                // Runs the queued statements in insertion order, one master after another.
                for (int i = 0; i < commands.Count; i++)
                {
                    _command.CommandText = commands[i];
                    _command.ExecuteNonQuery();
                }
                // Emptied so the host/port step below starts from an empty list.
                commands.Clear();

                // Set only when the host/port copy completes. It gates the IP column drop, so host
                // values are not removed before they have been copied to the relation table.
                bool _hostRelationUpdated = false;
                //Update HOST and PORT on Relation table
                try
                {
                    //update HOST/PORT in relation table
                    try
                    {
                        // Reads the old IP and PORT of every non-master gateway, to copy them onto
                        // the relation rows where that gateway is the final gateway. Once IP has
                        // been dropped, this SELECT throws, the inner catch logs it, the flag
                        // stays false, and the update continues with the ADDRESSES steps.
                        _command.CommandText = "SELECT ID,IP,PORT FROM GATEWAYS WHERE KIND<>" + ((int)BIG.Static.Enum.GatewayKind.BIGMaster).ToString();
                        reader = _command.ExecuteReader();
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // For example, a row with ID 7, IP "gw-a" and PORT 6502 yields
                                // "... SET FG_HOST='gw-a',FG_PORT=6502 WHERE ID_FINALGATEWAY=7".
                                // The IF EXISTS test checks again for the IP column when the
                                // statement runs.
                                commands.Add("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS' AND COLUMN_NAME = 'IP') UPDATE GATEWAYS_RELATIONS SET FG_HOST='" + reader["IP"]?.ToString() + "',FG_PORT=" + reader["PORT"]?.ToString() + " WHERE ID_FINALGATEWAY=" + reader["ID"]?.ToString());
                            }
                        }
                        reader.Close();

                        for (int i = 0; i < commands.Count; i++)
                        {
                            _command.CommandText = commands[i];
                            _command.ExecuteNonQuery();
                        }
                        _hostRelationUpdated = true;
                    }
                    catch (Exception exUpdateHostRelation)
                    {
                        if (_bigLogger != null)
                            _bigLogger.LogException(exUpdateHostRelation, GetType().Name, nameof(UpdateBIGGatewaysDB), null);
                    }
                }
                finally
                {
                    // Runs whether or not the copy failed, so the reader is closed before the
                    // shared command is reused for the drop, and the list is empty again.
                    if ((reader != null) && (!reader.IsClosed)) reader.Close();
                    commands.Clear();
                }

                //delete previous IP column in Gateway table
                try
                {
                    // The drop runs only after the host/port copy succeeded, and any error it
                    // raises is swallowed so the remaining steps still run.
                    _command.CommandText = "IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'GATEWAYS' AND COLUMN_NAME = 'IP') ALTER TABLE GATEWAYS DROP COLUMN IP;";
                    if (_hostRelationUpdated)
                        _command.ExecuteNonQuery();
                }
                catch (Exception exDropIpPort) { }

                if (_bigLogger != null)
                    _bigLogger.Log(99, "- executing (if necessary) alter table ADDRESSES");
                // Changes RELATED_ADDRESSES to text when its current type differs. If the column
                // is missing, the subquery yields NULL, the comparison is not true, and nothing is
                // altered.
                _command.CommandText = @"IF (SELECT DATA_TYPE from INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ADDRESSES' AND COLUMN_NAME = 'RELATED_ADDRESSES') <> 'text' ALTER TABLE ADDRESSES ALTER COLUMN [RELATED_ADDRESSES] [text]";
                _command.ExecuteNonQuery();

                if (_bigLogger != null)
                    _bigLogger.Log(99, "- executing (if necessary) update table ADDRESSES (EIS to DPT)");
                // Rewrites old GATEWAYDATAFORMAT labels to newer numbered labels, one exact-match
                // UPDATE per old label. Doubled single quotes inside the literals stand for one
                // quote in the stored text. Rows that already hold a new label match none of the
                // WHERE clauses, so repeating these statements changes nothing. Two old labels
                // both map to '5.001 percentage (0..100%)'.
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '1.* 1-bit' WHERE GATEWAYDATAFORMAT = 'EIS 1 ''Switching'' (1 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '2.* 1-bit controlled' WHERE GATEWAYDATAFORMAT = 'EIS 8 ''Priority - control'' (2 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '3.* 3-bit controlled' WHERE GATEWAYDATAFORMAT = 'EIS 2 ''Dimming - control'' (4 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '4.* character' WHERE GATEWAYDATAFORMAT = 'EIS 13 ''EIB-ASCII-Char'' (8 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.001 percentage (0..100%)' WHERE GATEWAYDATAFORMAT = 'EIS 2 ''Dimming - value'' (8 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.001 percentage (0..100%)' WHERE GATEWAYDATAFORMAT = 'EIS 6 ''Scaling - percent'' (8 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.003 angle (degrees)' WHERE GATEWAYDATAFORMAT = 'EIS 6 ''Scaling - degree'' (8 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.799 percentage (0..100%) Melveto ByMe' WHERE GATEWAYDATAFORMAT = 'EIS 2 ''Dimming - value'' (8 Bit) MELVETO'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.798 percentage (0..100%) Melveto ConMelveto' WHERE GATEWAYDATAFORMAT = 'EIS 2 ''Dimming - value'' (8 Bit) MELVETO OLD'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '5.* 8-bit unsigned value' WHERE GATEWAYDATAFORMAT = 'EIS 14 ''8Bit Counter'' (8 Bit)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '8.* 2-byte signed value' WHERE GATEWAYDATAFORMAT = 'EIS 10 ''16Bit Counter'' (2 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '9.* 2-byte float value' WHERE GATEWAYDATAFORMAT = 'EIS 5 ''Value'' (2 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '10.001 time' WHERE GATEWAYDATAFORMAT = 'EIS 3 ''Time'' (3 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '11.001 date' WHERE GATEWAYDATAFORMAT = 'EIS 4 ''Date'' (3 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '13.* 4-byte signed value' WHERE GATEWAYDATAFORMAT = 'EIS 11 ''32Bit Counter'' (4 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '14.* 4-byte float' WHERE GATEWAYDATAFORMAT = 'EIS 9 ''Float value'' (4 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '15.000 entrance access' WHERE GATEWAYDATAFORMAT = 'EIS 12 ''Access'' (4 Byte)'"; 
                _command.ExecuteNonQuery();
                _command.CommandText = @"UPDATE ADDRESSES SET GATEWAYDATAFORMAT = '16.* character string' WHERE GATEWAYDATAFORMAT = 'EIS 15 ''Character String'' (14 Byte)'"; 
                _command.ExecuteNonQuery();

                // Closed here on success; the finally block handles every exit where the
                // connection is still open.
                _connection.Close();

                if (_bigLogger != null)
                    _bigLogger.Log(99, "Update BIGGateways DB executed.");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the method reports failure through its
                // false return value.
                _return = false;
                if (_bigLogger != null)
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, nameof(UpdateBIGGatewaysDB), ex.Message);
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed)) reader.Close();
                if ((_connection != null) && (_connection.State != ConnectionState.Closed)) _connection.Close();
            }

            return _return;
        }

        #endregion
    }
}

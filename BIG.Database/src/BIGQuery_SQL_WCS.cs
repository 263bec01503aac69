/*
 * Reads and maintains WCS widget data in SQL Server. This covers blind/shutter actuator, master
 * and placeholder stateboxes, the environments a template interface is tied to, and the category
 * 100 address functions that stateboxes point at. Each reader opens its own SqlConnection from
 * _connectionString, runs one text command, turns each reader row into an object, and closes the
 * reader and connection in finally, so no connection outlives a call. The ByWhereClause and ByID
 * helpers only build SQL text and pass it to the matching ByQuery method. Templates are
 * CUSTOM_INTERFACE rows with VIRTUAL = 1 whose ASSOCIATED_ROOMS holds a comma-separated list of
 * environment IDs, matched with LIKE patterns throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static.Enum;
using BIG.Database.WCS.DBClasses;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Runs Query unchanged and builds one WCSBlindShutterActuatorStateBox per row, giving the
        /// constructor the logger, this query object and the reader positioned on that row. The out
        /// list is created before the try, so callers always get a non-null list. It is empty when
        /// no rows came back or the command failed, and it holds the rows read so far if a
        /// constructor throws midway. Returns true only when the reader had at least one row; an
        /// empty result and an error both give false.
        /// </summary>
        public bool WCSGetBlindShutterActuatorStateBoxesByQuery(string Query, out List<WCSBlindShutterActuatorStateBox> BlindShutterActuatorStateBoxes)
        {
            bool Result = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader DataReader = null;
            BlindShutterActuatorStateBoxes = new List<WCSBlindShutterActuatorStateBox>();
            try
            {
                BlindShutterActuatorStateBoxes.Clear();
                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };

                // The connection opens only after the command is set up, so any failure from Open
                // onward lands in the catch and is logged together with the query text.
                conn.Open();
                cmd.CommandText = Query;
                DataReader = cmd.ExecuteReader();

                // Result is set only inside this branch, so a query that returns no rows leaves it
                // false even though nothing failed.
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        BlindShutterActuatorStateBoxes.Add(new WCSBlindShutterActuatorStateBox(_bigLogger, this, DataReader));
                    }

                    Result = true;
                }
            }
            catch (Exception err)
            {
                // The exception is logged with the class name, method name and SQL text, then
                // swallowed; the caller sees only the false result.
                _bigLogger?.LogException(err, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                // The reader is closed before the connection. It is still null if Open or
                // ExecuteReader threw, hence the null check.
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }

                // Runs in every outcome, so the connection is closed when the method returns,
                // whether rows were read, none were found or an exception was caught.
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Inserts the caller's condition after WHERE in a fixed SELECT that joins each statebox to
        /// its custom interface, device, device custom description and address function. A null or
        /// empty Where becomes 1 = 1, so the clause stays valid and every row matches. Where is
        /// copied into the SQL text unchanged, so it must use the bracketed table names of this
        /// query, for example [CUSTOM_INTERFACE].[ID_ENVIRONMENT] = 5.
        /// </summary>
        public bool WCSGetBlindShutterActuatorStateBoxesByWhereClause(string Where, bool OnlyVisible, out List<WCSBlindShutterActuatorStateBox> BlindShutterActuatorStateBoxes)
        {
            if (String.IsNullOrEmpty(Where))
            {
                Where = "1 = 1";
            }

            // The visibility test is appended with AND and no parentheses. A Where of "A OR B"
            // therefore becomes "A OR B AND ... VISIBLE = 1", which SQL reads as A OR (B AND
            // visible), so callers should parenthesize conditions that contain OR.
            if (OnlyVisible)
            {
                Where += " AND [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[VISIBLE] = 1 ";
            }

            // The INNER JOIN drops stateboxes whose custom interface row is missing. The LEFT
            // JOINs keep stateboxes without a device or function, leaving DEVICE_NAME,
            // PHYSICAL_ADDRESS or FUNCTION_NAME null. Only custom descriptions whose KEY is 0 are
            // joined.
            string QText = $@"
                SELECT 
                    [WCS_BLINDSHUTTERACTUATOR_STATEBOX].*, 
                    [DEVICES].[DESCRIPTION] AS DEVICE_NAME, 
                    [DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION] AS DEVICE_CUSTOM_NAME, 
                    [DEVICES].[PHYSICAL_ADDRESS],
	                [ADDRESS_FUNCTION].[NAME] AS FUNCTION_NAME
                FROM [WCS_BLINDSHUTTERACTUATOR_STATEBOX]
                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[ID_CUSTOM_INTERFACE]
                    LEFT JOIN [DEVICES] ON [DEVICES].[ID] = [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[ID_DEVICE]
                    LEFT JOIN [DEVICES_CUSTOM_DESCRIPTIONS] ON 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[ID_DEVICE] = [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[ID_DEVICE] AND 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 0
	                LEFT JOIN [ADDRESS_FUNCTION] ON [ADDRESS_FUNCTION].[ID] = [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[FUNCTION]
                WHERE {Where}";

            return WCSGetBlindShutterActuatorStateBoxesByQuery(QText, out BlindShutterActuatorStateBoxes);
        }

        /// <summary>
        /// Filters on the environment of the owning custom interface. IDEnvironment 7, for example,
        /// becomes the condition [CUSTOM_INTERFACE].[ID_ENVIRONMENT] = 7, which then passes through
        /// the where-clause builder above.
        /// </summary>
        public bool WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(int IDEnvironment, bool OnlyVisible, out List<WCSBlindShutterActuatorStateBox> BlindShutterActuatorStateBoxes)
        {
            return WCSGetBlindShutterActuatorStateBoxesByWhereClause($"[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {IDEnvironment}", OnlyVisible, out BlindShutterActuatorStateBoxes);
        }

        /// <summary>
        /// Same open, read and close pattern as the statebox reader above, but each row becomes a
        /// WCSBlindShutterActuatorStateBoxMaster. Returns true only when at least one row was read.
        /// </summary>
        public bool WCSGetBlindShutterActuatorStateBoxMastersByQuery(string Query, out List<WCSBlindShutterActuatorStateBoxMaster> BlindShutterActuatorStateBoxes)
        {
            bool Result = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader DataReader = null;
            BlindShutterActuatorStateBoxes = new List<WCSBlindShutterActuatorStateBoxMaster>();
            try
            {
                BlindShutterActuatorStateBoxes.Clear();
                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };

                conn.Open();
                cmd.CommandText = Query;
                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        BlindShutterActuatorStateBoxes.Add(new WCSBlindShutterActuatorStateBoxMaster(_bigLogger, this, DataReader));
                    }
                    Result = true;
                }
            }
            catch (Exception err)
            {
                _bigLogger?.LogException(err, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed) DataReader.Close();
                }

                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }

            return Result;
        }

        /// <summary>
        /// Selects master stateboxes through the custom interface they belong to. The master zone
        /// test sits in the join condition, so only interfaces of that zone contribute rows. SELECT
        /// * returns the columns of both tables, so a column name present in both tables appears
        /// twice in the reader.
        /// </summary>
        public bool WCSGetBlindShutterActuatorStateBoxMastersByIDMasterZone(int IDMasterZone, out List<WCSBlindShutterActuatorStateBoxMaster> BlindShutterActuatorStateBoxes)
        {
            string QText =
                "SELECT * FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER " +
                "INNER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID=WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER.ID_CUSTOM_INTERFACE AND CUSTOM_INTERFACE.ID_MASTERZONE=" + IDMasterZone.ToString();
            return WCSGetBlindShutterActuatorStateBoxMastersByQuery(QText, out BlindShutterActuatorStateBoxes);
        }

        /// <summary>
        /// Placeholder counterpart of the readers above: one WCSPlaceholderStateBox per row, true
        /// only when rows came back, and failures logged with the query text.
        /// </summary>
        public bool WCSGetPlaceholderStateBoxesByQuery(string Query, out List<WCSPlaceholderStateBox> StateBoxes)
        {
            bool Result = false;
            var conn = new SqlConnection();
            SqlDataReader DataReader = null;
            StateBoxes = new List<WCSPlaceholderStateBox>();
            try
            {
                StateBoxes.Clear();
                conn.ConnectionString = _connectionString;
                var cmd = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };

                conn.Open();
                cmd.CommandText = Query;
                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        StateBoxes.Add(new WCSPlaceholderStateBox(_bigLogger, this, DataReader));
                    }

                    Result = true;
                }
            }
            catch (Exception err)
            {
                _bigLogger?.LogException(err, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }

                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Unlike the blind/shutter variant there is no visibility option and no device joins; only
        /// the function name is added. A null or empty Where selects every placeholder statebox
        /// whose custom interface row exists.
        /// </summary>
        public bool WCSGetPlaceholderStateBoxesByWhereClause(string Where, out List<WCSPlaceholderStateBox> StateBoxes)
        {
            if (String.IsNullOrEmpty(Where))
            {
                Where = "1 = 1";
            }

            string QText = $@"
                SELECT 
                    [WCS_PLACEHOLDER_STATEBOX].*,
	                [ADDRESS_FUNCTION].[NAME] AS FUNCTION_NAME
                FROM [WCS_PLACEHOLDER_STATEBOX]
                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_PLACEHOLDER_STATEBOX].[ID_CUSTOM_INTERFACE]
	                LEFT JOIN [ADDRESS_FUNCTION] ON [ADDRESS_FUNCTION].[ID] = [WCS_PLACEHOLDER_STATEBOX].[FUNCTION]
                WHERE {Where}";

            return WCSGetPlaceholderStateBoxesByQuery(QText, out StateBoxes);
        }

        /// <summary>
        /// Limits placeholders to interfaces in one environment, using the same path from raw
        /// condition to full query.
        /// </summary>
        public bool WCSGetPlaceholderStateBoxesByIDEnvironment(int IDEnvironment, out List<WCSPlaceholderStateBox> StateBoxes)
        {
            return WCSGetPlaceholderStateBoxesByWhereClause($"[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {IDEnvironment}", out StateBoxes);
        }

        /// <summary>
        /// Returns the ENVIRONMENT rows named in a template's ASSOCIATED_ROOMS list. A positive
        /// IDCustomInterface limits the match to that interface. Zero or a negative value matches
        /// the lists of every interface with virtual = 1, and the query has no DISTINCT, so an
        /// environment named by several templates comes back once per template.
        /// </summary>
        public bool WCSGetAssociatedEnvironmentsByTemplate(int IDCustomInterface, out List<Classes.BIGEnvironmentDB> AssociatedEnvironments)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader DataReader = null;
            AssociatedEnvironments = new List<Classes.BIGEnvironmentDB>();
            try
            {
                AssociatedEnvironments.Clear();
                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                // The four LIKE tests match the ID as the first, middle, last or only item of the
                // comma list. For a list 3,12,7 and e.ID 12, the pattern %,12,% matches. For e.ID
                // 1 no pattern matches, because each one needs a comma or a string edge right next
                // to the digits.
                if (IDCustomInterface > 0)
                {
                    cmd.CommandText = "SELECT e.* FROM ENVIRONMENT e, CUSTOM_INTERFACE ci " +
                                      "WHERE (" +
                                      "ci.ASSOCIATED_ROOMS LIKE CAST(e.ID AS NVARCHAR(10)) + ',%' OR " +
                                      "ci.ASSOCIATED_ROOMS LIKE '%,' + CAST(e.ID AS NVARCHAR(10)) + ',%' OR " +
                                      "ci.ASSOCIATED_ROOMS LIKE '%,' + CAST(e.ID AS NVARCHAR(10)) OR " +
                                      "ci.ASSOCIATED_ROOMS LIKE CAST(e.ID AS NVARCHAR(10))" +
                                      $") AND ci.ID = '{IDCustomInterface}'";
                }
                else
                {
                    cmd.CommandText = @"SELECT e.* FROM ENVIRONMENT e, CUSTOM_INTERFACE ci WHERE (
                                      ci.ASSOCIATED_ROOMS LIKE CAST(e.ID AS NVARCHAR(10)) + ',%' OR 
                                      ci.ASSOCIATED_ROOMS LIKE '%,' + CAST(e.ID AS NVARCHAR(10)) + ',%' OR 
                                      ci.ASSOCIATED_ROOMS LIKE '%,' + CAST(e.ID AS NVARCHAR(10)) OR 
                                      ci.ASSOCIATED_ROOMS LIKE CAST(e.ID AS NVARCHAR(10))
                                     ) AND ci.virtual = 1";
                }

                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // EnvironmentData is called once per Read, while the reader sits on the
                        // current row, and its result is appended in reader order.
                        AssociatedEnvironments.Add(EnvironmentData(ref DataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                // On success the reader and connection are closed here. The finally block closes
                // them again only if this point was not reached, because its IsClosed and State
                // checks skip objects that are already closed.
                DataReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Passes only ex.Message to the logger and returns false, so a failed query looks
                // the same to the caller as an environment list that is simply empty.
                if (_bigLogger != null) { _bigLogger.Log(99, this.GetType().Name, "GetWCSAssociatedEnvironmentsByTemplate", ex.Message); }
                retVal = false;
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Passes -1 as the template, which fails the IdTemplate &gt;= 0 test in the method it
        /// calls, so functions are collected across all templates.
        /// </summary>
        public bool WCSGetStateboxFunctionsByWidgetKind(MelvetoWCS_WidgetKind Kind, out List<Classes.BIGAddressFunctionDB> Functions, bool onlyVisible = false)
        {
            return WCSGetStateboxFunctionsByTemplateAndWidgetKind(-1, Kind, out Functions, onlyVisible);
        }

        /// <summary>
        /// Lists the distinct category 100 address functions used by stateboxes in the table that
        /// Kind selects. Only stateboxes count whose custom interface is a template itself or lies
        /// in an environment listed in a template's ASSOCIATED_ROOMS. An IdTemplate of 0 or more
        /// limits this to that one template; onlyVisible keeps only stateboxes with VISIBLE = 1.
        /// </summary>
        public bool WCSGetStateboxFunctionsByTemplateAndWidgetKind(int IdTemplate, MelvetoWCS_WidgetKind Kind, out List<Classes.BIGAddressFunctionDB> Functions, bool onlyVisible = false)
        {
            bool retVal = false;
            string tableName = "";
            string whereclause = "";
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader DataReader = null;
            Functions = new List<Classes.BIGAddressFunctionDB>();
            try
            {
                // Each filter starts with AND and ends with a space, so the filters chain after
                // the fixed af.ID_CATEGORY = 100 test. IdTemplate 4 with onlyVisible gives "AND
                // templates.ID = 4 AND sb.VISIBLE = 1 ".
                if (IdTemplate >= 0)
                    whereclause += $"AND templates.ID = {IdTemplate} ";
                if (onlyVisible)
                    whereclause += "AND sb.VISIBLE = 1 ";

                Functions.Clear();
                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                // Maps the widget kind to its statebox table. There is no default, so any other
                // Kind leaves tableName empty, the generated JOIN names no table, and the command
                // fails into the catch, returning false with an empty list.
                switch (Kind)
                {
                    case MelvetoWCS_WidgetKind.DALIGateway:
                        tableName = "WCS_DALIGATEWAY_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.ShutterActuatorState:
                        tableName = "WCS_BLINDSHUTTERACTUATOR_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.Thermostat:
                        tableName = "WCS_THERMOSTAT_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.State:
                        tableName = "WCS_STATEBOX";
                        break;
                }
                // A template is accepted when it is the statebox's own interface, or when its
                // ASSOCIATED_ROOMS equals the interface's environment ID or holds that ID as the
                // first, middle or last comma item. DISTINCT collapses a function reached through
                // several stateboxes or templates into one row.
                cmd.CommandText = $@"SELECT DISTINCT af.* 
                                        FROM ADDRESS_FUNCTION af
	                                        INNER JOIN {tableName} sb ON sb.[FUNCTION] = af.ID
	                                        INNER JOIN CUSTOM_INTERFACE ci ON ci.ID = sb.ID_CUSTOM_INTERFACE
	                                        INNER JOIN CUSTOM_INTERFACE templates ON templates.VIRTUAL = 1 AND (
		                                        ci.ID = templates.ID OR templates.ASSOCIATED_ROOMS = CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) OR(
			                                        templates.ASSOCIATED_ROOMS LIKE CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) + ',%' OR
			                                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) + ',%' OR
			                                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), ci.ID_ENVIRONMENT)
		                                        )
	                                        )
                                        WHERE af.ID_CATEGORY = 100 {whereclause}";
                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Functions.Add(AddressFunctionData(ref DataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                DataReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) { _bigLogger.Log(99, this.GetType().Name, "GetWCSStateboxFunctionsByTemplate", ex.Message); }
                retVal = false;
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a map from template ID to the category 100 functions used by stateboxes in Kind's
        /// table that the template covers. It uses the same template join as the method above, but
        /// over every template at once. A function shared by two templates appears in both lists.
        /// The table mapping again has no default, so an unlisted Kind makes the query fail and the
        /// method returns false with an empty dictionary.
        /// </summary>
        public bool WCSGetTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind(MelvetoWCS_WidgetKind Kind, out Dictionary<int, List<Classes.BIGAddressFunctionDB>> TemplateFunctions)
        {
            bool retVal = false;
            string tableName = "";
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader DataReader = null;
            TemplateFunctions = new Dictionary<int, List<Classes.BIGAddressFunctionDB>>();
            try
            {
                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                switch (Kind)
                {
                    case MelvetoWCS_WidgetKind.DALIGateway:
                        tableName = "WCS_DALIGATEWAY_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.ShutterActuatorState:
                        tableName = "WCS_BLINDSHUTTERACTUATOR_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.Thermostat:
                        tableName = "WCS_THERMOSTAT_STATEBOX";
                        break;
                    case MelvetoWCS_WidgetKind.State:
                        tableName = "WCS_STATEBOX";
                        break;
                }
                // DISTINCT now applies to the template and function together, so a function
                // repeats only across templates. The ORDER BY delivers the rows of one template as
                // a run, with functions in rising ID order.
                cmd.CommandText = $@"SELECT DISTINCT templates.ID AS 'ID_TEMPLATE', af.* 
                                        FROM ADDRESS_FUNCTION af
	                                        INNER JOIN {tableName} sb ON sb.[FUNCTION] = af.ID
	                                        INNER JOIN CUSTOM_INTERFACE ci ON ci.ID = sb.ID_CUSTOM_INTERFACE
	                                        INNER JOIN CUSTOM_INTERFACE templates ON templates.VIRTUAL = 1 AND (
		                                        ci.ID = templates.ID OR templates.ASSOCIATED_ROOMS = CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) OR(
			                                        templates.ASSOCIATED_ROOMS LIKE CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) + ',%' OR
			                                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), ci.ID_ENVIRONMENT) + ',%' OR
			                                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), ci.ID_ENVIRONMENT)
		                                        )
	                                        )
                                        WHERE af.ID_CATEGORY = 100
                                        ORDER BY templates.ID ASC, af.ID ASC";
                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // A row with a null ID_TEMPLATE is skipped instead of failing the
                        // conversion; the key is read through ToString and Convert.ToInt32.
                        if (!DBNull.Value.Equals(DataReader["ID_TEMPLATE"]))
                        {
                            int key = Convert.ToInt32(DataReader["ID_TEMPLATE"].ToString());
                            // The first row for a template creates its list and later rows append
                            // to it, so each list keeps the query's af.ID order.
                            if (!TemplateFunctions.ContainsKey(key))
                                TemplateFunctions.Add(key, new List<Classes.BIGAddressFunctionDB>());

                            TemplateFunctions[key].Add(AddressFunctionData(ref DataReader));
                        }
                    }
                    // True once any row was read, even if every row had a null template and the
                    // dictionary stayed empty.
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                DataReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) { _bigLogger.Log(99, this.GetType().Name, "GetWCSTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind", ex.Message); }
                retVal = false;
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Deletes category 100 address functions that no statebox in the four WCS statebox tables
        /// references through [FUNCTION], and returns what ExecuteNonQueryRequest reports.
        /// Functions of other categories are never touched by this statement.
        /// </summary>
        public bool WCSClearUnusedStateboxFunctions()
        {
            bool retVal = false;

            retVal = ExecuteNonQueryRequest($@"
                        DELETE FROM ADDRESS_FUNCTION
                        WHERE ID_CATEGORY = 100 AND 
	                        NOT EXISTS (SELECT * FROM WCS_STATEBOX WHERE WCS_STATEBOX.[FUNCTION] = ADDRESS_FUNCTION.ID) AND
	                        NOT EXISTS (SELECT * FROM WCS_THERMOSTAT_STATEBOX WHERE WCS_THERMOSTAT_STATEBOX.[FUNCTION] = ADDRESS_FUNCTION.ID) AND
	                        NOT EXISTS (SELECT * FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE WCS_BLINDSHUTTERACTUATOR_STATEBOX.[FUNCTION] = ADDRESS_FUNCTION.ID) AND
	                        NOT EXISTS (SELECT * FROM WCS_DALIGATEWAY_STATEBOX WHERE WCS_DALIGATEWAY_STATEBOX.[FUNCTION] = ADDRESS_FUNCTION.ID);", 30);

            return retVal;
        }

        /// <summary>
        /// Builds a pivot table with one row per custom interface that a template covers. The
        /// columns are its interface ID, environment ID and room name, then a _Command and a _State
        /// column for each visible State-kind function, then the template ID and description. Cells
        /// are filled from WCS_STATEBOX addresses, and a function column stays null when the
        /// interface has no statebox for it. An IdTemplate below 0 covers all templates. Returns
        /// false only on an exception; an empty result still returns true.
        /// </summary>
        public bool WCSGetAddressFunctionRelationsOnCustomInterface(int IdTemplate, out DataTable Result)
        {
            var retVal = true;
            string whereclause = "";
            Result = new DataTable();

            try
            {
                var functions = new List<Classes.BIGAddressFunctionDB>();
                // The same IdTemplate also goes to the function lookup below, so the function
                // columns and the data rows are limited to the same template.
                if (IdTemplate >= 0)
                {
                    whereclause = $"WHERE templates.ID = {IdTemplate}";
                }
                // The return value is ignored. If no functions are found or the lookup fails,
                // functions is empty, the table gets only the five fixed columns, and every
                // statebox address is dropped in the fill loop.
                WCSGetStateboxFunctionsByTemplateAndWidgetKind(IdTemplate, MelvetoWCS_WidgetKind.State, out functions, true);

                //working data
                var idCustomInterfaceColumn = new DataColumn();
                // Type.GetType("System.String") resolves to the string type, so every column holds
                // text, including IDs that the query returns as integers.
                idCustomInterfaceColumn.DataType = System.Type.GetType("System.String");
                idCustomInterfaceColumn.ColumnName = "ID_CI";
                Result.Columns.Add(idCustomInterfaceColumn);

                var idEnvironmentColumn = new DataColumn();
                idEnvironmentColumn.DataType = System.Type.GetType("System.String");
                idEnvironmentColumn.ColumnName = "ID_ENVIRONMENT";
                Result.Columns.Add(idEnvironmentColumn);

                var environmentNameColumn = new DataColumn();
                environmentNameColumn.DataType = System.Type.GetType("System.String");
                environmentNameColumn.ColumnName = "N_ROOM";
                Result.Columns.Add(environmentNameColumn);

                // Column names come from the function ID: function 42 yields 42_Command and
                // 42_State. The fill loop rebuilds the same names from FUNCTION_ADDRESS to find
                // them.
                foreach (Classes.BIGAddressFunctionDB AddressFunction in functions)
                {
                    var cmdColumn = new DataColumn();
                    cmdColumn.DataType = System.Type.GetType("System.String");
                    cmdColumn.ColumnName = AddressFunction.ID.ToString() + "_Command";
                    Result.Columns.Add(cmdColumn);

                    var stateColumn = new DataColumn();
                    stateColumn.DataType = System.Type.GetType("System.String");
                    stateColumn.ColumnName = AddressFunction.ID.ToString() + "_State";
                    Result.Columns.Add(stateColumn);
                }

                var templateIdColumn = new DataColumn();
                templateIdColumn.DataType = System.Type.GetType("System.String");
                templateIdColumn.ColumnName = "ID_TEMPLATE";
                // The template columns follow the function columns, so their position in the table
                // depends on how many functions were found.
                Result.Columns.Add(templateIdColumn);

                var templateDescColumn = new DataColumn();
                templateDescColumn.DataType = System.Type.GetType("System.String");
                templateDescColumn.ColumnName = "TEMP_DESC";
                Result.Columns.Add(templateDescColumn);

                // Yields one row per combination of interface, matching template and statebox. The
                // LEFT JOIN keeps interfaces without stateboxes, and ISNULL(..., -1) > 0 excludes
                // stateboxes whose function is null or not positive. Stateboxes are not filtered
                // by VISIBLE here, so only those whose function got a column are written below.
                DataTable data = LoadRowsOfQuery(
                    $@"
                        SELECT 
                            templates.ID AS ID_TEMPLATE, 
                            templates.TEMPLATE_DESCRIPTION AS TEMP_DESC, 
                            CUSTOM_INTERFACE.ID as ID_CI, 
                            ENVIRONMENT.ID AS ID_ENVIRONMENT, 
                            ENVIRONMENT.N_ROOM, 
                            WCS_STATEBOX.ADDRESS_COMMAND, 
                            WCS_STATEBOX.ADDRESS_STATE,  
                            WCS_STATEBOX.[FUNCTION] AS FUNCTION_ADDRESS
                        FROM CUSTOM_INTERFACE
                        INNER JOIN ENVIRONMENT ON CUSTOM_INTERFACE.ID_ENVIRONMENT = ENVIRONMENT.ID
                        LEFT JOIN WCS_STATEBOX ON WCS_STATEBOX.ID_CUSTOM_INTERFACE = CUSTOM_INTERFACE.ID AND ISNULL(WCS_STATEBOX.[FUNCTION], -1) > 0
                        INNER JOIN CUSTOM_INTERFACE templates ON templates.VIRTUAL = 1 AND (
		                        CUSTOM_INTERFACE.ID = templates.ID OR templates.ASSOCIATED_ROOMS = CONVERT(nvarchar(30), CUSTOM_INTERFACE.ID_ENVIRONMENT) OR(
			                        templates.ASSOCIATED_ROOMS LIKE CONVERT(nvarchar(30), CUSTOM_INTERFACE.ID_ENVIRONMENT) + ',%' OR
			                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), CUSTOM_INTERFACE.ID_ENVIRONMENT) + ',%' OR
			                        templates.ASSOCIATED_ROOMS LIKE '%,' + CONVERT(nvarchar(30), CUSTOM_INTERFACE.ID_ENVIRONMENT)
		                        )
	                        )
                        {whereclause}
                        ORDER BY N_ROOM, CUSTOM_INTERFACE.ID");

               
                // nextRow starts empty; its null ID_CI marks that no input row has been taken yet.
                var nextRow = Result.NewRow();
                // Rows arrive ordered by N_ROOM, and a new output row starts whenever ID_CI
                // differs from the previous row's. Rows of one custom interface must therefore
                // come out next to each other. The secondary sort on the interface ID keeps them
                // together even when several interfaces share a room name.
                foreach (DataRow row in data.AsEnumerable())
                {
                    //preparo le prime colonne
                    if (nextRow.IsNull("ID_CI") || nextRow["ID_CI"].ToString().CompareTo("") == 0)
                    {
                        // Only the very first input row reaches this branch. Later rows either
                        // match the current ID_CI or start a new row in the branch below.
                        nextRow["ID_CI"] = row["ID_CI"];
                        nextRow["ID_ENVIRONMENT"] = row["ID_ENVIRONMENT"];
                        nextRow["N_ROOM"] = row["N_ROOM"];
                        nextRow["ID_TEMPLATE"] = row["ID_TEMPLATE"];
                        nextRow["TEMP_DESC"] = row["TEMP_DESC"];
                    }
                    else if (nextRow["ID_CI"].ToString().CompareTo(row["ID_CI"].ToString()) != 0)
                    {
                        //se il nuovo interfaccia e' diverso dalla riga corrente allora salvo la riga corrente
                        Result.Rows.Add(nextRow);
                        // The header cells come from the first input row of each interface. When
                        // an interface matches several templates, its rows merge into one output
                        // row that keeps whichever template arrived first.
                        nextRow = Result.NewRow();
                        nextRow["ID_CI"] = row["ID_CI"];
                        nextRow["ID_ENVIRONMENT"] = row["ID_ENVIRONMENT"];
                        nextRow["N_ROOM"] = row["N_ROOM"];
                        nextRow["ID_TEMPLATE"] = row["ID_TEMPLATE"];
                        nextRow["TEMP_DESC"] = row["TEMP_DESC"];
                    }

                    // An interface with no statebox rows still gets its output row, with every
                    // function cell left null.
                    if (!row.IsNull("FUNCTION_ADDRESS"))
                    {
                        string column;
                        if (!row.IsNull("ADDRESS_COMMAND"))
                        {
                            // For example, FUNCTION_ADDRESS 42 with a command address fills
                            // 42_Command. A later input row with the same function for the same
                            // interface overwrites that cell.
                            column = $"{row["FUNCTION_ADDRESS"]}_Command";
                            if (Result.Columns.Contains(column))
                            {
                                nextRow[column] = row["ADDRESS_COMMAND"];
                            }
                        }

                        if (!row.IsNull("ADDRESS_STATE"))
                        {
                            column = $"{row["FUNCTION_ADDRESS"]}_State";
                            if (Result.Columns.Contains(column))
                            {
                                nextRow[column] = row["ADDRESS_STATE"];
                            }
                        }
                    }
                }
                // Adds the last pending row, because the loop only adds a row when the next
                // interface begins. With no input rows this still appends one row whose cells are
                // all null.
                Result.Rows.Add(nextRow);
            }
            catch (Exception e)
            {
                // Returns false after logging, and Result may already hold the columns and some
                // rows built before the failure.
                _bigLogger?.LogException(e);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Lists the category 100 address functions that any statebox on the given custom interface
        /// uses, across the four WCS statebox tables. UNION removes duplicate interface-function
        /// pairs across the tables, so a function used by several stateboxes of one interface
        /// appears once. Returns true only when at least one function was found.
        /// </summary>
        public bool GetWCSAddressFunctionByIdCustomInterface(int IDCustomInterface, out List<Classes.BIGAddressFunctionDB> AddressesFunctions)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader DataReader = null;
            AddressesFunctions = new List<Classes.BIGAddressFunctionDB>();

            try
            {
                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                // string.Format puts the integer IDCustomInterface into {0}, the only format item
                // in the text.
                cmd.CommandText = string.Format(@"
                    SELECT ADDRESS_FUNCTION.*
                    FROM ADDRESS_FUNCTION INNER JOIN (
	                    SELECT ID_CUSTOM_INTERFACE, [FUNCTION]
	                    FROM [WCS_STATEBOX]

	                    UNION

	                    SELECT ID_CUSTOM_INTERFACE, [FUNCTION]
	                    FROM [WCS_THERMOSTAT_STATEBOX]

	                    UNION

	                    SELECT ID_CUSTOM_INTERFACE, [FUNCTION]
	                    FROM [WCS_DALIGATEWAY_STATEBOX]

	                    UNION

	                    SELECT ID_CUSTOM_INTERFACE, [FUNCTION]
	                    FROM [WCS_BLINDSHUTTERACTUATOR_STATEBOX]
	                ) AS t ON ADDRESS_FUNCTION.ID = t.[FUNCTION]
                    WHERE t.ID_CUSTOM_INTERFACE = {0} AND ADDRESS_FUNCTION.ID_CATEGORY = 100", IDCustomInterface);
                DataReader = cmd.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        AddressesFunctions.Add(AddressFunctionData(ref DataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                // Closing here on success leaves the finally block's checks with nothing to do. If
                // an exception skips these lines, the finally block closes whatever is still open.
                DataReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Logs only the message and returns false, the same result as an interface that
                // uses no category 100 functions.
                if (_bigLogger != null) { _bigLogger.Log(99, this.GetType().Name, "GetWCSAddressFunctionByIdCustomInterface, exception: ", ex.Message); }
                retVal = false;
            }
            finally
            {
                if (DataReader != null)
                {
                    if (!DataReader.IsClosed)
                    {
                        DataReader.Close();
                    }
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return retVal;
        }
    }
}

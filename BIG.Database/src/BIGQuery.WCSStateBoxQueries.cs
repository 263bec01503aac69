/*
 * Reads and writes the SQL Server tables behind the WCS widget layout: it logs gateway events,
 * checks whether a thermostat is visible, computes where a new widget goes, and loads state boxes
 * from the environment and master tables. The loaders form a chain. A ByIDEnvironment or
 * ByIDMasterZone method builds a condition or a full query. For environment tables, a WhereClause
 * method wraps that condition in a fixed SELECT with joins. A ByQuery method then opens its own
 * connection, runs the text and builds one object per row from the open reader. Each method that
 * opens a connection closes its reader and connection in finally. Exceptions caught there go to
 * _bigLogger and come back as a false return.
 */
using BIG.Database.WCS.DBClasses;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Appends one row to LOG_GATEWAYS, stamped with the server's GETDATE() and an empty
        /// USERNAME, and returns true only once the insert has run without an exception. The two
        /// strings go in as parameters, while the three enum values are formatted straight into the
        /// SQL text. A null InstanceGUID or GatewayName is stored as an empty string rather than
        /// NULL.
        /// </summary>
        public bool InsertIntoLogGateways(
            string InstanceGUID, string GatewayName, LogGatewaySuccessFailed SuccessFailed, LogGatewayEventKind EventKind, GatewayStatus Status)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand();
                // A CommandTimeout of 0 lets the insert wait without limit instead of stopping at
                // the default time-out.
                comm.CommandTimeout = 0;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // SuccessFailed is cast to int, passed through Conversion.GetBoolFromObjectValue,
                // and the result is written inside quotes as a literal; EventKind and Status are
                // written as bare integers.
                comm.CommandText = string.Format(
                    @"
                    INSERT INTO LOG_GATEWAYS(
                        [INSTANCEGUID], [GATEWAYNAME], 
                        [SUCCESSFAILED], [EVENTKIND], 
                        [TIMESTAMP], [USERNAME], [STATUS]
                    ) VALUES (
                        @INSTANCEGUID, @GATEWAYNAME, 
                        '{0}', {1}, 
                        GETDATE(), '', {2}
                    )"
                    , Conversion.GetBoolFromObjectValue((int)SuccessFailed)
                    , (int)EventKind
                    , (int)Status);
                comm.Parameters.AddWithValue("@INSTANCEGUID", InstanceGUID ?? string.Empty);
                comm.Parameters.AddWithValue("@GATEWAYNAME", GatewayName ?? string.Empty);
                comm.ExecuteNonQuery();

                ret = true;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed Open, is logged and swallowed here, so the
                // caller only sees ret still false.
                _bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                // Close runs even when Open failed; SqlConnection.Close does not throw on a
                // connection that is already closed.
                conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Returns false only when a matching WCS_THERMOSTAT_STATEBOX row, found through the
        /// CUSTOM_INTERFACE of IDEnvironment, has Visible 0. The UNION adds a constant row with
        /// Visible 1, so a thermostat with no row gives MIN(1) = 1, true, while a stored 0 gives
        /// MIN(0, 1) = 0, false. Single quotes in Thermostat are doubled so the value stays inside
        /// its SQL string literal.
        /// </summary>
        public bool WCS_IsThermostat_Visible(int IDEnvironment, int IDDevice, string Thermostat)
        {
            return Convert.ToInt32(GetScalarRequestValue(
                @"SELECT MIN(Visible) FROM (" +
                @"SELECT Visible FROM [WCS_THERMOSTAT_STATEBOX] WHERE ID_DEVICE=" 
                + IDDevice.ToString() + @" AND AB_THERMOSTAT='" + Thermostat?.Replace("'", "''") 
                + @"' AND ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" 
                + IDEnvironment.ToString() + @") UNION SELECT 1 AS Visible) AS T_VISIBLE"))> 0;
        }

        /// <summary>
        /// Proposes the top-left pixel for a new widget of WidgetKind inside a container
        /// ContainerWidth wide, based on the widget placed last on the interface. X and Y start at
        /// the 4-pixel padding, so an interface with no widgets yields (4, 4) and true. On an
        /// exception they keep those starting values, but the method returns false.
        /// </summary>
        public bool WCSGetWidgetPoint(int IDCustomInterface, int ContainerWidth, int WidgetWidth, MelvetoWCS_WidgetKind WidgetKind, bool CheckOnlyVisible, out int X, out int Y)
        {
            int X_PADDING = 4;
            int Y_PADDING = 4;

            X = X_PADDING;
            Y = Y_PADDING;

            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;

            try
            {
                conn.ConnectionString = _connectionString;
                comm = new SqlCommand();
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // With CheckOnlyVisible set, hidden widgets take no part in finding the last row,
                // so placement is worked out from visible widgets alone.
                string WhereVisible = "";
                if (CheckOnlyVisible)
                {
                    WhereVisible = "VISIBLE=1 AND ";
                }

                // The IF picks the table set. A CUSTOM_INTERFACE with ID_ENVIRONMENT above 0 uses
                // the environment tables. Anything else, including a NULL ID_ENVIRONMENT or a
                // missing interface, falls to the ELSE branch and the _MASTER tables. In each
                // branch, each of the four widget tables keeps only the rows whose TOP equals the
                // largest TOP on the interface and tags them with a KIND. The union is then sorted
                // by TOP and LEFT descending, so TOP(1) is the right-most widget of the lowest row
                // across all four kinds.
                comm.CommandText =
                    //Carico il custom interface
                    "IF (" +
                        "SELECT ID_ENVIRONMENT FROM CUSTOM_INTERFACE WHERE ID=" + IDCustomInterface.ToString()
                    + ") > 0 " +  
                        //Controllo se è un device environment
                        "SELECT TOP(1) [LEFT],[WIDTH],[TOP],[HEIGHT],KIND FROM (" +
                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Device).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_STATEBOX WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_ENV_DEV WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Thermostat).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_THERMOSTAT_STATEBOX WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_ENV_THERMO WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Dali).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_DALIGATEWAY_STATEBOX WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_ENV_DALI WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Actuator).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_ENV_ACTUATOR WHERE [TOP] = MAX_TOP " +

                        ") AS T_ENV " +
                        "ORDER BY [TOP] DESC, [LEFT] DESC " +
                    "ELSE " +
                        //Controllo se è un master-page environment
                        "SELECT TOP(1) [LEFT],[WIDTH],[TOP],[HEIGHT],KIND FROM (" +
                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Device).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_STATEBOX_MASTER WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_MASTER_DEV WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Thermostat).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_THERMOSTAT_STATEBOX_MASTER WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_MASTER_THERMO WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Dali).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_DALIGATEWAY_STATEBOX_MASTER WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_MASTER_DALI WHERE [TOP] = MAX_TOP " +

                            "UNION " +

                            "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT]," + ((int)MelvetoWCS_WidgetKind.Actuator).ToString() + " AS KIND FROM (" +
                                "SELECT [TOP],[LEFT],[WIDTH],[HEIGHT],MAX([TOP]) OVER (PARTITION BY ID_CUSTOM_INTERFACE) MAX_TOP FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER WHERE " + WhereVisible + " ID_CUSTOM_INTERFACE=" + IDCustomInterface.ToString() +
                            ") AS T_MASTER_ACTUATOR WHERE [TOP] = MAX_TOP " +

                        ") AS T_MASTER " +
                        "ORDER BY [TOP] DESC, [LEFT] DESC;"
                ;

                // Columns are read by name, so their order in the SELECT list does not matter;
                // TOP(1) means at most one row can be read.
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    rdr.Read();
                    int currTop = Convert.ToInt32(rdr["TOP"]);
                    int currHeight = Convert.ToInt32(rdr["HEIGHT"]);

                    // A widget may be appended on the same row only when the last widget is of the
                    // requested kind; a different kind always starts a new row below it.
                    if (Convert.ToInt32(rdr["KIND"]) == (int)WidgetKind)
                    {
                        int currLeft = Convert.ToInt32(rdr["LEFT"]);
                        int currWidth = Convert.ToInt32(rdr["WIDTH"]);

                        // The widget fits when the container is strictly wider than the right edge
                        // it would reach. Take ContainerWidth 800 and a last widget at LEFT 300,
                        // WIDTH 200. A 250-wide widget needs 300 + 200 + 4 + 250 = 754, so it fits
                        // at X = 504 with the same Y. A 300-wide widget needs 804 and wraps.
                        if (ContainerWidth > currLeft + currWidth + X_PADDING + WidgetWidth)
                        {
                            X = currLeft + currWidth + X_PADDING;
                            Y = currTop;
                        }
                        else
                        {
                            X = X_PADDING;
                            // Wrapping restarts at the left padding just below the chosen widget,
                            // using that widget's own height: for TOP 100 and HEIGHT 60 the new Y
                            // is 100 + 60 + 4 = 164.
                            Y = currTop + currHeight + Y_PADDING;
                        }
                    }
                    else
                    {
                        X = X_PADDING;
                        Y = currTop + currHeight + Y_PADDING;
                    }
                }

                ret = true;
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, "IDCustomInterface = " + IDCustomInterface.ToString());
            }
            finally
            {
                // The reader is closed before its connection, and the null and state checks let
                // this cleanup run after a failure at any earlier step.
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Runs any SELECT text as given and turns each row into a WCSStateBox built from the
        /// current reader row. Returns true only when at least one row came back. An empty result
        /// gives false with an empty list. An exception gives false with whatever boxes were built
        /// before it. The out list is assigned before the try, so it is never null on return.
        /// </summary>
        public bool WCSGetStateBoxesByQuery(string Query, out List<WCSStateBox> StateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            StateBoxes = new List<WCSStateBox>();

            try
            {
                StateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        StateBoxes.Add(new WCSStateBox(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // The failing query text is passed to the log as context, which shows exactly
                // which condition a caller built.
                _bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Wraps a caller-supplied SQL condition in a fixed SELECT over WCS_STATEBOX. Where is
        /// pasted into the text unchanged, so it must be valid T-SQL. It may refer to the names
        /// this query uses, such as [CUSTOM_INTERFACE] or [WCS_STATEBOX].
        /// </summary>
        public bool WCSGetStateBoxesByWhereClause(string Where, bool OnlyVisible, out List<WCSStateBox> StateBoxes)
        {
            // An empty or null condition becomes 1 = 1, so the AND appended for OnlyVisible still
            // forms valid SQL, and without OnlyVisible every state box is returned.
            if (string.IsNullOrEmpty(Where))
                Where = "1 = 1";
            if (OnlyVisible)
                Where += " AND [WCS_STATEBOX].[VISIBLE] = 1 ";

            // The INNER JOIN drops state boxes whose ID_CUSTOM_INTERFACE has no CUSTOM_INTERFACE
            // row. The LEFT JOINs keep a box whose addresses, images or function are missing,
            // leaving the aliased columns NULL. Address names match on both INSTANCEGUID and
            // address, so an equal address under another instance is not picked up.
            string Query = @"
                SELECT 
                    [WCS_STATEBOX].*, 
                    [ADDRESS_COMMAND].[NAME] AS ADDRESS_COMMAND_NAME,
                    [ADDRESS_STATE].[NAME] AS ADDRESS_STATE_NAME, 
                    [IMAGE_ON].[IMAGE] AS IMAGE_ON, 
                    [IMAGE_OFF].[IMAGE] AS IMAGE_OFF,
	                [ADDRESS_FUNCTION].[NAME] AS FUNCTION_NAME
                FROM [WCS_STATEBOX]
                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_STATEBOX].[ID_CUSTOM_INTERFACE]
                    LEFT JOIN [ADDRESSES] AS ADDRESS_COMMAND ON 
                        ADDRESS_COMMAND.[INSTANCEGUID] = [WCS_STATEBOX].[INSTANCEGUID] AND 
                        ADDRESS_COMMAND.[ADDRESS] = [WCS_STATEBOX].[ADDRESS_COMMAND]
                    LEFT JOIN [ADDRESSES] AS ADDRESS_STATE ON 
                        ADDRESS_STATE.[INSTANCEGUID] = [WCS_STATEBOX].[INSTANCEGUID] AND 
                        ADDRESS_STATE.[ADDRESS] = [WCS_STATEBOX].[ADDRESS_STATE]
                    LEFT JOIN [IMAGES] AS IMAGE_ON ON IMAGE_ON.[ID] = [WCS_STATEBOX].[ID_IMAGE_ON]
                    LEFT JOIN [IMAGES] AS IMAGE_OFF ON IMAGE_OFF.[ID] = [WCS_STATEBOX].[ID_IMAGE_OFF]
	                LEFT JOIN [ADDRESS_FUNCTION] ON [ADDRESS_FUNCTION].[ID] = [WCS_STATEBOX].[FUNCTION]
                WHERE " + Where;

            return WCSGetStateBoxesByQuery(Query, out StateBoxes);
        }

        public bool WCSGetStateBoxesByIDEnvironment(int IDEnvironment, bool OnlyVisible, out List<WCSStateBox> StateBoxes)
        {
            // For IDEnvironment 7 the condition is [CUSTOM_INTERFACE].[ID_ENVIRONMENT] = 7, which
            // works only because the WhereClause query joins CUSTOM_INTERFACE under that name.
            return WCSGetStateBoxesByWhereClause(string.Format("[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {0}", IDEnvironment), OnlyVisible, out StateBoxes);
        }

        /// <summary>
        /// Same read loop as WCSGetStateBoxesByQuery, building WCSStateBoxMaster objects: true only
        /// when rows came back, with the out list assigned before any step that can fail.
        /// </summary>
        public bool WCSGetStateBoxMastersByQuery(string Query, out List<WCSStateBoxMaster> StateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            StateBoxes = new List<WCSStateBoxMaster>();

            try
            {
                StateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        StateBoxes.Add(new WCSStateBoxMaster(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        public bool WCSGetStateBoxMastersByIDMasterZone(int IDMasterZone, out List<WCSStateBoxMaster> StateBoxes)
        {
            // The master-zone test sits in the INNER JOIN condition, so only boxes whose interface
            // belongs to IDMasterZone remain, with no visibility filter. The LEFT OUTER JOIN adds
            // IMAGES.IMAGE, which is NULL for a box without an image.
            string Query = @"SELECT WCS_STATEBOX_MASTER.*, IMAGES.IMAGE FROM WCS_STATEBOX_MASTER INNER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID=WCS_STATEBOX_MASTER.ID_CUSTOM_INTERFACE AND CUSTOM_INTERFACE.ID_MASTERZONE=" + IDMasterZone.ToString() + " LEFT OUTER JOIN IMAGES ON IMAGES.ID=WCS_STATEBOX_MASTER.ID_IMAGE";
            return WCSGetStateBoxMastersByQuery(Query, out StateBoxes);
        }

        /// <summary>
        /// Thermostat counterpart of WCSGetStateBoxesByQuery: each row becomes a
        /// WCSThermostatStateBox, and the result is true only when at least one row was read.
        /// </summary>
        public bool WCSGetThermostatStateBoxesByQuery(string Query, out List<WCSThermostatStateBox> ThermostatStateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            ThermostatStateBoxes = new List<WCSThermostatStateBox>();

            try
            {
                ThermostatStateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        ThermostatStateBoxes.Add(new WCSThermostatStateBox(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Builds the thermostat query around Where. An empty condition selects all thermostat
        /// boxes, and OnlyVisible appends a VISIBLE = 1 test on WCS_THERMOSTAT_STATEBOX.
        /// </summary>
        public bool WCSGetThermostatStateBoxesByWhereClause(string Where, bool OnlyVisible, out List<WCSThermostatStateBox> ThermostatStateBoxes)
        {
            if (string.IsNullOrEmpty(Where))
                Where = "1 = 1";
            if (OnlyVisible)
                Where += " AND [WCS_THERMOSTAT_STATEBOX].[VISIBLE] = 1 ";

            // Device name, custom name and physical address come from LEFT JOINs, so a box whose
            // ID_DEVICE has no DEVICES row is still returned with NULLs in those columns. Custom
            // descriptions are joined only where KEY is 0.
            string Query = @"
                SELECT 
                    [WCS_THERMOSTAT_STATEBOX].*, 
                    [DEVICES].[DESCRIPTION] AS DEVICE_NAME, 
                    [DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION] AS DEVICE_CUSTOM_NAME, 
                    [DEVICES].[PHYSICAL_ADDRESS],
	                [ADDRESS_FUNCTION].[NAME] AS FUNCTION_NAME
                FROM [WCS_THERMOSTAT_STATEBOX]
                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_THERMOSTAT_STATEBOX].[ID_CUSTOM_INTERFACE]
                    LEFT JOIN [DEVICES] ON [DEVICES].[ID] = [WCS_THERMOSTAT_STATEBOX].[ID_DEVICE]
                    LEFT JOIN [DEVICES_CUSTOM_DESCRIPTIONS] ON 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[ID_DEVICE] = [WCS_THERMOSTAT_STATEBOX].[ID_DEVICE] AND 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 0
	                LEFT JOIN [ADDRESS_FUNCTION] ON [ADDRESS_FUNCTION].[ID] = [WCS_THERMOSTAT_STATEBOX].[FUNCTION]
                WHERE " + Where;

            return WCSGetThermostatStateBoxesByQuery(Query, out ThermostatStateBoxes);
        }

        /// <summary>
        /// Environment filter for thermostat boxes: IDEnvironment 3 gives
        /// [CUSTOM_INTERFACE].[ID_ENVIRONMENT] = 3, with OnlyVisible passed through.
        /// </summary>
        public bool WCSGetThermostatStateBoxesByIDEnvironment(int IDEnvironment, bool OnlyVisible, out List<WCSThermostatStateBox> ThermostatStateBoxes)
        {
            return WCSGetThermostatStateBoxesByWhereClause(string.Format("[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {0}", IDEnvironment), OnlyVisible, out ThermostatStateBoxes);
        }

        /// <summary>
        /// Looks up one thermostat box by ID regardless of visibility. A true result from the
        /// where-clause method means at least one row was read, so ThStBo[0] exists. No match or an
        /// error gives null and false.
        /// </summary>
        public bool WCSGetThermostatStateBoxByID(int ID, out WCSThermostatStateBox ThermostatStateBox)
        {
            if (WCSGetThermostatStateBoxesByWhereClause(string.Format("[WCS_THERMOSTAT_STATEBOX].[ID] = {0}", ID), false, out List<WCSThermostatStateBox> ThStBo))
            {
                ThermostatStateBox = ThStBo[0];
            }
            else
            {
                ThermostatStateBox = null;
            }
            return ThermostatStateBox != null;
        }

        /// <summary>
        /// Same read loop for WCSThermostatStateBoxMaster rows, again true only when at least one
        /// row was read.
        /// </summary>
        public bool WCSGetThermostatStateBoxMastersByQuery(string Query, out List<WCSThermostatStateBoxMaster> ThermostatStateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            ThermostatStateBoxes = new List<WCSThermostatStateBoxMaster>();

            try
            {
                ThermostatStateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        ThermostatStateBoxes.Add(new WCSThermostatStateBoxMaster(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        public bool WCSGetThermostatStateBoxMastersByIDMasterZone(int IDMasterZone, out List<WCSThermostatStateBoxMaster> ThermostatStateBoxes)
        {
            // SELECT * returns the columns of both WCS_THERMOSTAT_STATEBOX_MASTER and
            // CUSTOM_INTERFACE in each row, and the INNER JOIN condition limits rows to interfaces
            // in IDMasterZone.
            string Query = @"SELECT * FROM WCS_THERMOSTAT_STATEBOX_MASTER INNER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID=WCS_THERMOSTAT_STATEBOX_MASTER.ID_CUSTOM_INTERFACE AND CUSTOM_INTERFACE.ID_MASTERZONE=" + IDMasterZone.ToString();
            return WCSGetThermostatStateBoxMastersByQuery(Query, out ThermostatStateBoxes);
        }

        /// <summary>
        /// DALI gateway counterpart of the read loop: each row becomes a WCSDALIGatewayStateBox,
        /// with true only when rows came back.
        /// </summary>
        public bool WCSGetDALIGatewayStateBoxesByQuery(string Query, out List<WCSDALIGatewayStateBox> DALIGatewayStateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            DALIGatewayStateBoxes = new List<WCSDALIGatewayStateBox>();

            try
            {
                DALIGatewayStateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        DALIGatewayStateBoxes.Add(new WCSDALIGatewayStateBox(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// WCS_DALIGATEWAY_STATEBOX holds boxes of more than one KIND. OnlyDali, on by default,
        /// appends a test that keeps KIND equal to WCSStateBoxKind.DALI. A caller that already
        /// filters on another kind must pass false, or both tests would apply together.
        /// </summary>
        public bool WCSGetDALIGatewayStateBoxesByWhereClause(string Where, bool OnlyVisible, out List<WCSDALIGatewayStateBox> DALIGatewayStateBoxes, bool OnlyDali = true)
        {
            if (string.IsNullOrEmpty(Where))
                Where = "1 = 1";

            if (OnlyVisible)
                Where += " AND [WCS_DALIGATEWAY_STATEBOX].[VISIBLE] = 1 ";
            if (OnlyDali)
                Where += string.Format(" AND [WCS_DALIGATEWAY_STATEBOX].[KIND] = {0}", (int)global::BIG.Static.Enum.WCSStateBoxKind.DALI);

            string Query = @"
                SELECT 
                    [WCS_DALIGATEWAY_STATEBOX].*, 
                    [DEVICES].[DESCRIPTION] AS DEVICE_NAME, 
                    [DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION] AS DEVICE_CUSTOM_NAME, 
                    [DEVICES].[PHYSICAL_ADDRESS],
	                [ADDRESS_FUNCTION].[NAME] AS FUNCTION_NAME
                FROM [WCS_DALIGATEWAY_STATEBOX]
                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_DALIGATEWAY_STATEBOX].[ID_CUSTOM_INTERFACE]
                    LEFT JOIN [DEVICES] ON [DEVICES].[ID] = [WCS_DALIGATEWAY_STATEBOX].[ID_DEVICE]
                    LEFT JOIN [DEVICES_CUSTOM_DESCRIPTIONS] ON 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[ID_DEVICE] = [WCS_DALIGATEWAY_STATEBOX].[ID_DEVICE] AND 
                        [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 0
	                LEFT JOIN [ADDRESS_FUNCTION] ON [ADDRESS_FUNCTION].[ID] = [WCS_DALIGATEWAY_STATEBOX].[FUNCTION]
                WHERE " + Where;


            return WCSGetDALIGatewayStateBoxesByQuery(Query, out DALIGatewayStateBoxes);
        }

        /// <summary>
        /// OnlyDali is passed through, so by default only DALI-kind boxes of the environment are
        /// returned.
        /// </summary>
        public bool WCSGetDALIGatewayStateBoxesByIDEnvironment(int IDEnvironment, bool OnlyVisible, out List<WCSDALIGatewayStateBox> DALIGatewayStateBoxes, bool OnlyDali = true)
        {
            return WCSGetDALIGatewayStateBoxesByWhereClause(string.Format("[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {0}", IDEnvironment), OnlyVisible, out DALIGatewayStateBoxes, OnlyDali);
        }

        public bool WCSGetDimmerStateBoxesByIDEnvironment(int IDEnvironment, bool OnlyVisible, out List<WCSDALIGatewayStateBox> DALIGatewayStateBoxes)
        {
            // Passes OnlyDali false because the condition already pins KIND to Dimmer; with true,
            // each row's KIND would have to match both values at once.
            return WCSGetDALIGatewayStateBoxesByWhereClause(string.Format("[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {0} AND [WCS_DALIGATEWAY_STATEBOX].[KIND] = {1}", IDEnvironment, (int)global::BIG.Static.Enum.WCSStateBoxKind.Dimmer), OnlyVisible, out DALIGatewayStateBoxes, false);
        }

        /// <summary>
        /// Same read loop building WCSDALIGatewayStateBoxMaster objects, with the failing query
        /// text logged on error.
        /// </summary>
        public bool WCSGetDALIGatewayStateBoxMastersByQuery(string Query, out List<WCSDALIGatewayStateBoxMaster> DALIGatewayStateBoxes)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            DALIGatewayStateBoxes = new List<WCSDALIGatewayStateBoxMaster>();

            try
            {
                DALIGatewayStateBoxes.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandType = CommandType.Text
                };
                conn.Open();

                comm.CommandText = Query;
                rdr = comm.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                        DALIGatewayStateBoxes.Add(new WCSDALIGatewayStateBoxMaster(_bigLogger, this, rdr));

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, Query);
            }
            finally
            {
                if (rdr != null && !rdr.IsClosed)
                    rdr.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }

            return ret;
        }

        public bool WCSGetDALIGatewayStateBoxMastersByIDMasterZone(int IDMasterZone, out List<WCSDALIGatewayStateBoxMaster> DALIGatewayStateBoxes)
        {
            // Master DALI boxes for the zone, filtered to KIND DALI in the WHERE clause; SELECT *
            // also brings in the CUSTOM_INTERFACE columns.
            string Query = @"SELECT * FROM WCS_DALIGATEWAY_STATEBOX_MASTER INNER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID=WCS_DALIGATEWAY_STATEBOX_MASTER.ID_CUSTOM_INTERFACE AND CUSTOM_INTERFACE.ID_MASTERZONE=" + IDMasterZone.ToString() + " WHERE WCS_DALIGATEWAY_STATEBOX_MASTER.KIND = " + ((int)global::BIG.Static.Enum.WCSStateBoxKind.DALI).ToString();
            return WCSGetDALIGatewayStateBoxMastersByQuery(Query, out DALIGatewayStateBoxes);
        }

        public bool WCSGetDimmerStateBoxMastersByIDMasterZone(int IDMasterZone, out List<WCSDALIGatewayStateBoxMaster> DALIGatewayStateBoxes)
        {
            // Same query as WCSGetDALIGatewayStateBoxMastersByIDMasterZone, with KIND set to
            // Dimmer instead of DALI.
            string Query = @"SELECT * FROM WCS_DALIGATEWAY_STATEBOX_MASTER INNER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID=WCS_DALIGATEWAY_STATEBOX_MASTER.ID_CUSTOM_INTERFACE AND CUSTOM_INTERFACE.ID_MASTERZONE=" + IDMasterZone.ToString() + " WHERE WCS_DALIGATEWAY_STATEBOX_MASTER.KIND = " + ((int)global::BIG.Static.Enum.WCSStateBoxKind.Dimmer).ToString();
            return WCSGetDALIGatewayStateBoxMastersByQuery(Query, out DALIGatewayStateBoxes);
        }
    }
}

/*
 * Reads rows from SQL Server tables for master functions, master zones, functions, level
 * protections, HTML reports, reports and report columns, and turns each row into an object through
 * row-mapping helpers such as MasterFunctionData or ReportData, which receive the open reader by
 * ref. Each reading method opens its own SqlConnection from _connectionString, runs one text
 * command, fills an out list or object, and returns true only when at least one row came back. No
 * rows and a caught exception both give false, and most methods pass the exception message to
 * _bigLogger when it is set. Finally blocks close the reader and connection on every path, so no
 * connection outlives a call. The by-ID methods delegate to the where-clause methods and take the
 * first row, and CloneBIGReportHTML writes a copy of a report through the report object's own
 * SaveChanges.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

using BIG.Database.Classes;

using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region MasterFunctionObjects

        /// <summary>
        /// Loads every MASTERFUNCTION_OBJECTS row whose ID_DEVICE equals IDDevice. The out list is
        /// created before the try, so the caller always gets a list, never null. The method returns
        /// true only when the query returned one or more rows. An empty result and a failed query
        /// both return false, so the return value alone does not tell them apart.
        /// </summary>
        public bool GetMasterFunctionObjectsByIDDevice(int IDDevice, out List<BIGMasterFunctionObjectDB> MasterFunctionObjects)
        {
            bool retVal = false;
            // The connection string is assigned inside the try. An invalid connection string, a
            // failed Open or a failed query therefore all end in the catch and give false instead
            // of throwing to the caller.
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            MasterFunctionObjects = new List<BIGMasterFunctionObjectDB>();

            try
            {
                MasterFunctionObjects.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT * FROM MASTERFUNCTION_OBJECTS WHERE ID_DEVICE=" + IDDevice.ToString();

                // The command text was built from an int, so only its decimal form reaches the
                // SQL. For example, IDDevice 42 gives "SELECT * FROM MASTERFUNCTION_OBJECTS WHERE
                // ID_DEVICE=42".
                reader = cmd.ExecuteReader();
                // HasRows decides the outcome. With zero rows the loop is skipped and false is
                // returned with an empty list.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The mapper reads the columns of the row the reader is positioned on, so
                        // it must be called only after a successful Read. Each row becomes exactly
                        // one list entry, in the order the reader returns the rows, because there
                        // is no ORDER BY.
                        MasterFunctionObjects.Add(MasterFunctionObjectData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                // This closes the reader and connection on the normal path. The IsClosed and State
                // checks in the finally block then skip a second close.
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The logger is optional, so failures go unlogged when _bigLogger is null. Only
                // ex.Message is passed on, not the stack trace. Rows already added to the out list
                // before the exception stay in it, even though false is returned.
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionObjectsByIDDevice", ex.Message);
                retVal = false;
            }
            finally
            {
                // The finally block also runs after the catch. A reader left open by an exception
                // thrown during Read or inside the mapper is therefore closed here, and then the
                // connection.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Loads the MASTERFUNCTION_DEFAULTS rows for one master function and maps each through
        /// MasterFunctionDefaultData. The outcome rules match GetMasterFunctionObjectsByIDDevice:
        /// true only with at least one row, and an empty list with false otherwise.
        /// </summary>
        public bool GetMasterFunctionDefaultsByIDMasterFunction(int IDMasterFunction, out List<BIGMasterFunctionDefaultDB> MasterFunctionDefaults)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            MasterFunctionDefaults = new List<BIGMasterFunctionDefaultDB>();

            try
            {
                MasterFunctionDefaults.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT * FROM MASTERFUNCTION_DEFAULTS WHERE ID_MASTERFUNCTION=" + IDMasterFunction.ToString();

                // The ID is an int, so ID_MASTERFUNCTION=5 is the only kind of filter this command
                // can carry.
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MasterFunctionDefaults.Add(MasterFunctionDefaultData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionDefaultsByIDMasterFunction", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Read MASTERZONE_FUNCTION table and get all IDMasterFunction in one MasterZone as int List 
        /// </summary>
        /// <param name="IDMasterZone">ID of MasterZone</param>
        /// <param name="CustomMacroIDs">List of MasterFunction IDs as int</param>
        /// <returns>Bool indicating operaion outcome</returns>
        public bool GetMasterFunctionIDsByIDMasterZone(int IDMasterZone, out List<int> CustomMacroIDs)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            CustomMacroIDs = new List<int>();

            try
            {
                CustomMacroIDs.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();

                // Only the ID_MASTERFUNCTION column is selected, because the result is a plain
                // list of ints rather than mapped objects.
                cmd.CommandText = "SELECT ID_MASTERFUNCTION FROM MASTERZONE_FUNCTION WHERE ID_MASTERZONE=" + IDMasterZone.ToString() + ";";

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Convert.ToInt32 throws on a DBNull value. Such a row sends control to
                        // the catch, which returns false while keeping the IDs collected before
                        // it.
                        CustomMacroIDs.Add(Convert.ToInt32(reader["ID_MASTERFUNCTION"]));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionIDsByIDMasterZone", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Get List of MasterFunctions linked to a MasterZone.
        /// </summary>
        /// <param name="IDMasterZone">ID of MasterZone</param>
        /// <param name="MasterFunctions">The outcome of the request</param>
        /// <returns>Request outcome</returns>
        public bool GetMasterFunctionsByIDMasterZone(int IDMasterZone, out List<BIGMasterFunctionDB> MasterFunctions)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            MasterFunctions = new List<BIGMasterFunctionDB>();

            try
            {
                MasterFunctions.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT MASTER_FUNCTIONS.* " +
                                  "FROM MASTER_FUNCTIONS " +
                                  "INNER JOIN MASTERZONE_FUNCTION " +
                                  "ON MASTER_FUNCTIONS.ID = MASTERZONE_FUNCTION.ID_MASTERFUNCTION WHERE MASTERZONE_FUNCTION.ID_MASTERZONE=" + IDMasterZone.ToString();

                // The select list is MASTER_FUNCTIONS.* only. MasterFunctionData therefore sees
                // the same columns here as with the plain SELECT * FROM MASTER_FUNCTIONS in
                // GetMasterFunctionsByWhereClause.
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MasterFunctions.Add(MasterFunctionData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionsByIDMasterZone", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }



        /// <summary>
        /// Get a MasterFunction by its ID.
        /// </summary>
        /// <param name="ID">ID of MasterFunction</param>
        /// <param name="MasterFUnction">The outcome of the request</param>
        /// <returns>Request outcome</returns>
        public bool GetMasterFunctionsByID(int ID, out BIGMasterFunctionDB MasterFUnction)
        {
            List<BIGMasterFunctionDB> MasterFunctions;

            bool outcome = GetMasterFunctionsByWhereClause("ID=" + ID.ToString(), out MasterFunctions);

            if (outcome)
            {
                // Indexing at 0 is reached only after a true result, and true is returned only
                // after at least one row was added, so the list is never empty here.
                MasterFUnction = MasterFunctions[0];
                return outcome;
            }
            else
            {
                MasterFUnction = null;
                return outcome;
            }

        }

        /// <summary>
        /// Where is inserted verbatim after WHERE, so the caller passes a complete SQL predicate
        /// over MASTER_FUNCTIONS columns, such as "ID=7". A null or empty Where selects every
        /// master function.
        /// </summary>
        public bool GetMasterFunctionsByWhereClause(string Where, out List<BIGMasterFunctionDB> MasterFunctions)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            MasterFunctions = new List<BIGMasterFunctionDB>();

            try
            {
                MasterFunctions.Clear();

                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                if (Where != null && Where.Length > 0)
                {
                    // A semicolon is appended after the predicate, so Where itself should not end
                    // with one.
                    cmd.CommandText = "SELECT * FROM MASTER_FUNCTIONS WHERE " +
                        Where + ";";
                }
                else
                    cmd.CommandText = "SELECT * FROM MASTER_FUNCTIONS;";

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MasterFunctions.Add(MasterFunctionData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionsByWhereClause", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Get List of MasterFunctions filtered by the given where clause.
        /// </summary>
        /// <param name="Where">specify filter where clause</param>
        /// <param name="MasterFunctions">The outcome of the request</param>
        /// <returns>Request outcome</returns>
        public bool GetMasterFunctionsByIDMelvetoDevice(string Where, out List<BIGMasterFunctionDB> MasterFunctions)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            MasterFunctions = new List<BIGMasterFunctionDB>();

            try
            {
                MasterFunctions.Clear();

                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                if (Where != null && Where.Length > 0)
                {
                    cmd.CommandText = "SELECT * FROM MASTER_FUNCTIONS WHERE " +
                        Where + ";";
                }
                else
                    cmd.CommandText = "SELECT * FROM MASTER_FUNCTIONS;";

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows are mapped with the same MasterFunctionData helper as the other
                        // master function readers, so each list entry has the same shape.
                        MasterFunctions.Add(MasterFunctionData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterFunctionsByWhereClause", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        #endregion

        #region MasterZones

        /// <summary>
        /// Runs Query exactly as given and maps every returned row with MasterZoneData. The
        /// caller's query decides which columns each row carries, so it must produce the columns
        /// that mapper reads. GetMasterZonesByWhereClause is the caller shown here and adds a
        /// computed Running column.
        /// </summary>
        public bool GetMasterZonesByQuery(string Query, out List<BIGMasterZoneDB> MasterZones)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            MasterZones = new List<BIGMasterZoneDB>();

            try
            {
                MasterZones.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = Query;

                // A null or empty Query makes ExecuteReader throw. That lands in the catch, which
                // logs it and returns false with an empty list.
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MasterZones.Add(MasterZoneData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMasterZonesByQuery", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }
        /// <summary>
        /// Left-joins each zone to its linked master functions and sums their Running values per
        /// zone. ISNULL turns a missing link or a NULL value into 0, so a zone with no functions
        /// still appears with Running 0. Example: three linked functions with Running 1, 0 and NULL
        /// give 1+0+0 = 1. Because MASTER_ZONE.* is selected with GROUP BY, SQL Server rejects the
        /// query if MASTER_ZONE gains a column missing from the GROUP BY list.
        /// </summary>
        public bool GetMasterZonesByWhereClause(string Where, out List<BIGMasterZoneDB> MasterZones)
        {
            // The predicate applies to the joined rows before grouping. A filter on
            // MASTER_FUNCTIONS columns therefore changes which functions count toward the sum and
            // can drop zones entirely. A null or empty Where returns every zone.
            if (Where != null && Where.Length > 0)
                return GetMasterZonesByQuery(
                    "SELECT MASTER_ZONE.*, SUM(CAST(ISNULL([MASTER_FUNCTIONS].Running, 0) AS INT)) AS Running FROM MASTER_ZONE " +
                    "LEFT OUTER JOIN[MASTERZONE_FUNCTION] ON[MASTERZONE_FUNCTION].ID_MASTERZONE = MASTER_ZONE.ID " +
                    "LEFT OUTER JOIN[MASTER_FUNCTIONS] ON[MASTER_FUNCTIONS].ID =[MASTERZONE_FUNCTION].ID_MASTERFUNCTION " +
                    "WHERE " + Where + " GROUP BY MASTER_ZONE.ID, MASTER_ZONE.NAME, MASTER_ZONE.TIMESTAMP, MASTER_ZONE.USERNAME;", out MasterZones);

            else
                return GetMasterZonesByQuery(
                    "SELECT MASTER_ZONE.*, SUM(CAST(ISNULL([MASTER_FUNCTIONS].Running, 0) AS INT)) AS Running FROM MASTER_ZONE " +
                    "LEFT OUTER JOIN[MASTERZONE_FUNCTION] ON[MASTERZONE_FUNCTION].ID_MASTERZONE = MASTER_ZONE.ID " +
                    "LEFT OUTER JOIN[MASTER_FUNCTIONS] ON[MASTER_FUNCTIONS].ID =[MASTERZONE_FUNCTION].ID_MASTERFUNCTION " +
                    "GROUP BY MASTER_ZONE.ID, MASTER_ZONE.NAME, MASTER_ZONE.TIMESTAMP, MASTER_ZONE.USERNAME;", out MasterZones);
        }
        /// <summary>
        /// Qualifies the column as MASTER_ZONE.ID because MASTER_FUNCTIONS, which is also in the
        /// join, has an ID column too. A bare "ID=" would be ambiguous and make the query fail.
        /// MasterZone is null whenever the result is false.
        /// </summary>
        public bool GetMasterZonesByID(int ID, out BIGMasterZoneDB MasterZone)
        {
            List<BIGMasterZoneDB> MasterZones;

            bool outcome = GetMasterZonesByWhereClause("MASTER_ZONE.ID=" + ID.ToString(), out MasterZones);

            if (outcome)
            {
                // Safe to index because a true result implies at least one zone row was read. The
                // ID filter together with GROUP BY MASTER_ZONE.ID yields one row per matching
                // zone.
                MasterZone = MasterZones[0];
                return outcome;
            }
            else
            {
                MasterZone = null;
                return outcome;
            }

        }

        #endregion

        #region Functions

        /// <summary>
        /// Executes the caller's complete query text and maps each row through FunctionData. True
        /// means at least one row was mapped, and any exception returns false with the rows mapped
        /// so far.
        /// </summary>
        public bool GetFunctionByQuery(string Query, out List<BIGFunctionDB> Functions)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            Functions = new List<BIGFunctionDB>();

            try
            {
                Functions.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = Query;

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Functions.Add(FunctionData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetFunctionByQuery", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        #endregion

        #region LevelsProtections

        /// <summary>
        /// Executes the caller's complete query text and maps each row with LevelsProtectionData.
        /// It follows the same true-only-with-rows rule as the other list readers.
        /// </summary>
        public bool GetLevelsProtectionByQuery(string Query, out List<BIGLevelsProtectionDB> LevelsProtections)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            LevelsProtections = new List<BIGLevelsProtectionDB>();

            try
            {
                LevelsProtections.Clear();

                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = Query;

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        LevelsProtections.Add(LevelsProtectionData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetLevelsProtectionByQuery", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Finds the level-function link for one level by the function's name rather than its ID,
        /// joining LEVELS_FUNCTIONS to FUNCTIONS. FUNCTIONS.NAME is tested in the WHERE clause, so
        /// link rows without a matching function row are excluded despite the LEFT JOIN.
        /// LevelFunction stays null unless a row is found.
        /// </summary>
        public bool GetLevelFunctionByIDLevelProtectionAndFunctionString(int IDLevelProtection, string Function, out BIGLevelFunctionDB LevelFunction)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            LevelFunction = null;

            try
            {
                conn.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT * FROM LEVELS_FUNCTIONS " +
                    "LEFT JOIN FUNCTIONS ON LEVELS_FUNCTIONS.ID_FUNCTION = FUNCTIONS.ID " +
                    "WHERE ID_LEVEL=" + IDLevelProtection.ToString() +
                    " AND FUNCTIONS.NAME=@FunctionName";
                // The name goes in as a SQL parameter instead of being pasted into the text. A
                // parameter whose value is C# null is treated as not supplied and the command
                // fails, so a null name is replaced with an empty string.
                cmd.Parameters.AddWithValue("@FunctionName", (object)Function ?? string.Empty);

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    // Only the first matching row is read and mapped, and any further matches are
                    // ignored.
                    reader.Read();
                    LevelFunction = LevelFunctionData(ref reader);
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetLevelFunctionByIDLevelAndIDFunction", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Looks up the single link row for one level and one function by their two int IDs. Only
        /// the first match is mapped, and LevelFunction stays null when there is none.
        /// </summary>
        public bool GetLevelFunctionByIDLevelAndIDFunction(int IDLevel, int IDFunction, out BIGLevelFunctionDB LevelFunction)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            LevelFunction = null;

            try
            {
                conn.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT * FROM Levels_Functions WHERE " +
                    "ID_FUNCTION=" + IDFunction.ToString() +
                    " AND ID_LEVEL=" + IDLevel.ToString();

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    // HasRows was true, so this Read positions the reader on a row before
                    // LevelFunctionData reads from it.
                    reader.Read();
                    LevelFunction = LevelFunctionData(ref reader);
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetLevelFunctionByIDLevelAndIDFunction", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        #endregion

        #region BIG Report HTML

        /// <summary>
        /// Returns the REPORT_HTML rows matching a caller-supplied predicate, sorted by
        /// DESCRIPTION. The extra out parameter hands the caught exception to the caller and stays
        /// null on success or when no rows match. The connection string and command are set up
        /// before the try, so an error there leaves this method uncaught. The two wrappers below
        /// catch that case.
        /// </summary>
        public bool GetBIGReportHTMLByWhereClause(string Where, out List<BIGReportHTMLDB> Reports, out Exception exception)
        {
            exception = null;

            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            // Reader for BIGReportHTML 
            conn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;

            Reports = new List<BIGReportHTMLDB>();

            try
            {
                conn.Open();

                // Where is used verbatim as the predicate. Null or empty lists every report
                // ordered by DESCRIPTION.
                if (Where != null && Where.Length > 0)
                {
                    cmd.CommandText = "SELECT REPORT_HTML.* FROM REPORT_HTML WHERE " +
                        Where + " ORDER BY REPORT_HTML.[DESCRIPTION];";
                }
                else
                    cmd.CommandText = "SELECT REPORT_HTML.* FROM REPORT_HTML " +
                        " ORDER BY REPORT_HTML.[DESCRIPTION];";


                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Reports.Add(ReportHtmlData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                exception = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportHTMLByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }
        /// <summary>
        /// Passes an empty Where to list every HTML report and discards the out exception.
        /// reportsHTML stays null only if the inner call throws before creating its list. Otherwise
        /// it is a list, empty when there are no rows.
        /// </summary>
        public bool GetBIGReportsHTML(out List<BIGReportHTMLDB> reportsHTML)
        {
            bool retVal = false;
            reportsHTML = null;
            Exception ex = null;

            try
            {
                retVal = GetBIGReportHTMLByWhereClause("", out reportsHTML, out ex);
            }
            catch (Exception localEx)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportsHTML, exception: ", localEx.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Fetches one HTML report with the predicate "ID = " plus the ID. For example, ID 12 runs
        /// "... WHERE ID = 12 ORDER BY REPORT_HTML.[DESCRIPTION];". reportHTML is null unless a row
        /// was found.
        /// </summary>
        public bool GetBIGReportHTMLByID(int ID, out BIGReportHTMLDB reportHTML)
        {
            bool retVal = false;
            reportHTML = null;
            Exception ex = null;

            try
            {
                List<BIGReportHTMLDB> reports;
                retVal = GetBIGReportHTMLByWhereClause("ID = " + ID.ToString(), out reports, out ex);
                // Both the result and the count are checked before indexing. A false result or an
                // empty list leaves reportHTML null and returns false.
                if (retVal && reports.Count > 0)
                {
                    reportHTML = reports[0];
                }
                else
                    retVal = false;
            }
            catch (Exception localEx)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportHTMLByID, exception: ", localEx.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Filters on the enum's numeric value, because Kind is cast to int. An enum member with
        /// value 2 runs "SELECT * FROM REPORT_HTML WHERE KIND=2". There is no ORDER BY, so rows
        /// arrive in server order. Exceptions here are not logged and only turn the result into
        /// false.
        /// </summary>
        public bool GetBIGReportsHTMLByKind(ReportHTMLKIND Kind, out List<BIGReportHTMLDB> ReportsHTML)
        {
            // The initial true is always overwritten: by the HasRows branch, or by the catch.
            bool retVal = true;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;

            ReportsHTML = new List<BIGReportHTMLDB>();

            try
            {
                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // Execute Reader
                conn.Open();
                // Get Data
                cmd.CommandText = "SELECT * FROM REPORT_HTML WHERE KIND=" + ((int)Kind).ToString();

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ReportsHTML.Add(ReportHtmlData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception)
            {
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Creates a new HTML report carrying the source's Description, Kind and Html, and persists
        /// it as Username through SaveChanges. It is built with this query object's logger,
        /// connection string and traceActive setting. The new object is returned on success. Null
        /// is returned if SaveChanges reports failure or anything throws, including a null
        /// SourceReportHTML.
        /// </summary>
        public BIGReportHTMLDB CloneBIGReportHTML(BIGReportHTMLDB SourceReportHTML, string Username)
        {
            BIGReportHTMLDB newReportHTML = new BIGReportHTMLDB(ref _bigLogger, this._connectionString, traceActive);

            try
            {
                // Only these three properties are copied, so the clone is saved as a new record
                // instead of sharing the source's identity.
                newReportHTML.Description = SourceReportHTML.Description;
                newReportHTML.Kind = SourceReportHTML.Kind;
                newReportHTML.Html = SourceReportHTML.Html;

                // Null is returned when the save fails, so callers never receive an unsaved copy.
                if (!newReportHTML.SaveChanges(Username))
                    newReportHTML = null;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "CloneBIGReportHTML", ex.Message);
                newReportHTML = null;
            }
            return newReportHTML;
        }

        #endregion

        #region BIG Reports

        /// <summary>
        /// Reads reports together with the ReportReceivers of their system-defined report
        /// notification. The WithReport and SystemDefined tests sit in the LEFT JOIN condition, so
        /// reports without such a notification still return, with ReportReceivers NULL. A report
        /// with several matching notifications appears once per notification. Results are sorted by
        /// NAME.
        /// </summary>
        public bool GetBIGReportsByWhereClause(string Where, out List<BIGReportDB> Reports)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            // Reader for BIGReport 
            conn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;

            Reports = new List<BIGReportDB>();

            try
            {
                conn.Open();

                // Where is applied after the join, so its column names may need the REPORTS
                // prefix, as GetBIGReportByID uses with REPORTS.ID. Null or empty returns all
                // reports.
                if (Where != null && Where.Length > 0)
                {
                    cmd.CommandText = "SELECT REPORTS.*, NOTIFICATIONS.[ReportReceivers] " +
                                      "FROM REPORTS LEFT OUTER JOIN NOTIFICATIONS ON NOTIFICATIONS.WithReport=1 AND NOTIFICATIONS.ID_Report=REPORTS.[ID] AND NOTIFICATIONS.SystemDefined=1 WHERE " + Where + " " +
                                      "ORDER BY REPORTS.[NAME];";
                }
                else
                    cmd.CommandText = "SELECT REPORTS.*, NOTIFICATIONS.[ReportReceivers] " +
                                      " FROM REPORTS LEFT OUTER JOIN NOTIFICATIONS ON NOTIFICATIONS.WithReport=1 AND NOTIFICATIONS.ID_Report=REPORTS.[ID] AND NOTIFICATIONS.SystemDefined=1 " +
                                      " ORDER BY REPORTS.[NAME];";


                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Reports.Add(ReportData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportsByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        /// <summary>
        /// Reads one report with the same join as GetBIGReportsByWhereClause, filtered on
        /// REPORTS.ID. Report starts as a new empty BIGReportDB, so on false the caller gets that
        /// empty object rather than null.
        /// </summary>
        public bool GetBIGReportByID(int ID, out BIGReportDB Report)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            // Reader for BIGReport 
            conn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;

            Report = new BIGReportDB();

            try
            {
                conn.Open();

                cmd.CommandText = "SELECT REPORTS.*, NOTIFICATIONS.[ReportReceivers] " +
                                          "FROM REPORTS LEFT OUTER JOIN NOTIFICATIONS ON NOTIFICATIONS.WithReport=1 AND NOTIFICATIONS.ID_Report=REPORTS.[ID] AND NOTIFICATIONS.SystemDefined=1 " +
                                          "WHERE REPORTS.ID=" + ID.ToString() + ";";

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    // Only the first row is mapped. If several system-defined report notifications
                    // match this report, their other ReportReceivers values are ignored.
                    reader.Read();
                    Report = ReportData(ref reader);
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportsByWhereClause ID='" + ID.ToString() + "', exception: ", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }

        #endregion

        #region BIG Report Columns

        /// <summary>
        /// Reads report columns with the NAME of their data process. The LEFT JOIN keeps columns
        /// that have no data process, and for them NAME is NULL. Rows are sorted by COLUMN_ORDER,
        /// then HEADER. Example: columns with orders 2, 1, 1 and headers B, Z, A come back as A(1),
        /// Z(1), B(2).
        /// </summary>
        public bool GetBIGReportColumnsByWhereClause(string Where, out List<BIGReportColumnDB> ReportColumns)
        {
            bool retVal = false;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;

            // Reader for BIGReport 
            conn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;

            ReportColumns = new List<BIGReportColumnDB>();

            try
            {
                conn.Open();

                // Where is inserted verbatim before the ORDER BY. Null or empty returns every
                // column of every report.
                if (Where != null && Where.Length > 0)
                {
                    cmd.CommandText = "SELECT REPORTS_COLUMNS.*, DATA_PROCESS.NAME FROM REPORTS_COLUMNS " +
                                      "LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID=REPORTS_COLUMNS.ID_DataProcess WHERE " + Where + " " +
                                      "ORDER BY [COLUMN_ORDER],[HEADER];";
                }
                else
                    cmd.CommandText = "SELECT REPORTS_COLUMNS.*, DATA_PROCESS.NAME FROM REPORTS_COLUMNS " +
                                      "LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID=REPORTS_COLUMNS.ID_DataProcess " +
                                      "ORDER BY [COLUMN_ORDER],[HEADER];";


                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // ReportColumnData maps each row in the sorted order, so the list order is
                        // the display order given by COLUMN_ORDER and HEADER.
                        ReportColumns.Add(ReportColumnData(ref reader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetBIGReportColumnsByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();

            }

            return retVal;
        }
        #endregion
    }
}

/*
 * Reads rows from SQL Server into lists of objects: generic ID/NAME items (optionally with
 * ID_PARENT), unsolved alarm log entries, a single alarm or a count for one logic and state, and
 * alarm types with their notification data. Every method follows the same pattern: it opens a
 * fresh connection from _connectionString, runs a text command, builds one object per row by
 * handing the reader to that type's constructor, and closes the reader and the connection in
 * finally. Exceptions are caught and logged through _bigLogger when it is set, so callers get an
 * empty list, null, zero or false instead of an exception. The field-based overloads only assemble
 * a SELECT string and pass it to the matching query overload.
 */
using BIG.Database.Classes.Web;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Get List of Generic with specific SELECT query and field names 
        /// </summary>
        /// <param name="Query">SELECT query that need fields ID_PARENT,ID,NAME</param>
        /// <returns>List of BIGGenericItemWithParent</returns>
        public List<BIGGenericItemWithParent> WWW_GetGenericItemsWithParent(string Query)
        {
            // Returned in every case; it stays empty when the query fails or yields no rows, so a
            // caller cannot tell an error from an empty result.
            List<BIGGenericItemWithParent> List = new List<BIGGenericItemWithParent>();



            // A new connection is made per call; the only state shared between calls is
            // _connectionString and _bigLogger.
            SqlConnection dbConn = new SqlConnection();
            // Starts null so the finally block can tell whether ExecuteReader was ever reached.
            SqlDataReader Reader = null;

            try
            {
                SqlCommand cmd = new SqlCommand();
                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;
                cmd.CommandType = System.Data.CommandType.Text;
                dbConn.Open();

                // Run exactly as given; the result set must provide the columns the
                // BIGGenericItemWithParent constructor reads, which the summary names as
                // ID_PARENT, ID and NAME.
                cmd.CommandText = Query;


                Reader = cmd.ExecuteReader();

                // With no rows nothing is added and the empty list is returned.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // The reader goes in by ref, positioned on the current row, and the
                        // constructor reads that row's columns.
                        List.Add(new BIGGenericItemWithParent(ref Reader));
                    }
                }

                // Closed here on success; finally closes them again only when an exception left
                // them open.
                Reader.Close();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                // Logging is optional: without a _bigLogger the exception is swallowed with no
                // trace; the message carries the full query text.
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetGenericItemsWithParent (Query='" + Query + "'), exception: ", Ex.Message);
            }

            finally
            {
                // Runs on both paths; the IsClosed and State checks keep the reader and connection
                // from being closed twice.
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }

            return List;
        }

        /// <summary>
        /// Get List of Generic with specific fields from specific table,with where and order by clause
        /// </summary>
        /// <param name="FieldID">Field to use as ID</param>
        /// <param name="FieldName">Field to use as Name</param>
        /// <param name="FieldParentID">Field to use as Parent ID</param>
        /// <param name="TableName">Table name</param>
        /// <param name="WhereClause">Where clause between WHERE and ORDER BY or EMPTY STRING</param>
        /// <param name="FieldOrderBy">Fields where to make order by or EMPTY STRING</param>
        /// <returns>List of BIGGenericItemWithParent</returns>
        public List<BIGGenericItemWithParent> WWW_GetGenericItemsWithParent(string FieldID, string FieldName, string FieldParentID, string TableName, string WhereClause, string FieldOrderBy)
        {
            // Each name is wrapped in square brackets and aliased to ID, NAME and ID_PARENT to
            // match the query overload. Example: FieldID "CODE", FieldName "LABEL", FieldParentID
            // "PARENT", TableName "ITEMS" gives SELECT [CODE] AS ID, [LABEL] AS NAME, [PARENT] AS
            // ID_PARENT FROM [ITEMS].
            string Query = "SELECT [" + FieldID + "] AS ID, [" + FieldName + "] AS NAME, [" + FieldParentID + "] AS ID_PARENT FROM [" + TableName + "]";
            // WhereClause is appended verbatim after WHERE; an empty string skips the clause,
            // while null throws here, outside any try block, so it reaches the caller.
            if (WhereClause.Length > 0)
            {
                Query += " WHERE " + WhereClause;
            }

            // Appended verbatim, so FieldOrderBy "NAME DESC" gives ... ORDER BY NAME DESC; empty
            // skips it and null throws like WhereClause.
            if (FieldOrderBy.Length > 0)
            {
                Query += " ORDER BY " + FieldOrderBy;
            }


            // Execution and error logging happen in the query overload, so failures are logged
            // under its name with the assembled SQL.
            return WWW_GetGenericItemsWithParent(Query);
        }

        /// <summary>
        /// Get List of Generic with specific SELECT query and field names 
        /// </summary>
        /// <param name="Query">SELECT query that need ID,NAME</param>
        /// <returns>>List of BIGGenericItem</returns>
        public List<BIGGenericItem> WWW_GetGenericItems(string Query)
        {
            // Same pattern as the ID_PARENT query overload, but each row becomes a BIGGenericItem
            // and only ID and NAME are needed.
            List<BIGGenericItem> List = new List<BIGGenericItem>();



            SqlConnection dbConn = new SqlConnection();
            SqlDataReader Reader = null;

            try
            {
                SqlCommand cmd = new SqlCommand();
                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;
                cmd.CommandType = System.Data.CommandType.Text;
                dbConn.Open();

                cmd.CommandText = Query;


                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // The reader goes in by ref, positioned on the current row.
                        List.Add(new BIGGenericItem(ref Reader));
                    }
                }

                Reader.Close();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                // Without a _bigLogger the exception is swallowed and the empty list is returned.
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetGenericItems (Query='" + Query + "'), exception: ", Ex.Message);
            }

            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }

            return List;
        }

        /// <summary>
        /// Get List of Generic with specific fields from specific table and where and order by clauses
        /// </summary>
        /// <param name="FieldID">Field to use as ID</param>
        /// <param name="FieldName">Field to use as Name</param>
        /// <param name="TableName">Table name</param>
        /// <param name="WhereClause">Where clause between WHERE and ORDER BY or EMPTY STRING</param>
        /// <param name="FieldOrderBy">Fields where to make order by or EMPTY STRING</param>
        /// <returns>List of BIGGenericItem</returns>
        public List<BIGGenericItem> WWW_GetGenericItems(string FieldID, string FieldName, string TableName, string WhereClause, string FieldOrderBy)
        {
            // Example: FieldID "CODE", FieldName "LABEL", TableName "ITEMS" gives SELECT [CODE] AS
            // ID, [LABEL] AS NAME FROM [ITEMS].
            string Query = "SELECT [" + FieldID + "] AS ID, [" + FieldName + "] AS NAME FROM [" + TableName + "]";
            // An empty WhereClause or FieldOrderBy skips its clause; null throws before the query
            // runs.
            if (WhereClause.Length > 0)
            {
                Query += " WHERE " + WhereClause;
            }

            if (FieldOrderBy.Length > 0)
            {
                Query += " ORDER BY " + FieldOrderBy;
            }


            return WWW_GetGenericItems(Query);
        }

        /// <summary>
        /// Get List of Alarm not solved 
        /// </summary>
        /// <param name="AlarmsActive">List of BIGAlarmActive</param>
        /// <returns>True if any alarm was found</returns>
        public bool WWW_GetAlarmsActive(out List<BIGAlarmActive> AlarmsActive)
        {
            // True only when the query returns rows; both an empty result and an exception give
            // false.
            bool ret = false;
            
            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Assigned before the try so the out list is never null, even when the connection
            // fails to open.
            AlarmsActive = new List<BIGAlarmActive>();
            try
            {
                AlarmsActive.Clear();

                cmd = new SqlCommand();


                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;

                cmd.CommandType = System.Data.CommandType.Text;


                dbConn.Open();


                // Selects alarm entries (KIND equal to ALARM) whose STATE is numerically below
                // SOLVED, so the order of the enum values decides which states count as unsolved.
                // The three CASE columns take the SolveLater_ values when STATE equals SOLVELATER
                // and otherwise USERNAME, NOTES and TIMESTAMP_SOLUTION, under the same aliases, so
                // BIGAlarmActive reads one set of names. The left joins keep log rows with no
                // matching environment, type or image, with NULLs in those columns. Rows sort by
                // state, then newest first.
                cmd.CommandText = "SELECT BIGLOGICS_LOG.ID," +
                                  "ID_BIGLogic," +
                                  "[STATE]," +
                                  "BIGLOGICS_LOG.[TIMESTAMP]," +
                                  "[DESCRIPTION_ENVIRONMENT]," +
                                  "BIGLOGICS_LOG.[DESCRIPTION]," +
                                  "[MESSAGE]," +
                                  "[MESSAGE_SOLUTION]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Username] ELSE BIGLOGICS_LOG.[USERNAME] END AS [SolveLater_Username]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Notes] ELSE [NOTES] END AS [SolveLater_Notes]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Timestamp] ELSE [TIMESTAMP_SOLUTION] END AS [SolveLater_Timestamp]," +
                                  "BACKCOLOR," +
                                  "LEVEL," +
                                   "ID_IMAGEON," +
                                  "[IMAGE] " +
                                  "FROM BIGLOGICS_LOG " +
                                  "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=ID_ENVIRONMENT " +
                                  "LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=ID_TYPEALARM " +
                                  "LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON " +
                                  "WHERE KIND=" + ((int)Static.Enum.BIGLogicLogKind.ALARM).ToString() + " AND [STATE]<" + ((int)Static.Enum.BIGLogicLogState.SOLVED).ToString() + " " +
                                  "ORDER BY [STATE],[TIMESTAMP] DESC";
                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // Each row becomes one BIGAlarmActive read from the current reader
                        // position.
                        AlarmsActive.Add(new BIGAlarmActive(ref Reader));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                Reader.Close();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetAlarmsActive, exception: ", Ex.Message);

                // On error the out list keeps any alarms added before the failure, so check ret
                // rather than the list.
                ret = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }


            return ret;
        }

        /// <summary>
        /// Get List of Alarm not solved by state 
        /// </summary>
        /// <param name="State">Alarm State</param>
        /// <param name="AlarmsActive">List of BIGAlarmActive</param>
        /// <returns>True if any alarm was found</returns>
        public bool WWW_GetAlarmsActiveByState(Static.Enum.BIGLogicLogState State, out List<BIGAlarmActive> AlarmsActive)
        {
            bool ret = false;
            
            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Assigned before the try so the out list is never null.
            AlarmsActive = new List<BIGAlarmActive>();
            try
            {
                AlarmsActive.Clear();

                cmd = new SqlCommand();

                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;

                cmd.CommandType = System.Data.CommandType.Text;


                dbConn.Open();


                // Same columns, CASE aliases and joins as WWW_GetAlarmsActive, but the filter is
                // STATE equal to the given State instead of below SOLVED, so any state, SOLVED
                // included, can be listed. The enum is cast to its integer, so a state whose value
                // is 2 yields [STATE]=2.
                cmd.CommandText = "SELECT BIGLOGICS_LOG.ID," +
                                  "ID_BIGLogic," +
                                  "[STATE]," +
                                  "BIGLOGICS_LOG.[TIMESTAMP]," +
                                  "[DESCRIPTION_ENVIRONMENT]," +
                                  "BIGLOGICS_LOG.[DESCRIPTION]," +
                                  "[MESSAGE]," +
                                  "[MESSAGE_SOLUTION]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Username] ELSE BIGLOGICS_LOG.[USERNAME] END AS [SolveLater_Username]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Notes] ELSE [NOTES] END AS [SolveLater_Notes]," +
                                  "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Timestamp] ELSE [TIMESTAMP_SOLUTION] END AS [SolveLater_Timestamp]," +
                                  "BACKCOLOR," +
                                  "LEVEL," +
                                  "ID_IMAGEON," +
                                  "[IMAGE] " +

                                  "FROM BIGLOGICS_LOG " +
                                  "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=ID_ENVIRONMENT " +
                                  "LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=ID_TYPEALARM " +
                                  "LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON " +
                                  "WHERE KIND=" + ((int)Static.Enum.BIGLogicLogKind.ALARM).ToString() + " AND [STATE]=" + ((int)State).ToString() + " " +
                                  "ORDER BY [STATE],[TIMESTAMP] DESC";
                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // Each row becomes one BIGAlarmActive read from the current reader
                        // position.
                        AlarmsActive.Add(new BIGAlarmActive(ref Reader));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                Reader.Close();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetAlarmsActive, exception: ", Ex.Message);

                // Any alarms added before the failure stay in the out list.
                ret = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }


            return ret;
        }

        /// <summary>
        /// Get BIGAlarmActive object not solved by IDLogic parameter
        /// </summary>
        /// <param name="IDLogic">ID of BIGLogic executing alarm</param>
        /// <param name="AlarmActive">Out BIGAlarmActive object</param>
        /// <returns>True if the alarm was found</returns>
        public bool WWW_GetAlarmByIDLogic(int IDLogic, Static.Enum.BIGLogicLogState State, out BIGAlarmActive AlarmActive)
        {
            bool ret = false;
            

            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Stays null unless a matching row is found, so a false return always comes with a
            // null AlarmActive.
            AlarmActive = null;
            try
            {

                cmd = new SqlCommand();


                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;

                cmd.CommandType = System.Data.CommandType.Text;


                dbConn.Open();


                // Filters on this logic's ID, ALARM kind and the exact State; there is no ORDER
                // BY, so when several rows match, the one read first is whichever the server
                // returns first.
                cmd.CommandText = "SELECT BIGLOGICS_LOG.ID," +
                                                        "ID_BIGLogic," +
                                                        "[STATE]," +
                                                        "BIGLOGICS_LOG.[TIMESTAMP]," +
                                                        "[DESCRIPTION_ENVIRONMENT]," +
                                                        "BIGLOGICS_LOG.[DESCRIPTION]," +
                                                        "[MESSAGE]," +
                                                        "[MESSAGE_SOLUTION]," +
                                                        "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Username] ELSE BIGLOGICS_LOG.[USERNAME] END AS [SolveLater_Username]," +
                                                        "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Notes] ELSE [NOTES] END AS [SolveLater_Notes]," +
                                                        "CASE WHEN [STATE]=" + ((int)Static.Enum.BIGLogicLogState.SOLVELATER).ToString() + " THEN [SolveLater_Timestamp] ELSE [TIMESTAMP_SOLUTION] END AS [SolveLater_Timestamp]," +
                                                        "BACKCOLOR," +
                                                        "LEVEL," +

                                     "ID_IMAGEON," +
                                                        "[IMAGE] " +
                                                        "FROM BIGLOGICS_LOG " +
                                                        "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=ID_ENVIRONMENT " +
                                                        "LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=ID_TYPEALARM " +
                                                        "LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON " +
                                                        "WHERE ID_BIGLogic=" + IDLogic.ToString() + " AND KIND=" + ((int)Static.Enum.BIGLogicLogKind.ALARM).ToString() + " AND [STATE]=" + ((int)State).ToString() + ";";
                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    // Only the first row is read; Read succeeds here because HasRows was true, and
                    // any further rows are ignored.
                    Reader.Read();
                    AlarmActive = new BIGAlarmActive(ref Reader);
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                Reader.Close();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetAlarmsActiveByIDBigLogicLog, exception: ", Ex.Message);

                ret = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }


            return ret;
        }

        /// <summary>
        /// Get the number of BIGAlarmActive objects not solved by IDLogic parameter
        /// </summary>
        /// <param name="IDLogic">ID of BIGLogic executing alarm</param>
        /// <param name="AlarmCount">Out number of BIGAlarmActive in this BIGLogic ID</param>
        /// <returns>Always true</returns>
        public bool WWW_GetCountAlarmByIDLogicAndState(int IDLogic, Static.Enum.BIGLogicLogState State, out int AlarmCount)
        {
            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Stays 0 when the query throws, since the assignment below is never reached.
            AlarmCount = 0;
            try
            {


                cmd = new SqlCommand();


                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;

                cmd.CommandType = System.Data.CommandType.Text;


                dbConn.Open();


                // Same filter as WWW_GetAlarmByIDLogic; COUNT always returns exactly one row, with
                // 0 when nothing matches.
                cmd.CommandText = "SELECT count(BIGLOGICS_LOG.ID) " +
                                "FROM BIGLOGICS_LOG " +
                                "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=ID_ENVIRONMENT " +
                                "LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=ID_TYPEALARM " +
                                "LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON " +

                                "WHERE ID_BIGLogic=" + IDLogic.ToString() + " AND KIND=" + ((int)Static.Enum.BIGLogicLogKind.ALARM).ToString() + " AND [STATE]=" + ((int)State).ToString() + ";";

                // ExecuteScalar returns the first column of the first row; COUNT yields an SQL
                // int, so the unboxing cast to int holds.
                AlarmCount = (int)cmd.ExecuteScalar();
                dbConn.Close();
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetCountAlarmByIDLogicAndState, exception: ", Ex.Message);
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }


            // True after both success and failure, as documented, so callers must rely on
            // AlarmCount, which is 0 after an error.
            return true;
        }

        /// <summary>
        /// Get List of BIGAlarmType object
        /// </summary>
        /// <param name="UserLanguage">User Language</param>
        /// <param name="AlarmTypes">Out List of BIGAlarmType object </param>
        /// <returns>True if any alarm type was found</returns>
        public bool WWW_GetAlarmTypes(string UserLanguage, out List<BIGAlarmType> AlarmTypes)
        {
            bool ret = false;
            
            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Assigned before the try so the out list is never null.
            AlarmTypes = new List<BIGAlarmType>();

            try
            {
                AlarmTypes.Clear();

                cmd = new SqlCommand();

                dbConn.ConnectionString = _connectionString;

                cmd.Connection = dbConn;

                cmd.CommandType = System.Data.CommandType.Text;


                dbConn.Open();


                // Counts are built in nested derived tables. T1 groups TYPE_ALARM with its
                // NOTIFTRUE relations into AlarmNotificationsCount, T2 adds NOTIFFALSE relations
                // as NoAlarmNotificationsCount, T3 adds BIGLOGICS rows using the type as
                // AlarmsCount, and the outer query joins IMAGES twice for the on and off image
                // names and files. Counting at separate levels keeps one join from multiplying
                // another: a type with 2 true and 3 false relations and 4 logics gets 2, 3 and 4,
                // where one flat join would give 24 for each. COUNT over a left-joined column
                // gives 0 where nothing matched.
                cmd.CommandText = "SELECT T3.*, IMAGEON.NAME AS IMAGEON_NAME,IMAGEON.[IMAGE] AS IMAGEON_FILE,IMAGEOFF.NAME AS IMAGEOFF_NAME,IMAGEOFF.[IMAGE] AS IMAGEOFF_FILE FROM (" +
                                    "SELECT T2.*, " +
                                    "COUNT([BIGLOGICS].[ID]) AS AlarmsCount " +
                                    "FROM (" +

                                    "SELECT T1.*, " +

                                     "COUNT(NFALSE.[ID_NOTIFICATION]) AS NoAlarmNotificationsCount " +

                                     "FROM (" +

                                    "SELECT [TYPE_ALARM].[ID]" +
                                   ",[TYPE_ALARM].[DESCRIPTION]" +
                                     ",[MESSAGE]" +
                                     ",[MESSAGE_SOLUTION]" +
                                     ",[LEVEL]" +
                                     ",[BACKCOLOR]" +
                                     ",[IS_DEFAULTTYPE]" +
                                     ",[DESCRIPTION_1031]" +
                                     ",[DESCRIPTION_1033]" +
                                     ",[DESCRIPTION_1034]" +
                                     ",[DESCRIPTION_1036]" +
                                     ",[MESSAGE_1031]" +
                                     ",[MESSAGE_1033]" +
                                     ",[MESSAGE_1034]" +
                                     ",[MESSAGE_1036]" +
                                     ",[MESSAGE_SOLUTION_1031]" +
                                     ",[MESSAGE_SOLUTION_1033]" +
                                     ",[MESSAGE_SOLUTION_1034]" +
                                     ",[MESSAGE_SOLUTION_1036]" +
                                   ",[ID_IMAGEON]" +
                                   ",[ID_IMAGEOFF]" +



                                     ", COUNT(NTRUE.[ID_NOTIFICATION]) AS AlarmNotificationsCount " +

                                    "FROM [TYPE_ALARM] " +
                                    "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] NTRUE " +
                                    "ON NTRUE.[ObjectID] =[TYPE_ALARM].[ID] AND NTRUE.[ObjectKind]="+((int)global::BIG.Static.Enum.NotificationObjectKind.NOTIFTRUE).ToString()+" "+
                                    "GROUP BY [TYPE_ALARM].[ID]" +
                                   ",[TYPE_ALARM].[DESCRIPTION]" +
                                     ",[MESSAGE]" +
                                     ",[MESSAGE_SOLUTION]" +
                                     ",[LEVEL]" +
                                     ",[BACKCOLOR]" +
                                     ",[IS_DEFAULTTYPE]" +
                                     ",[DESCRIPTION_1031]" +
                                     ",[DESCRIPTION_1033]" +
                                     ",[DESCRIPTION_1034]" +
                                     ",[DESCRIPTION_1036]" +
                                     ",[MESSAGE_1031]" +
                                     ",[MESSAGE_1033]" +
                                     ",[MESSAGE_1034]" +
                                     ",[MESSAGE_1036]" +
                                     ",[MESSAGE_SOLUTION_1031]" +
                                     ",[MESSAGE_SOLUTION_1033]" +
                                     ",[MESSAGE_SOLUTION_1034]" +
                                     ",[MESSAGE_SOLUTION_1036]" +
                                   ",[ID_IMAGEON]" +
                                   ",[ID_IMAGEOFF]" +
                                    ") AS T1 " +

                                    "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] NFALSE " +
                                    "ON NFALSE.[ObjectID] =[T1].[ID] AND NFALSE.[ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.NOTIFFALSE).ToString() + " "+
                                    "GROUP BY [T1].[ID]" +
                                    ",[DESCRIPTION]" +
                                    ",[MESSAGE]" +
                                    ",[MESSAGE_SOLUTION]" +
                                    ",[LEVEL]" +
                                    ",[BACKCOLOR]" +
                                    ",[IS_DEFAULTTYPE]" +
                                    ",[DESCRIPTION_1031]" +
                                    ",[DESCRIPTION_1033]" +
                                    ",[DESCRIPTION_1034]" +
                                    ",[DESCRIPTION_1036]" +
                                    ",[MESSAGE_1031]" +
                                    ",[MESSAGE_1033]" +
                                    ",[MESSAGE_1034]" +
                                    ",[MESSAGE_1036]" +
                                    ",[MESSAGE_SOLUTION_1031]" +
                                    ",[MESSAGE_SOLUTION_1033]" +
                                    ",[MESSAGE_SOLUTION_1034]" +
                                    ",[MESSAGE_SOLUTION_1036]" +
                                   ",[ID_IMAGEON]" +
                                    ",[ID_IMAGEOFF]" +
                                    ", AlarmNotificationsCount" +
                                    ") AS T2 " +
                                    "LEFT OUTER JOIN [BIGLOGICS] " +
                                    "ON [BIGLOGICS].[ID_TYPEALARM] =[T2].[ID] " +
                                    "GROUP BY [T2].[ID]" +
                                    ",[T2].[DESCRIPTION]" +
                                    ",[MESSAGE]" +
                                    ",[MESSAGE_SOLUTION]" +
                                    ",[LEVEL]" +
                                    ",[BACKCOLOR]" +
                                    ",[IS_DEFAULTTYPE]" +
                                    ",[DESCRIPTION_1031]" +
                                    ",[DESCRIPTION_1033]" +
                                    ",[DESCRIPTION_1034]" +
                                    ",[DESCRIPTION_1036]" +
                                    ",[MESSAGE_1031]" +
                                    ",[MESSAGE_1033]" +
                                    ",[MESSAGE_1034]" +
                                    ",[MESSAGE_1036]" +
                                    ",[MESSAGE_SOLUTION_1031]" +
                                    ",[MESSAGE_SOLUTION_1033]" +
                                    ",[MESSAGE_SOLUTION_1034]" +
                                    ",[MESSAGE_SOLUTION_1036]" +
                                   ",[ID_IMAGEON]" +
                                    ",[ID_IMAGEOFF]" +
                                    ",AlarmNotificationsCount" +
                                    ",NoAlarmNotificationsCount" +
                                ") AS T3 " +
                                "LEFT OUTER JOIN [IMAGES] IMAGEON ON IMAGEON.ID=T3.ID_IMAGEON "+
                                 "LEFT OUTER JOIN [IMAGES] IMAGEOFF ON IMAGEOFF.ID= T3.ID_IMAGEOFF "+
                                 "ORDER BY [DESCRIPTION]";
                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // UserLanguage goes to the constructor along with the row, which carries
                        // every *_10xx description and message column.
                        AlarmTypes.Add(new BIGAlarmType(UserLanguage, ref Reader));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                // Must be closed before cmd is reused below, because by default a connection
                // allows only one open reader, and the scalar queries share this connection.
                Reader.Close();

                // Two extra scalar queries per type, so N alarm types cost 2N more round trips on
                // the same open connection.
                if (AlarmTypes.Count > 0)
                {
                    for (int i = 0; i < AlarmTypes.Count; i++)
                    {
                     
                        // FOR XML PATH('') joins every matching ID_Notification, each followed by
                        // '|', into one string, so IDs 5 and 9 give "5|9|"; ISNULL turns no
                        // matches into an empty string.
                        cmd.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" +((int)global::BIG.Static.Enum.NotificationObjectKind.NOTIFTRUE).ToString()+" AND [ObjectID]=" + AlarmTypes[i].ID.ToString() + " FOR XML PATH ('')), '')) AS IDsNotificationTrue";
                        AlarmTypes[i].AlarmNotificationIDs = cmd.ExecuteScalar().ToString();

                        // Same concatenation for NOTIFFALSE relations, stored as
                        // NoAlarmNotificationIDs.
                        cmd.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]="+ ((int)global::BIG.Static.Enum.NotificationObjectKind.NOTIFFALSE).ToString()+" AND [ObjectID]=" + AlarmTypes[i].ID.ToString() + " FOR XML PATH ('')), '')) AS IDsNotificationTrue";
                        AlarmTypes[i].NoAlarmNotificationIDs = cmd.ExecuteScalar().ToString();
                    }
                }


                dbConn.Close();
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetAlarmTypes, exception: ", Ex.Message);

                // On error the out list keeps any types read before the failure, possibly with
                // their ID strings not yet filled in.
                ret = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }


            return ret;
        }
   
        


    }
}

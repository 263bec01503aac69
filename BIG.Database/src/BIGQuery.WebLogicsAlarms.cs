/*
 * Reads calendars, logic groups, alarms and generic logics from SQL Server into model objects,
 * with each method opening its own SqlConnection and releasing it in a finally block. Every method
 * runs one main SELECT, builds one object per row through a constructor that takes the reader by
 * ref, and closes the reader. It then loops over the results and runs follow-up queries on the
 * same command to attach related IDs. The return value is true only when the main query produced
 * at least one row and no exception occurred; any exception is logged through _bigLogger when it
 * is set, and false is returned. Related-ID strings are built server-side with FOR XML PATH(''),
 * which concatenates each ID followed by a pipe, so IDs 4 and 9 become "4|9|" and no matches
 * become "".
 */
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using BIG.Database.Classes.Web;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        #region [ Logica ]
        /// <summary>
        /// calendarList, elenco calendari
        /// </summary>
        public bool WWW_GetCalendarByWhereClause(int idUser, string userLang, string whereClause, out List<BIGCalendar> calendarList, out Exception ExceptionObj)
        {
            // Loads calendars that match whereClause, each with a count of its slave calendars.
            // For every calendar it then fetches the slave IDs and this user's visibility setting.
            // ExceptionObj is null on success and holds the caught exception otherwise.
            var result = false;
            var conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;
            string strLang = "";
            if (userLang != "it" && userLang != "en")
            {
                strLang = userLang;
            }
            else if (userLang == "en")
            {
                strLang = "ENG";
            }
            else
            {
                strLang = "ITA";
            }
            ExceptionObj = null;
            // The default filter applies only when whereClause is exactly empty; a null
            // whereClause concatenates as nothing and leaves the query unfiltered. The main query
            // already holds "WHERE 1=1", so the default clause and any caller clause must start
            // with AND, or with another operator that continues the condition. The default clause
            // keeps calendars whose country code matches, or that have no country code at all.
            if (whereClause == "")
            {
                whereClause = " AND (COUNTRY_CODE = @CountryCode OR CALENDARS.COUNTRY_CODE IS NULL OR CALENDARS.COUNTRY_CODE = '') ";
            }
            // calendarList is assigned before the try, so the out parameter is set on every path,
            // including failure.
            calendarList = new List<BIGCalendar>();
            try
            {
                calendarList.Clear();
                comm = new SqlCommand();
                // The parameter is added whatever whereClause holds, so a caller-supplied clause
                // may also reference @CountryCode.
                comm.Parameters.AddWithValue("@CountryCode", strLang ?? "");
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                // LEFT OUTER JOIN keeps calendars with no slaves, and COUNT over the joined ID
                // ignores the NULLs, so such a calendar gets CALENDAR_SLAVE_COUNT 0. The GROUP BY
                // has to list every non-aggregated column in the SELECT. A NULL country code comes
                // back as '-' and a NULL timestamp as the fixed default date.
                comm.CommandText = @"SELECT CALENDARS.ID, 
                                            CALENDARS.NAME, 
                                            CALENDARS.DESCRIPTION, 
                                            CALENDARS.ACTIVE, 
                                            CALENDARS.SYSTEM_DEFINED, 
                                            CALENDARS.KIND, 
                                            CALENDARS.COLOR,
                                            ISNULL(CALENDARS.COUNTRY_CODE, '-') AS COUNTRY_CODE,
                                            COUNT(CALENDARS_CALENDARS.ID) AS CALENDAR_SLAVE_COUNT,
                                            ISNULL(CALENDARS.TIMESTAMP, '2000-01-01 00:00:00:000') AS TimeStampCalendar 
                                            FROM CALENDARS 
                                            LEFT OUTER JOIN CALENDARS_CALENDARS ON CALENDARS.ID = CALENDARS_CALENDARS.ID_CALENDAR_MASTER 
                                            WHERE 1=1 " + whereClause + @"
                                            GROUP BY CALENDARS.ID, CALENDARS.NAME, CALENDARS.DESCRIPTION, CALENDARS.ACTIVE, 
                                            CALENDARS.SYSTEM_DEFINED, CALENDARS.KIND, CALENDARS.COLOR, CALENDARS.COUNTRY_CODE, CALENDARS.TIMESTAMP";

                rdr = comm.ExecuteReader();

                // result becomes true as soon as at least one row exists. An empty result leaves
                // calendarList empty and the method returns false without error.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // One BIGCalendar is created for each row, built from the reader
                        // positioned on that row.
                        calendarList.Add(new BIGCalendar(ref rdr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // The reader must be closed before comm runs again below. Unless MARS is enabled,
                // a connection cannot run another command while a data reader on it is still open.
                rdr.Close();
                for (int i = 0; i < calendarList.Count; i++)
                {
                    // The list is always replaced with a fresh empty one, so calendars without
                    // slaves end up with an empty, non-null list.
                    calendarList[i].SlaveCalendarsIDs = new List<int>();
                    // The slave lookup runs only when the count read with the row is positive,
                    // which saves a round trip for calendars with no slaves.
                    if (calendarList[i].SlaveCalendarsCount > 0)
                    {
                        // comm still carries the @CountryCode parameter from above. This query
                        // does not use it, so it has no effect here.
                        comm.CommandText = @"SELECT ID_CALENDAR_SLAVE AS SlaveCalendarsIDs 
                                        FROM [CALENDARS_CALENDARS] WHERE [ID_CALENDAR_MASTER]=" + calendarList[i].ID.ToString();

                        rdr = comm.ExecuteReader();
                        while (rdr.Read())
                        {
                            calendarList[i].SlaveCalendarsIDs.Add(Convert.ToInt32(rdr["SlaveCalendarsIDs"]));
                        }
                        rdr.Close();
                    }
                    // The setting name is built from the calendar ID. For example, calendar 12 and
                    // user 3 look up NAME 'CalendarVisible_12' with ID_USER 3.
                    comm.CommandText = @"SELECT VALUE FROM SETTINGS WHERE ID_USER = " + idUser.ToString() + " AND NAME = 'CalendarVisible_" + calendarList[i].ID.ToString() + "'";
                    // With no setting row, the calendar defaults to visible. With a row, only the
                    // exact, case-sensitive text "TRUE" makes it visible, so "true" or a NULL
                    // VALUE (DBNull, whose ToString is "") makes it hidden.
                    if (comm.ExecuteScalar() != null)
                    {

                        if (comm.ExecuteScalar().ToString() == "TRUE")
                        {
                            calendarList[i].Visible = true;
                        }
                        else
                        {
                            calendarList[i].Visible = false;
                        }
                    }
                    else
                    {
                        calendarList[i].Visible = true;
                    }
                }
                // The connection is closed on the success path before returning. The finally block
                // then finds it closed and skips its own close.
                conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // By the time of an exception, calendarList may already hold calendars whose slave
                // IDs or visibility were never filled in.
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCalendars, exception: ", ex.Message);
                }
                result = false;
                return result;
            }
            finally
            {
                // This cleanup covers the exception path, where the reader or connection may still
                // be open. On success both are already closed, so the state checks do nothing.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                    {
                        rdr.Close();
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
        }
        #endregion

        #region [ Gestione BIG4 V2.0 ]

        /// <summary>
        /// Loads logic groups with a count of their logics, then attaches a pipe-separated list of
        /// logic IDs to each group that has any. Where goes directly after WHERE, so it must be a
        /// complete condition. An empty string returns every group, and a null string throws on
        /// Where.Length, which the catch turns into a logged false.
        /// </summary>
        public bool WWW_GetLogicGroup(string Where, out List<BIGLogicGroup> logicGroupList)
        {
            var result = false;
            var conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;
            logicGroupList = new List<BIGLogicGroup>();
            try
            {
                logicGroupList.Clear();
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                // Only the WHERE clause differs between the two commands. The join and the GROUP
                // BY must stay identical in both branches.
                if (Where.Length > 0)
                {
                    // The GroupID > 0 condition sits in the ON clause rather than the WHERE
                    // clause, so groups with no logics still appear with LogicCount 0. SELECT
                    // [BIGLOGIC_GROUPS].* is grouped by five named columns, so any new column
                    // added to that table must also be added to both GROUP BY lists, or the query
                    // fails.
                    comm.CommandText = @"SELECT [BIGLOGIC_GROUPS].*, COUNT([BIGLOGICS].ID) AS LogicCount
                                     FROM BIGLOGIC_GROUPS LEFT OUTER JOIN [BIGLOGICS] ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID AND [BIGLOGICS].GroupID > 0
                                     WHERE " + Where +
                                        @" GROUP BY [BIGLOGIC_GROUPS].ID, [BIGLOGIC_GROUPS].NAME, [BIGLOGIC_GROUPS].Description, [BIGLOGIC_GROUPS].USERNAME, [BIGLOGIC_GROUPS].TIMESTAMP";
                }
                else
                {
                    comm.CommandText = @"SELECT [BIGLOGIC_GROUPS].*, COUNT([BIGLOGICS].ID) AS LogicCount
                                     FROM BIGLOGIC_GROUPS LEFT OUTER JOIN [BIGLOGICS] ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID AND [BIGLOGICS].GroupID > 0
                                        GROUP BY [BIGLOGIC_GROUPS].ID, [BIGLOGIC_GROUPS].NAME, [BIGLOGIC_GROUPS].Description, [BIGLOGIC_GROUPS].USERNAME, [BIGLOGIC_GROUPS].TIMESTAMP";

                }
                rdr = comm.ExecuteReader();

                // As with calendars, true means at least one group row was read.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // One BIGLogicGroup is built per row from the current reader position.
                        logicGroupList.Add(new BIGLogicGroup(ref rdr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // The reader is closed here so the per-group scalar queries below can use the same
                // connection.
                rdr.Close();
                for (int i = 0; i < logicGroupList.Count; i++)
                {
                    // LogicIDs is filled only for groups with a positive count. Groups without
                    // logics keep whatever value the BIGLogicGroup constructor left.
                    if (logicGroupList[i].LogicCount > 0)
                    {
                        // For group 5 holding logics 10 and 11, this returns "10|11|". ISNULL
                        // turns the no-match case into '' rather than NULL, so the ToString on the
                        // next line gets a string.
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID]) + '|' FROM [BIGLOGICS] WHERE [GroupID]=" + logicGroupList[i].ID.ToString() + @" FOR XML PATH ('')), '')) AS LogicIDs ";
                        logicGroupList[i].LogicIDs = comm.ExecuteScalar().ToString();
                    }
                }

                conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // The failure is logged and reported as false. logicGroupList keeps any groups
                // that were read before the exception.
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetLogicCroup, exception: ", ex.Message);
                result = false;
                return result;
            }
            finally
            {
                // This releases the reader and connection if an exception left them open.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                    {
                        rdr.Close();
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
        }

        /// <summary>
        /// Loads every alarm-kind logic with four counts: true-notification relations,
        /// false-notification relations, true scenarios and false scenarios. It then fills the
        /// matching pipe-separated ID strings for each alarm whose count is positive.
        /// </summary>
        public bool WWW_GetAlarms(out List<BIGLogicAlarm> alarmList)
        {
            var result = false;
            var conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;
            alarmList = new List<BIGLogicAlarm>();
            try
            {
                alarmList.Clear();
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // Each count is added in its own nested layer (T1 to T4) with a separate LEFT
                // OUTER JOIN and GROUP BY. Joining all four tables in one grouping would multiply
                // the rows: an alarm with 2 true notifications and 3 true scenarios would report 6
                // for both. The ObjectKind filters sit in the ON clauses, so alarms with no
                // relations survive with count 0. Every GROUP BY must repeat all columns carried
                // up from the inner layer.
                comm.CommandText = @"SELECT T4.*,
                                    COUNT([BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC) AS ScenarioFalseCount 
                                    FROM (SELECT T3.*, COUNT([BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC) AS ScenarioTrueCount
                                    FROM (SELECT T2.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationFalseCount
                                    FROM (SELECT T1.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationTrueCount FROM 
                                    (SELECT [BIGLOGICS].ID, 
                                    [BIGLOGICS].DESCRIPTION AS Name, 
                                    [BIGLOGICS].GroupId,
                                    ISNULL([BIGLOGIC_GROUPS].Name, '') AS GroupName, [BIGLOGICS].Active, [BIGLOGICS].NotificationKind, [BIGLOGICS].Log, ISNULL(ID_TYPEALARM, '') AS IDTypeAlarm, ISNULL([TYPE_ALARM].DESCRIPTION, '') AS NameTypeAlarm, CAST(ISNULL(TrueCommands, '') AS NVARCHAR(MAX)) AS TrueCommands, 
                                    CAST(ISNULL(FalseCommands, '') AS NVARCHAR(MAX)) AS FalseCommands, 
                                    ISNULL(RESET_COMMANDS, '') AS ResetCommands, ISNULL(VIEW_COMMANDS,'') AS ViewCommands FROM BIGLOGICS 
                                    LEFT OUTER JOIN [BIGLOGIC_GROUPS] ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID
                                    LEFT OUTER JOIN [TYPE_ALARM] ON [BIGLOGICS].ID_TYPEALARM = [TYPE_ALARM].ID
                                    wHERE [BIGLOGICS].Kind = " + ((int)global::BIG.Static.Enum.BIGLogicKind.Alarm).ToString() + @") AS T1
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T1.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() + @"
                                    GROUP BY T1.ID, T1.Name, T1.GroupId, T1.GroupName, T1.Active, T1.NotificationKind, T1.Log, T1.IDTypeAlarm, T1.NameTypeAlarm, T1.TrueCommands, T1.FalseCommands, T1.ResetCommands, T1.ViewCommands
                                    ) AS T2
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T2.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() + @"
                                     GROUP BY T2.ID, T2.Name, T2.GroupId, T2.GroupName, T2.Active, T2.NotificationKind, T2.Log, T2.IDTypeAlarm, T2.NameTypeAlarm, T2.NotificationTrueCount, T2.TrueCommands, T2.FalseCommands, T2.ResetCommands, T2.ViewCommands
                                    ) AS T3
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] ON T3.ID = [BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC
                                    GROUP BY T3.ID, T3.Name, T3.GroupId, T3.GroupName, T3.Active, T3.NotificationKind, T3.Log, T3.IDTypeAlarm, T3.NameTypeAlarm, T3.NotificationTrueCount, T3.NotificationFalseCount, T3.TrueCommands, T3.FalseCommands, T3.ResetCommands, T3.ViewCommands
                                    ) AS T4
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_FALSE] ON T4.ID = [BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC
                                    GROUP BY T4.ID, T4.Name, T4.GroupId, T4.GroupName, T4.Active, T4.NotificationKind, T4.Log, T4.IDTypeAlarm, T4.NameTypeAlarm, T4.NotificationTrueCount, T4.NotificationFalseCount, T4.TrueCommands, T4.FalseCommands, T4.ResetCommands, T4.ViewCommands, T4.ScenarioTrueCount
                                    ";
                rdr = comm.ExecuteReader();

                // result is true only if at least one alarm row came back.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // One BIGLogicAlarm is built per row, using the column aliases produced by
                        // the outermost query.
                        alarmList.Add(new BIGLogicAlarm(ref rdr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // The reader has to be closed before comm is reused for the per-alarm scalar
                // queries.
                rdr.Close();

                // Each alarm triggers up to four scalar queries, and only for counts above zero.
                // An alarm with every count at zero costs no extra round trips, and its ID strings
                // keep their constructor values.
                for (int i = 0; i < alarmList.Count; i++)
                {
                    if (alarmList[i].NotificationTrueCount > 0)
                    {
                        // This uses the same BIGAlarmTrue object kind as the T1 join, so the ID
                        // list covers exactly the relations that NotificationTrueCount counted.
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() +
                        " AND [ObjectID]=" + alarmList[i].ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationTrueIDs";
                        alarmList[i].NotificationTrueIDs = comm.ExecuteScalar().ToString();
                    }
                    if (alarmList[i].NotificationFalseCount > 0)
                    {
                        // This mirrors the true-notification lookup but uses the BIGAlarmFalse
                        // kind, so it matches NotificationFalseCount.
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() +
                        " AND [ObjectID]=" + alarmList[i].ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationFalseIDs";
                        alarmList[i].NotificationFalseIDs = comm.ExecuteScalar().ToString();
                    }
                    if (alarmList[i].ScenarioTrueCount > 0)
                    {
                        // Scenario lists come from BIGLOGIC_SCENARIO_TRUE keyed by ID_BIGLOGIC. No
                        // object kind filter is needed here, matching how ScenarioTrueCount was
                        // computed.
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + alarmList[i].ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioTrueIDs";
                        alarmList[i].ScenarioTrueIDs = comm.ExecuteScalar().ToString();
                    }
                    if (alarmList[i].ScenarioFalseCount > 0)
                    {
                        // This is the false-scenario counterpart, read from
                        // BIGLOGIC_SCENARIO_FALSE.
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + alarmList[i].ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioFalseIDs";
                        alarmList[i].ScenarioFalseIDs = comm.ExecuteScalar().ToString();
                    }
                }

                conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // On failure, alarmList may hold alarms whose ID strings were only partly filled.
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetAlarm, exception: ", ex.Message);
                result = false;
                return result;
            }
            finally
            {
                // This cleanup guards the exception path; after a normal return, both objects are
                // already closed.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                    {
                        rdr.Close();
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
        }

        /// <summary>
        /// Loads a single alarm by ID with the same nested counting query as WWW_GetAlarms, then
        /// fills its four ID strings. alarm starts as a default BIGLogicAlarm, so the out value is
        /// never null. An unknown ID, or an ID that is not an alarm-kind logic, returns false with
        /// that default object.
        /// </summary>
        public bool WWW_GetAlarmByID(int idAlarm, out BIGLogicAlarm alarm)
        {
            var result = false;
            var conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;
            alarm = new BIGLogicAlarm();
            try
            {
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();
                // The ID filter sits inside T1, so every outer aggregation works on that one logic
                // only. The column list must stay in step with WWW_GetAlarms, because both results
                // feed the same BIGLogicAlarm constructor.
                comm.CommandText = @"SELECT T4.*,
                                    COUNT([BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC) AS ScenarioFalseCount 
                                    FROM (SELECT T3.*, COUNT([BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC) AS ScenarioTrueCount
                                    FROM (SELECT T2.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationFalseCount
                                    FROM (SELECT T1.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationTrueCount FROM 
                                    (SELECT [BIGLOGICS].ID, 
                                    [BIGLOGICS].DESCRIPTION AS Name, 
                                    [BIGLOGICS].GroupId,
                                    ISNULL([BIGLOGIC_GROUPS].Name, '') AS GroupName, [BIGLOGICS].Active, [BIGLOGICS].NotificationKind, [BIGLOGICS].Log, ISNULL(ID_TYPEALARM, '') AS IDTypeAlarm, ISNULL([TYPE_ALARM].DESCRIPTION, '') AS NameTypeAlarm, CAST(ISNULL(TrueCommands, '') AS NVARCHAR(MAX)) AS TrueCommands, 
                                    CAST(ISNULL(FalseCommands, '') AS NVARCHAR(MAX)) AS FalseCommands, 
                                    ISNULL(RESET_COMMANDS, '') AS ResetCommands, ISNULL(VIEW_COMMANDS,'') AS ViewCommands FROM BIGLOGICS 
                                    LEFT OUTER JOIN [BIGLOGIC_GROUPS] ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID
                                    LEFT OUTER JOIN [TYPE_ALARM] ON [BIGLOGICS].ID_TYPEALARM = [TYPE_ALARM].ID
                                    wHERE [BIGLOGICS].Kind = " + ((int)global::BIG.Static.Enum.BIGLogicKind.Alarm).ToString() +
                                    " AND [BIGLOGICS].ID = " + idAlarm.ToString() + @") AS T1
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T1.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() + @"
                                    GROUP BY T1.ID, T1.Name, T1.GroupId, T1.GroupName, T1.Active, T1.NotificationKind, T1.Log, T1.IDTypeAlarm, T1.NameTypeAlarm, T1.TrueCommands, T1.FalseCommands, T1.ResetCommands, T1.ViewCommands
                                    ) AS T2
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T2.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() + @"
                                     GROUP BY T2.ID, T2.Name, T2.GroupId, T2.GroupName, T2.Active, T2.NotificationKind, T2.Log, T2.IDTypeAlarm, T2.NameTypeAlarm, T2.NotificationTrueCount, T2.TrueCommands, T2.FalseCommands, T2.ResetCommands, T2.ViewCommands
                                    ) AS T3
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] ON T3.ID = [BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC
                                    GROUP BY T3.ID, T3.Name, T3.GroupId, T3.GroupName, T3.Active, T3.NotificationKind, T3.Log, T3.IDTypeAlarm, T3.NameTypeAlarm, T3.NotificationTrueCount, T3.NotificationFalseCount, T3.TrueCommands, T3.FalseCommands, T3.ResetCommands, T3.ViewCommands
                                    ) AS T4
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_FALSE] ON T4.ID = [BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC
                                    GROUP BY T4.ID, T4.Name, T4.GroupId, T4.GroupName, T4.Active, T4.NotificationKind, T4.Log, T4.IDTypeAlarm, T4.NameTypeAlarm, T4.NotificationTrueCount, T4.NotificationFalseCount, T4.TrueCommands, T4.FalseCommands, T4.ResetCommands, T4.ViewCommands, T4.ScenarioTrueCount
                                    ";
                rdr = comm.ExecuteReader();

                if (rdr.HasRows)
                {
                    // Each row read replaces alarm, so if several rows ever came back, the last
                    // one would be kept.
                    while (rdr.Read())
                    {
                        alarm = new BIGLogicAlarm(ref rdr);
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // The reader is closed before the follow-up scalar queries reuse the connection.
                rdr.Close();

                // The follow-ups use alarm.ID as read from the row, which equals idAlarm when the
                // alarm was found.
                if (alarm.NotificationTrueCount > 0)
                {
                    comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() +
                        " AND [ObjectID]=" + alarm.ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationTrueIDs";
                    alarm.NotificationTrueIDs = comm.ExecuteScalar().ToString();
                }
                // The false-notification list is fetched only when its count is positive, as in
                // the list method.
                if (alarm.NotificationFalseCount > 0)
                {
                    comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() +
                        " AND [ObjectID]=" + alarm.ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationFalseIDs";
                    alarm.NotificationFalseIDs = comm.ExecuteScalar().ToString();
                }
                // The true-scenario IDs for this one alarm use the same pipe-terminated format.
                if (alarm.ScenarioTrueCount > 0)
                {
                    comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + alarm.ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioTrueIDs";
                    alarm.ScenarioTrueIDs = comm.ExecuteScalar().ToString();
                }
                // The false-scenario IDs are the last of the four lookups, after which the
                // connection is closed.
                if (alarm.ScenarioFalseCount > 0)
                {
                    comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + alarm.ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioFalseIDs";
                    alarm.ScenarioFalseIDs = comm.ExecuteScalar().ToString();
                }

                conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // The failure is logged and false is returned; alarm keeps whatever had been
                // assigned before the exception.
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetAlarm, exception: ", ex.Message);
                result = false;
                return result;
            }
            finally
            {
                // Any reader or connection left open by an exception is closed here.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                    {
                        rdr.Close();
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
        }

        /// <summary>
        /// Loads both alarm and activation logics as BIGLogic objects, adding each logic's kind and
        /// IDActivationLogic to the same four counts and ID strings used for alarms.
        /// </summary>
        public bool WWW_GetGenericLogics(out List<BIGLogic> logicList)
        {
            var result = false;
            var conn = new SqlConnection();
            SqlCommand comm;
            SqlDataReader rdr = null;
            logicList = new List<BIGLogic>();
            try
            {
                logicList.Clear();
                comm = new SqlCommand();
                conn.ConnectionString = _connectionString;
                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                conn.Open();

                // The OR between the two kinds sits inside the T1 parentheses, so it cannot
                // combine with the outer join conditions. LogicKind and IDActivationLogic are
                // carried through every GROUP BY. ORDER BY LogicKind DESC puts the kind with the
                // larger enum value first. Notification counts use the BIGAlarmTrue and
                // BIGAlarmFalse kinds for both logic kinds.
                comm.CommandText = @"SELECT T4.*,
                                    COUNT([BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC) AS ScenarioFalseCount 
                                    FROM (SELECT T3.*, COUNT([BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC) AS ScenarioTrueCount
                                    FROM (SELECT T2.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationFalseCount
                                    FROM (SELECT T1.*, COUNT([NOTIFICATION_RELATIONS].ObjectID) AS NotificationTrueCount FROM 
                                    (SELECT [BIGLOGICS].ID, 
                                    [BIGLOGICS].DESCRIPTION AS Name, 
                                    [IDActivationLogic],
                                    [BIGLOGICS].Kind AS LogicKind,
                                    [BIGLOGICS].GroupId,
                                    ISNULL([BIGLOGIC_GROUPS].Name, '') AS GroupName, [BIGLOGICS].Active, [BIGLOGICS].NotificationKind, [BIGLOGICS].Log, ISNULL(ID_TYPEALARM, '') AS IDTypeAlarm, ISNULL([TYPE_ALARM].DESCRIPTION, '') AS NameTypeAlarm, CAST(ISNULL(TrueCommands, '') AS NVARCHAR(MAX)) AS TrueCommands, 
                                    CAST(ISNULL(FalseCommands, '') AS NVARCHAR(MAX)) AS FalseCommands, 
                                    ISNULL(RESET_COMMANDS, '') AS ResetCommands, ISNULL(VIEW_COMMANDS,'') AS ViewCommands FROM BIGLOGICS 
                                    LEFT OUTER JOIN [BIGLOGIC_GROUPS] ON [BIGLOGICS].GroupID = [BIGLOGIC_GROUPS].ID
                                    LEFT OUTER JOIN [TYPE_ALARM] ON [BIGLOGICS].ID_TYPEALARM = [TYPE_ALARM].ID
                                    wHERE [BIGLOGICS].Kind = " + ((int)global::BIG.Static.Enum.BIGLogicKind.Alarm).ToString() +
                                    " OR [BIGLOGICS].Kind = " + ((int)global::BIG.Static.Enum.BIGLogicKind.ActivationLogic).ToString() + @") AS T1
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T1.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() + @"
                                    GROUP BY T1.ID, T1.Name, T1.LogicKind, T1.IDActivationLogic, T1.GroupId, T1.GroupName, T1.Active, T1.NotificationKind, T1.Log, T1.IDTypeAlarm, T1.NameTypeAlarm, T1.TrueCommands, T1.FalseCommands, T1.ResetCommands, T1.ViewCommands
                                    ) AS T2
                                    LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON T2.ID = [NOTIFICATION_RELATIONS].ObjectID AND [NOTIFICATION_RELATIONS].ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() + @"
                                     GROUP BY T2.ID, T2.Name, T2.LogicKind,  T2.IDActivationLogic, T2.GroupId, T2.GroupName, T2.Active, T2.NotificationKind, T2.Log, T2.IDTypeAlarm, T2.NameTypeAlarm, T2.NotificationTrueCount, T2.TrueCommands, T2.FalseCommands, T2.ResetCommands, T2.ViewCommands
                                    ) AS T3
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] ON T3.ID = [BIGLOGIC_SCENARIO_TRUE].ID_BIGLOGIC
                                    GROUP BY T3.ID, T3.Name, T3.LogicKind,  T3.IDActivationLogic, T3.GroupId, T3.GroupName, T3.Active, T3.NotificationKind, T3.Log, T3.IDTypeAlarm, T3.NameTypeAlarm, T3.NotificationTrueCount, T3.NotificationFalseCount, T3.TrueCommands, T3.FalseCommands, T3.ResetCommands, T3.ViewCommands
                                    ) AS T4
                                    LEFT OUTER JOIN [BIGLOGIC_SCENARIO_FALSE] ON T4.ID = [BIGLOGIC_SCENARIO_FALSE].ID_BIGLOGIC
                                    GROUP BY T4.ID, T4.Name, T4.LogicKind,  T4.IDActivationLogic, T4.GroupId, T4.GroupName, T4.Active, T4.NotificationKind, T4.Log, T4.IDTypeAlarm, T4.NameTypeAlarm, T4.NotificationTrueCount, T4.NotificationFalseCount, T4.TrueCommands, T4.FalseCommands, T4.ResetCommands, T4.ViewCommands, T4.ScenarioTrueCount
                                    ORDER BY LogicKind DESC
                                    ";
                rdr = comm.ExecuteReader();

                // true means at least one logic of either kind was read.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // Each row becomes a BIGLogic, not a BIGLogicAlarm, so the extra LogicKind
                        // and IDActivationLogic columns are available to it.
                        logicList.Add(new BIGLogic(ref rdr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
                // The reader must be closed before the per-logic enrichment queries below.
                rdr.Close();

                // The rows are enriched in the order the query returned them, so the list keeps
                // the LogicKind DESC ordering.
                for (int i = 0; i < logicList.Count; i++)
                {
                    // True-notification IDs are filled only for logics that have such relations.
                    if (logicList[i].NotificationTrueCount > 0)
                    {
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmTrue).ToString() +
                        " AND [ObjectID]=" + logicList[i].ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationTrueIDs";
                        logicList[i].NotificationTrueIDs = comm.ExecuteScalar().ToString();
                    }
                    // The false-notification ID list is fetched only when its count is positive.
                    if (logicList[i].NotificationFalseCount > 0)
                    {
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_Notification]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIGAlarmFalse).ToString() +
                        " AND [ObjectID]=" + logicList[i].ID.ToString() + " FOR XML PATH ('')), '')) AS NotificationFalseIDs";
                        logicList[i].NotificationFalseIDs = comm.ExecuteScalar().ToString();
                    }
                    // True-scenario IDs come from BIGLOGIC_SCENARIO_TRUE for this logic.
                    if (logicList[i].ScenarioTrueCount > 0)
                    {
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + logicList[i].ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioTrueIDs";
                        logicList[i].ScenarioTrueIDs = comm.ExecuteScalar().ToString();
                    }
                    // False-scenario IDs are the last lookup for each logic.
                    if (logicList[i].ScenarioFalseCount > 0)
                    {
                        comm.CommandText = @"SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_SCENARIO]) + '|' FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + logicList[i].ID.ToString() +
                        " FOR XML PATH ('')), '')) AS ScenarioFalseIDs";
                        logicList[i].ScenarioFalseIDs = comm.ExecuteScalar().ToString();
                    }
                }

                conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // The failure is logged under this method's name and reported as false; logicList
                // keeps any entries read so far.
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetGenericLogics, exception: ", ex.Message);
                result = false;
                return result;
            }
            finally
            {
                // The finally block closes the reader and connection only if an exception left
                // them open.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                    {
                        rdr.Close();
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
        }

        #endregion
    }
}

/*
 * Loads schedule-kind logic records for the web layer, each with its schedule row and with counts
 * of linked scenarios, calendars, notifications and reports. The two lookup methods build a filter
 * fragment and pass it to WWW_GetSchedulingByWhereClause. That method runs one aggregate query and
 * can filter rows by user permission. It then reuses the same open connection and command to fill
 * each result's ID lists, with one extra query per non-zero count. Failures come back through the
 * out exception and a false result rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes.Web;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the first scheduling whose logic ID matches, or null when the query finds no
        /// rows or fails; ExceptionObj is set only on failure. The fragment starts with " AND "
        /// because the base query ends in "WHERE 1=1".
        /// </summary>
        public BIGScheduling WWW_GetSchedulingByIDLogic(int IDLogic, out Exception ExceptionObj)
        {
            ExceptionObj = null;
            List<BIGScheduling> schedulings = null;
            BIGScheduling ret = null;

            if (WWW_GetSchedulingByWhereClause(" AND [BIGLOGIC_SCHEDULE].ID_BIGLogic = " + IDLogic ,out schedulings, out ExceptionObj))
                ret = schedulings[0];

            return ret;
        }

        /// <summary>
        /// Works like the logic lookup but filters on the schedule row's own ID, so ID 7 appends "
        /// AND [BIGLOGIC_SCHEDULE].ID = 7".
        /// </summary>
        public BIGScheduling WWW_GetSchedulingByID(int ID, out Exception ExceptionObj)
        {
            ExceptionObj = null;
            List<BIGScheduling> schedulings = null;
            BIGScheduling ret = null;

            if (WWW_GetSchedulingByWhereClause(" AND [BIGLOGIC_SCHEDULE].ID = " + ID, out schedulings, out ExceptionObj))
                ret = schedulings[0];

            return ret;
        }

        /// <summary>
        /// whereClause is appended as-is after "WHERE 1=1", so it must be empty or start with AND.
        /// Returns true whenever the main query yields any row, even if the permission filter then
        /// drops every row and leaves Schedulings empty. IDUser of -1 skips permission checks; any
        /// higher value keeps only the logics that GetPermissionObjectByIDUserObjectID approves.
        /// </summary>
        public bool WWW_GetSchedulingByWhereClause(string whereClause, out List<BIGScheduling> Schedulings, out Exception ExceptionObj, int IDUser = -1)
        {
            bool ret = false;
            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            ExceptionObj = null;
            // Assigned before the try, so callers get an empty list rather than null even when
            // opening the connection fails.
            Schedulings = new List<BIGScheduling>();

            try
            {
                Schedulings.Clear();

                SqlCommand cm = new SqlCommand();
                MyCN.ConnectionString = _connectionString;
                cm.Connection = MyCN;
                cm.CommandType = CommandType.Text;
                MyCN.Open();

                // Nested subqueries T1 to T4 each add one count (scenarios, calendars,
                // notifications, reports) grouped per logic. This keeps one row per logic before
                // the left join to its schedule rows, and results are ordered by logic
                // description.
                cm.CommandText = "SELECT T4.*,[BIGLOGIC_SCHEDULE].* " +
                                 "FROM (SELECT T3.*,COUNT(NOTIFICATION_RELATIONS.[ID_NOTIFICATION]) AS ReportCount FROM (SELECT T2.*,COUNT(NOTIFICATION_RELATIONS.[ID_NOTIFICATION]) AS NotificationCount FROM (SELECT T1.*,COUNT([BIGLOGICS_CALENDARS].[ID]) AS CalendarCount FROM (SELECT[BIGLOGICS].[ID]  AS IDLogic, BIGLOGICS.[Description],BIGLOGICS.[Active],BIGLOGICS.[IDActivationLogic],[Activation].[DESCRIPTION] AS DescriptionActivationLogic,COUNT([BIGLOGIC_SCENARIO_TRUE].[ID]) AS ScenarioCount FROM [BIGLOGICS] LEFT OUTER JOIN [BIGLOGICS][Activation] ON [Activation].[ID]=[BIGLOGICS].[IDActivationLogic]  LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] ON [BIGLOGIC_SCENARIO_TRUE].[ID_BIGLOGIC]=[BIGLOGICS].[ID] WHERE [BIGLOGICS].[Kind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.Schedule + " AND [BIGLOGICS].DELETED=0 GROUP BY [BIGLOGICS].[ID],BIGLOGICS.[Description],BIGLOGICS.[Active],BIGLOGICS.[IDActivationLogic],[Activation].[DESCRIPTION] ) AS T1 LEFT OUTER JOIN [BIGLOGICS_CALENDARS] ON [BIGLOGICS_CALENDARS].[ID_BIGLOGIC]=[T1].[IDLogic] GROUP BY T1.[IDLogic],[Description],[Active],[IDActivationLogic],[DescriptionActivationLogic],[ScenarioCount] ) AS T2 LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].[ObjectID]=[T2].[IDLogic] AND [NOTIFICATION_RELATIONS].[ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.Logic + " GROUP BY T2.[IDLogic],[Description],[Active],[IDActivationLogic],[DescriptionActivationLogic],[ScenarioCount],[CalendarCount] ) AS T3 LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].[ObjectID]=[T3].[IDLogic] LEFT OUTER JOIN [NOTIFICATIONS] ON [NOTIFICATION_RELATIONS].[ID_Notification]=[NOTIFICATIONS].[ID] AND [NOTIFICATIONS].[WithReport]= 1 GROUP BY T3.[IDLogic], T3.[Description], T3.[Active], T3.[IDActivationLogic], T3.[DescriptionActivationLogic],[ScenarioCount],[CalendarCount], [NotificationCount] ) AS T4 " +
                                 "LEFT OUTER JOIN [BIGLOGIC_SCHEDULE] ON [BIGLOGIC_SCHEDULE].[ID_BIGLOGIC]=[T4].[IDLogic] " +
                                 "WHERE 1=1 " + whereClause +
                                 " ORDER BY [Description]";

                dr = cm.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // With no user given every row passes; otherwise permission is checked per
                        // row while the reader is still open.
                        if (((IDUser > -1) && (GetPermissionObjectByIDUserObjectID(IDUser, Convert.ToInt32(dr["IDLogic"]), BIG.Static.Enum.PermissionObjectKind.Logic))) || (IDUser == -1))
                        {
                            // The constructor takes the reader by ref and reads from its current
                            // row.
                            Schedulings.Add(new BIGScheduling(ref dr));
                        }
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                // The reader must be closed here because the same command and connection are
                // reused for the follow-up queries, and a connection allows only one open reader
                // by default.
                dr.Close();

                foreach (BIGScheduling sched in Schedulings)
                {
                    // The lists are created for every result, so callers can iterate them even
                    // when a count is zero and its query is skipped.
                    sched.ScenarioIDs = new List<int>();
                    sched.CalendarIDs = new List<int>();
                    sched.NotificationIDs = new List<int>();
                    sched.ReportIDs = new List<int>();

                    // The counts from the main query decide whether each follow-up query runs,
                    // which saves a round trip for logics with nothing linked.
                    if (sched.ScenarioCount > 0)
                    {
                        cm.CommandText = "SELECT ID_SCENARIO AS ScenarioIDs FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + sched.IDLogic;
                        dr = cm.ExecuteReader();

                        while (dr.Read())
                        {
                            sched.ScenarioIDs.Add(Convert.ToInt32(dr["ScenarioIDs"]));
                        }
                        dr.Close();
                    }

                    if (sched.CalendarCount > 0)
                    {
                        cm.CommandText = "SELECT ID_CALENDAR AS CalendarIDs FROM [BIGLOGICS_CALENDARS] WHERE [ID_BIGLOGIC]=" + sched.IDLogic;
                        dr = cm.ExecuteReader();

                        while (dr.Read())
                        {
                            sched.CalendarIDs.Add(Convert.ToInt32(dr["CalendarIDs"]));
                        }
                        dr.Close();
                    }

                    if (sched.NotificationCount > 0)
                    {
                        // Limited to logic-kind relations, matching how NotificationCount was
                        // counted in T2.
                        cm.CommandText = "SELECT ID_Notification AS NotificationIDs FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.Logic + " AND [ObjectID]=" + sched.IDLogic;
                        dr = cm.ExecuteReader();

                        while (dr.Read())
                        {
                            sched.NotificationIDs.Add(Convert.ToInt32(dr["NotificationIDs"]));
                        }
                        dr.Close();
                    }

                    if (sched.ReportCount > 0)
                    {
                        cm.CommandText = "SELECT ID_Report AS ReportIDs FROM [NOTIFICATION_RELATIONS] JOIN NOTIFICATIONS ON [NOTIFICATION_RELATIONS].ID_Notification = NOTIFICATIONS.ID WHERE [ObjectKind]=" + (int)global::BIG.Static.Enum.NotificationObjectKind.Logic + " AND [ObjectID]=" + sched.IDLogic;
                        dr = cm.ExecuteReader();

                        while (dr.Read())
                        {
                            sched.ReportIDs.Add(Convert.ToInt32(dr["ReportIDs"]));
                        }
                        dr.Close();
                    }
                }

                MyCN.Close();
            }
            catch (Exception e)
            {
                // Errors are logged only when a logger is set; the caller still receives the
                // exception through ExceptionObj.
                ExceptionObj = e;
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetSchedulingByWhereClause, exception: ", e.Message);
                ret = false;
            }
            finally
            {
                // Closes whatever is still open after an exception, for example a reader left open
                // when a follow-up query throws midway through the loop.
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed)) MyCN.Close();
            }

            return ret;
        }
    }
}

/*
 * Reads and writes the link tables that tie notifications to time slots, calendars, users, user
 * groups and alarm objects, using ADO.NET against SQL Server. Each public method opens its own
 * SqlConnection from _connectionString, builds a text command, runs it and closes the connection
 * in finally, so calls share only the connection string and the _bigLogger field. Save methods
 * take '|'-separated ID lists and insert only the pairs not yet stored, while remove methods join
 * the same kind of list into one DELETE ... IN. Errors are caught and logged rather than thrown.
 * Read methods then report false or an empty string, and the two relation methods also hand back
 * the exception. Saving or removing a type alarm's relations also updates the rows of that type
 * alarm's logics.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Data;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Links each time slot in a '|'-separated list to one notification and kind. Example: for
        /// "3|7||x", 3 and 7 are inserted, and the empty entry and "x" are skipped. Each ID costs
        /// one round trip. No transaction wraps the loop, so rows inserted before a failure stay
        /// written, and the failure is only logged.
        /// </summary>
        public void SaveNotificationTimeSlots(int NotificationID, string TimeSlotsIDs, NotificationKind NotificationKind)
        {
            // Declared outside try so that finally can close it whichever step throws.
            SqlConnection DatabaseConnection = new SqlConnection();
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                // Split keeps empty entries, such as those from "||" or a trailing '|', and the
                // check below skips them.
                string[] TimeSlotsIDArray = TimeSlotsIDs.Split('|');
                for (int i = 0; i <= TimeSlotsIDArray.GetUpperBound(0); i++)
                {
                    int TimeSlotID;
                    if (TimeSlotsIDArray[i].Length > 0 && int.TryParse(TimeSlotsIDArray[i], out TimeSlotID))
                    {
                        // The IF COUNT ... = 0 guard inserts only when this (time slot,
                        // notification, kind) triple is absent, so saving the same list twice adds
                        // no duplicate rows.
                        DatabaseCommand.CommandText = "IF (SELECT COUNT(ID) from NOTIFICATION_TIMESLOTS where ID_TIMESLOT = " + TimeSlotID.ToString()
                                                      + " and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_KIND = " + ((int)NotificationKind).ToString()
                                                      + ") = 0 "
                                                      + " INSERT INTO NOTIFICATION_TIMESLOTS(ID_NOTIFICATION, ID_TIMESLOT, NOTIFICATION_KIND) VALUES("
                                                      + NotificationID.ToString() + "," + TimeSlotID.ToString() + "," + ((int)NotificationKind).ToString()
                                                      + ") ";
                        DatabaseCommand.ExecuteNonQuery();
                    }
                }
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, and this method returns void, so a caller
                // cannot tell whether none, some or all of the list was saved.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveNotificationTimeslots, exception: ", ex.Message);
                }
            }
            finally
            {
                // Closes the connection only if an exception left it open; on the normal path it
                // was already closed in try.
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }

        /// <summary>
        /// Removes the listed time slot links for one notification and kind in a single statement.
        /// Valid IDs are joined with commas, so "3|x|7" becomes "3,7" and the query becomes DELETE
        /// ... IN (3,7).
        /// </summary>
        public void RemoveNotificationTimeSlots(int NotificationID, string TimeSlotsIDs, NotificationKind NotificationKind)
        {
            SqlConnection DatabaseConnection = new SqlConnection();
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;
                DatabaseConnection.Open();

                string[] TimeSlotsIDArray = TimeSlotsIDs.Split('|');
                string CommaDelimitedTimeslots = "";
                for (int i = 0; i <= TimeSlotsIDArray.GetUpperBound(0); i++)
                {
                    int TimeSlotID;
                    if (TimeSlotsIDArray[i].Length > 0 && int.TryParse(TimeSlotsIDArray[i], out TimeSlotID))
                    {
                        // A comma is added only before the second and later IDs, so the list never
                        // starts or ends with one.
                        if (CommaDelimitedTimeslots.Length > 0)
                        {
                            CommaDelimitedTimeslots += ",";
                        }
                        CommaDelimitedTimeslots += TimeSlotID.ToString();
                    }
                }

                // When no entry parses, no DELETE runs, because an empty IN () list is not valid
                // T-SQL.
                if (CommaDelimitedTimeslots.Length > 0)
                {
                    DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_TIMESLOTS WHERE ID_TIMESLOT IN (" + CommaDelimitedTimeslots + ") AND ID_NOTIFICATION = "
                                                  + NotificationID.ToString() + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                    DatabaseCommand.ExecuteNonQuery();
                }

                DatabaseConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "RemoveNotificationTimeSlots, exception: ", ex.Message);
                }
            }
            finally
            {
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }
        /// <summary>
        /// Lists time slots of kind 0 together with their link to a notification. A negative
        /// NotificationID or TimeSlotID, or a NotificationKind of 0, means no filter for that
        /// value. Returns true only when at least one row comes back.
        /// </summary>
        public bool GetNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind(int NotificationID, int TimeSlotID, NotificationKind NotificationKind, out List<BIGNotificationTimeSlots> NotificationTimeSlots)
        {
            bool bRes = false;
            SqlConnection DatabaseConnection = new SqlConnection();
            SqlCommand DatabaseCommand;
            SqlDataReader DataReader = null;
            // Assigned before try, so the out parameter is an empty list rather than null on every
            // failing path.
            NotificationTimeSlots = new List<BIGNotificationTimeSlots>();
            try
            {
                DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                // Time slots with no link keep their row through the LEFT JOIN and are reported
                // with ID_NOTIFICATION -1 and NOTIFICATION_KIND 0.
                DatabaseCommand.CommandText = "SELECT TIME_SLOTS.ID AS ID_TIMESLOT, TIME_SLOTS.NAME AS TIMESLOT_NAME, ISNULL(NOTIFICATION_TIMESLOTS.ID_NOTIFICATION, -1) as ID_NOTIFICATION, "
                                              + " ISNULL(NOTIFICATION_TIMESLOTS.NOTIFICATION_KIND, 0) AS NOTIFICATION_KIND "
                                              + " from TIME_SLOTS LEFT join NOTIFICATION_TIMESLOTS on TIME_SLOTS.id = NOTIFICATION_TIMESLOTS.ID_TIMESLOT ";

                // These conditions are appended before any WHERE, so they extend the join's ON
                // clause instead of filtering rows. Example: with NotificationID 5, every kind-0
                // time slot is still returned, and only the slots linked to notification 5 carry 5
                // instead of -1.
                if (NotificationID >= 0)
                {
                    DatabaseCommand.CommandText += " AND ID_NOTIFICATION = " + NotificationID.ToString();
                }

                if (NotificationKind != 0)
                {
                    DatabaseCommand.CommandText += " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                }

                // TimeSlotID is the only value placed in the WHERE clause, so it is the only one
                // that actually narrows the result.
                if (TimeSlotID >= 0)
                {
                    DatabaseCommand.CommandText += " WHERE ID_TIMESLOT = " + TimeSlotID.ToString();
                }

                // Whether the previous step added WHERE decides which keyword goes before the
                // TIME_SLOTS.KIND = 0 filter, which is always applied. The check is
                // case-sensitive, and the base query contains no upper-case WHERE, so only the one
                // added above can match.
                if (!DatabaseCommand.CommandText.Contains("WHERE"))
                {
                    DatabaseCommand.CommandText += " where ";
                }
                else
                {
                    DatabaseCommand.CommandText += " AND ";
                }

                DatabaseCommand.CommandText += " TIME_SLOTS.KIND = 0";

                DataReader = DatabaseCommand.ExecuteReader();

                // No rows gives false with an empty list, the same result as a failure, so the
                // return value alone does not separate "nothing found" from an error.
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // The aliases in the SELECT, such as ID_TIMESLOT and TIMESLOT_NAME, are
                        // the column names the reader exposes to this constructor for the current
                        // row.
                        BIGNotificationTimeSlots NTS = new BIGNotificationTimeSlots(ref DataReader);
                        NotificationTimeSlots.Add(NTS);
                    }
                    bRes = true;
                }
                else
                {
                    bRes = false;
                }
                // The reader is closed before its connection. Finally repeats both closes only for
                // whatever an exception left open.
                DataReader.Close();
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind, exception: ", ex.Message);
                }
                bRes = false;
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
            return bRes;
        }
        /// <summary>
        /// Calendar counterpart of SaveNotificationTimeSlots. Each parsed ID in the '|' list is
        /// inserted once for the notification and kind, empty or non-numeric entries are skipped,
        /// and errors are only logged.
        /// </summary>
        public void SaveNotificationCalendars(int NotificationID, string CalendarsIDs, NotificationKind NotificationKind)
        {
            SqlConnection DatabaseConnection = new SqlConnection();
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;
                DatabaseConnection.Open();
                string[] CalendarsIDSArray = CalendarsIDs.Split('|');
                for (int i = 0; i <= CalendarsIDSArray.GetUpperBound(0); i++)
                {
                    int CalendarID;
                    if (CalendarsIDSArray[i].Length > 0 && int.TryParse(CalendarsIDSArray[i], out CalendarID))
                    {
                        DatabaseCommand.CommandText = "IF (SELECT COUNT(ID) from NOTIFICATION_CALENDARS where ID_CALENDAR = " + CalendarID.ToString()
                                                      + " and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_KIND = " + ((int)NotificationKind).ToString()
                                                      + ") = 0 "
                                                      + " INSERT INTO NOTIFICATION_CALENDARS(ID_NOTIFICATION, ID_CALENDAR, NOTIFICATION_KIND) VALUES("
                                                      + NotificationID.ToString() + "," + CalendarID.ToString() + "," + ((int)NotificationKind).ToString()
                                                      + ") ";
                        DatabaseCommand.ExecuteNonQuery();
                    }
                }
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveNotificationCalendars, exception: ", ex.Message);
                }
            }
            finally
            {
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }

        /// <summary>
        /// Calendar counterpart of RemoveNotificationTimeSlots. Here CommaDelimitedTimeslots holds
        /// calendar IDs, so "2|9" deletes the links to calendars 2 and 9 in one statement.
        /// </summary>
        public void RemoveNotificationCalendars(int NotificationID, string CalendarsIDs, NotificationKind NotificationKind)
        {
            SqlConnection DatabaseConnection = new SqlConnection();
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;
                DatabaseConnection.Open();

                string[] CalendarsIDArray = CalendarsIDs.Split('|');
                string CommaDelimitedTimeslots = "";
                for (int i = 0; i <= CalendarsIDArray.GetUpperBound(0); i++)
                {
                    int CalendarID;
                    if (CalendarsIDArray[i].Length > 0 && int.TryParse(CalendarsIDArray[i], out CalendarID))
                    {
                        if (CommaDelimitedTimeslots.Length > 0)
                        {
                            CommaDelimitedTimeslots += ",";
                        }
                        CommaDelimitedTimeslots += CalendarID.ToString();
                    }
                }
                if (CommaDelimitedTimeslots.Length > 0)
                {
                    DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_CALENDARS WHERE ID_CALENDAR IN (" + CommaDelimitedTimeslots + ") AND ID_NOTIFICATION = "
                                                  + NotificationID.ToString() + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                    DatabaseCommand.ExecuteNonQuery();
                }

                DatabaseConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "RemoveNotificationCalendars, exception: ", ex.Message);
                }
            }
            finally
            {
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }
        /// <summary>
        /// Lists calendars, sorted by name, with their link to a notification. A negative
        /// NotificationID or CalendarsIDs, or a kind of 0, skips that filter. A blank CountryCode
        /// means no country filter. A null CountryCode throws inside try, so the call logs the
        /// error and returns false.
        /// </summary>
        public bool GetNotificationCalendarsByNotificationIDCalendarIDNotificationKind(int NotificationID, int CalendarsIDs, NotificationKind NotificationKind, string CountryCode, out List<BIGNotificationCalendars> NotificationCalendars)
        {
            bool bRes = false;
            SqlConnection DatabaseConnection = new SqlConnection();
            SqlCommand DatabaseCommand;
            SqlDataReader DataReader = null;
            // Set before try so callers always receive a list, empty when the query fails.
            NotificationCalendars = new List<BIGNotificationCalendars>();
            try
            {
                DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                DatabaseCommand.CommandText = "SELECT CALENDARS.ID AS ID_CALENDAR, CALENDARS.NAME AS CALENDAR_NAME, ISNULL(NOTIFICATION_CALENDARS.ID_NOTIFICATION, -1) as ID_NOTIFICATION, "
                                              + " ISNULL(NOTIFICATION_CALENDARS.NOTIFICATION_KIND, 0) AS NOTIFICATION_KIND "
                                              + " from CALENDARS LEFT join NOTIFICATION_CALENDARS on CALENDARS.id = NOTIFICATION_CALENDARS.ID_CALENDAR";

                // Like the time slot query, these are appended to the ON clause, so unlinked
                // calendars still come back with ID_NOTIFICATION -1.
                if (NotificationID >= 0)
                {
                    DatabaseCommand.CommandText += " AND ID_NOTIFICATION = " + NotificationID.ToString();
                }

                if (NotificationKind != 0)
                {
                    DatabaseCommand.CommandText += " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                }

                if (CalendarsIDs >= 0)
                {
                    DatabaseCommand.CommandText += " WHERE ID_CALENDAR = " + CalendarsIDs.ToString();
                }
                // With a code such as "IT", the result holds calendars for that country plus
                // calendars with no country (NULL or ''). The code is sent as the @CountryCode
                // parameter rather than written into the text.
                if (CountryCode.Trim().Length > 0)
                {
                    if (!DatabaseCommand.CommandText.Contains("WHERE"))
                        DatabaseCommand.CommandText += " WHERE ";
                    else
                        DatabaseCommand.CommandText += " AND ";

                    DatabaseCommand.CommandText += "  (CALENDARS.COUNTRY_CODE = @CountryCode or CALENDARS.COUNTRY_CODE IS NULL OR CALENDARS.COUNTRY_CODE = '')";
                    DatabaseCommand.Parameters.AddWithValue("@CountryCode", CountryCode);
                }
                // ORDER BY is appended last so it follows every WHERE or AND added above.
                DatabaseCommand.CommandText += " order by CALENDARS.name ";

                DataReader = DatabaseCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        BIGNotificationCalendars NTS = new BIGNotificationCalendars(ref DataReader);
                        NotificationCalendars.Add(NTS);
                    }
                    bRes = true;
                }
                else
                {
                    bRes = false;
                }
                DataReader.Close();
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetNotificationCalendarsByNotificationIDCalendarIDNotificationKind, exception: ", ex.Message);
                }
                bRes = false;
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
            return bRes;
        }
        /// <summary>
        /// Decides whether one user may receive one notification of a kind. A direct
        /// NOTIFICATION_USERS row wins: permission 1 grants and 0 denies. Without a direct row, a
        /// link between the notification and one of the user's groups grants access. An unknown
        /// user or any exception gives false.
        /// </summary>
        public bool GetNotificationUserPermission(int UserID, int NotificationID, NotificationKind Kind)
        {
            bool bRes = false;
            SqlConnection DatabaseConnection = new SqlConnection();
            SqlCommand DatabaseCommand;
            SqlDataReader DataReader = null;

            try
            {
                DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                // The query starts from USERS so the user's row exists even with no links.
                // USER_PERMISSION is -1 when there is no direct row. USERGROUP_PERMISSION holds
                // the notification ID when one of the user's groups is linked, and 0 otherwise.
                // Example: a user in groups A and B, with only B linked and no direct row, gets
                // rows (-1, 0) and (-1, ID), and the loop grants access on the second row in
                // either order.
                DatabaseCommand.CommandText = " select DISTINCT ISNULL(NOTIFICATION_USERS.permission,-1) as USER_PERMISSION, ISNULL(NOTIFICATION_USERGROUPS.ID_NOTIFICATION,0) AS USERGROUP_PERMISSION "
                                              + "  from users "
                                              + " LEFT join NOTIFICATION_USERS on users.id = NOTIFICATION_USERS.ID_USER and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_USERS.NOTIFICATION_KIND = " + ((int)Kind).ToString()
                                              + " LEFT join USERS_USERGROUPS on users.id = USERS_USERGROUPS.ID_USER "
                                              + " LEFT join NOTIFICATION_USERGROUPS on NOTIFICATION_USERGROUPS.ID_USERGROUP = USERS_USERGROUPS.ID_USERGROUP and NOTIFICATION_USERGROUPS.NOTIFICATION_KIND = " + ((int)Kind).ToString() + " AND NOTIFICATION_USERGROUPS.ID_NOTIFICATION = " + NotificationID.ToString()
                                              + " where users.id = " + UserID.ToString();

                DataReader = DatabaseCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    // Rows are read until access is granted. A direct permission of 0 or 1 overrides any
                    // group; with no direct entry, membership in any linked group grants access.
                    // If DISTINCT leaves several rows that differ by group, each one is checked.
                    while (!bRes && DataReader.Read())
                    {
                        // USER_PERMISSION values other than 0, 1 or -1 leave bRes unchanged, and
                        // the next row is read.
                        if (Convert.ToInt32(DataReader["USER_PERMISSION"]) == 0)
                        {
                            bRes = false;
                        }
                        else if (Convert.ToInt32(DataReader["USER_PERMISSION"]) == 1)
                        {
                            bRes = true;
                        }
                        else if (Convert.ToInt32(DataReader["USER_PERMISSION"]) == -1)
                        {
                            // A group grants access only when the returned value is positive, that
                            // is, when a group link exists and NotificationID is greater than 0.
                            bRes = Convert.ToInt32(DataReader["USERGROUP_PERMISSION"]) > 0;
                        }
                    }
                }
                else
                {
                    bRes = false;
                }
                DataReader.Close();
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetNotificationUserPermission, exception: ", ex.Message);
                }
                bRes = false;
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
            return bRes;
        }
        /// <summary>
        /// Builds a ';'-prefixed list of the PROPERTY_1 values of favourite media of the given
        /// MediaKind, for users who may receive the notification. Example: values A and B give
        /// ";A;B". Returns an empty string when nothing matches or the query fails.
        /// </summary>
        public string GetMediaForNotificationFromUserUserGroup(int NotificationID, NotificationKind NotificationKind, MediaKind MediaKind)
        {
            string sRes = "";
            SqlConnection DatabaseConnection = new SqlConnection();
            SqlCommand DatabaseCommand;
            SqlDataReader DataReader = null;

            try
            {
                DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                // The first half takes favourites of users with direct permission 1. The second
                // half takes favourites of members of linked groups, leaving out any PROPERTY_1
                // value that also belongs to a user with direct permission 0 for this
                // notification. UNION drops duplicate values, so a value reached both directly and
                // through a group appears once. The WHERE tests on MEDIA and USERS_MEDIA also drop
                // the NULL rows the LEFT JOINs produce.
                DatabaseCommand.CommandText = " select  MEDIA.PROPERTY_1 " +
                                                 " FROM NOTIFICATION_USERS " +
                                                 " LEFT JOIN USERS_MEDIA ON NOTIFICATION_USERS.ID_USER = USERS_MEDIA.ID_USER " +
                                                 " LEFT JOIN MEDIA ON USERS_MEDIA.ID_MEDIA = MEDIA.ID " +
                                                 " WHERE NOTIFICATION_USERS.PERMISSION = 1 AND MEDIA.KIND = " + ((int)MediaKind).ToString() +
                                                 " AND NOTIFICATION_USERS.ID_NOTIFICATION = " + NotificationID.ToString() + "  AND NOTIFICATION_USERS.NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + " and USERS_MEDIA.FAVOURITE = 1 " +
                                                 " UNION " +
                                                 " select MEDIA.PROPERTY_1 " +
                                                 " FROM NOTIFICATION_USERGROUPS " +
                                                 " LEFT JOIN USERS_USERGROUPS ON NOTIFICATION_USERGROUPS.ID_USERGROUP = USERS_USERGROUPS.ID_USERGROUP " +
                                                 " LEFT JOIN USERS_MEDIA ON USERS_USERGROUPS.ID_USER = USERS_MEDIA.ID_USER " +
                                                 " LEFT JOIN MEDIA ON USERS_MEDIA.ID_MEDIA = MEDIA.ID " +
                                                 " WHERE MEDIA.KIND = " + ((int)MediaKind).ToString() +
                                                 " AND NOTIFICATION_USERGROUPS.ID_NOTIFICATION = " + NotificationID.ToString() +
                                                 " AND NOTIFICATION_USERGROUPS.NOTIFICATION_KIND =  " + ((int)NotificationKind).ToString() +
                                                 " and USERS_MEDIA.FAVOURITE = 1 " +
                                                 " and media.PROPERTY_1 not in " +
                                                 " (select MEDIA.PROPERTY_1 " +
                                                 " FROM NOTIFICATION_USERS " +
                                                 " LEFT JOIN USERS_MEDIA ON NOTIFICATION_USERS.ID_USER = USERS_MEDIA.ID_USER " +
                                                 " LEFT JOIN MEDIA ON USERS_MEDIA.ID_MEDIA = MEDIA.ID " +
                                                 " WHERE NOTIFICATION_USERS.PERMISSION = 0 AND MEDIA.KIND = " + ((int)MediaKind).ToString() +
                                                 " AND NOTIFICATION_USERS.ID_NOTIFICATION = " + NotificationID.ToString() + "  AND NOTIFICATION_USERS.NOTIFICATION_KIND =  " + ((int)NotificationKind).ToString() +
                                                 ")";

                DataReader = DatabaseCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // Each value is prefixed with ';', so the result starts with ';' and has
                        // no trailing one. Splitting it on ';' gives an empty first entry.
                        sRes = sRes + ";" + DataReader["PROPERTY_1"].ToString();
                    }
                }
                else
                {
                    sRes = "";
                }
                DataReader.Close();
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetMediaForNotificationFromUserUserGroup, exception: ", ex.Message);
                }
                sRes = "";
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
            return sRes;
        }
        /// <summary>
        /// Uses the same selection as GetMediaForNotificationFromUserUserGroup but returns user
        /// IDs: users with direct permission 1, plus members of linked groups who have no direct
        /// permission 0. Example: user 4 has direct permission 1, and group members 4, 6 and 8 are
        /// linked, with 8 denied directly. The result holds 4 and 6 once each, as in ";4;6", in the
        /// order SQL Server returns them.
        /// </summary>
        public string GetUserIDForNotificationFromUserUserGroup(int NotificationID, NotificationKind NotificationKind)
        {
            string sRes = "";
            SqlConnection DatabaseConnection = new SqlConnection();
            SqlCommand DatabaseCommand;
            SqlDataReader DataReader = null;

            try
            {
                DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;

                DatabaseConnection.Open();

                DatabaseCommand.CommandText = " select ID_USER " +
                                                 " FROM NOTIFICATION_USERS " +
                                                 " WHERE NOTIFICATION_USERS.PERMISSION = 1 " +
                                                 " AND NOTIFICATION_USERS.ID_NOTIFICATION = " + NotificationID.ToString() + "  AND NOTIFICATION_USERS.NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() +
                                                 " UNION " +
                                                 " select USERS_USERGROUPS.ID_USER " +
                                                 " FROM NOTIFICATION_USERGROUPS " +
                                                 " LEFT JOIN USERS_USERGROUPS ON NOTIFICATION_USERGROUPS.ID_USERGROUP = USERS_USERGROUPS.ID_USERGROUP " +
                                                 " WHERE NOTIFICATION_USERGROUPS.ID_NOTIFICATION = " + NotificationID.ToString() +
                                                 " AND NOTIFICATION_USERGROUPS.NOTIFICATION_KIND =  " + ((int)NotificationKind).ToString() +
                                                 " and USERS_USERGROUPS.ID_USER not in " +
                                                 " (select NOTIFICATION_USERS.ID_USER " +
                                                 " FROM NOTIFICATION_USERS " +
                                                 " WHERE NOTIFICATION_USERS.PERMISSION = 0  " +
                                                 " AND NOTIFICATION_USERS.ID_NOTIFICATION = " + NotificationID.ToString() + "  AND NOTIFICATION_USERS.NOTIFICATION_KIND =  " + ((int)NotificationKind).ToString() +
                                                 ")";

                DataReader = DatabaseCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // The format matches the media list, with ';' before each ID and nothing
                        // after the last one.
                        sRes = sRes + ";" + DataReader["ID_USER"].ToString();
                    }
                }
                else
                {
                    sRes = "";
                }
                DataReader.Close();
                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetMediaForNotificationFromUserUserGroup, exception: ", ex.Message);
                }
                sRes = "";
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
            return sRes;
        }
        /// <summary>
        /// Maps OnAlarm to the ON or OFF type-alarm object kind and returns the first notification
        /// related to that type alarm.
        /// </summary>
        public bool GetFirstNotificationByIDTypeAlarm(int IDTypeAlarm, bool OnAlarm, out BIGNotificationDB Notification)
        {
            if (OnAlarm)
            {
                return GetFirstNotificationByObjectKindAndID(NotificationObjectKind.TYPEALARM_ON_ALARMS, IDTypeAlarm, out Notification);
            }
            else
            {
                return GetFirstNotificationByObjectKindAndID(NotificationObjectKind.TYPEALARM_OFF_ALARMS, IDTypeAlarm, out Notification);
            }
        }
        /// <summary>
        /// Returns true with Notification set only when the lookup succeeds and returns at least
        /// one notification. Otherwise Notification stays null. "First" means index 0 of the list,
        /// in the order GetNotificationsByObjectKindAndID returns it.
        /// </summary>
        public bool GetFirstNotificationByObjectKindAndID(NotificationObjectKind ObjectKind, int IDObject, out BIGNotificationDB Notification)
        {
            bool bRes = false;
            Notification = null;
            try
            {
                List<BIGNotificationDB> Notifications;
                bRes = GetNotificationsByObjectKindAndID(ObjectKind, IDObject, out Notifications, true);
                if (bRes)
                {
                    if (Notifications.Count > 0)
                    {
                        Notification = Notifications[0];

                    }
                    else
                    {
                        bRes = false;
                    }


                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetFirstNotificationByObjectKindAndID, exception: ", ex.Message);
                }
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Fetches one notification through GetNotificationsByWhere using an " ID = n" condition.
        /// An ID with no row gives false and a null Notification.
        /// </summary>
        public bool GetNotificationByID(int ID, out BIGNotificationDB Notification)
        {
            bool bRes = false;
            Notification = null;
            try
            {
                List<BIGNotificationDB> Notifications;
                bRes = GetNotificationsByWhere(" ID = " + ID.ToString(), true, out Notifications, true);
                if (bRes)
                {
                    if (Notifications.Count > 0)
                    {
                        Notification = Notifications[0];

                    }
                    else
                    {
                        bRes = false;
                    }


                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetNotificationByID, exception: ", ex.Message);
                }
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Links each notification ID in the '|' list to one object. For a type alarm of either the
        /// ON or the OFF kind, it also links the same notifications to every non-deleted logic of
        /// that type alarm, under the matching LOGICS_ kind. ExceptionObj is null on success and
        /// holds the caught exception otherwise. No transaction wraps the steps, so links written
        /// before a failure stay written.
        /// </summary>
        public void SaveNotificationRelation(string NotificationIDs, NotificationObjectKind ObjectKind, int ObjectID, out Exception ExceptionObj, bool RemoveAllBeforeSave = false)
        {
            SqlConnection DatabaseConnection = new SqlConnection();
            ExceptionObj = null;
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;
                DatabaseConnection.Open();

                // With RemoveAllBeforeSave, the object's existing links are deleted first, so the
                // list becomes the object's complete set of links rather than an addition to it.
                if (RemoveAllBeforeSave)
                {
                    // Deletes every link of the object, whatever its notification, not only the
                    // links for the IDs in NotificationIDs.
                    DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ObjectKind]=" + ((int)ObjectKind).ToString() + " AND [ObjectID] = " + ObjectID.ToString();
                    DatabaseCommand.ExecuteNonQuery();
                    //remove also all relations with logics of that typealarm
                    switch (ObjectKind)
                    {
                        // These deletes match the logic kinds by the IDs of the type alarm's
                        // logics, as the inserts below store each logic's own ID.
                        case NotificationObjectKind.TYPEALARM_ON_ALARMS:
                            DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_ON_ALARMS).ToString() + " AND [ObjectID] IN (SELECT [ID] FROM [BIGLOGICS] WHERE ID_TYPEALARM=" + ObjectID.ToString() + ")";
                            DatabaseCommand.ExecuteNonQuery();
                            break;

                        case NotificationObjectKind.TYPEALARM_OFF_ALARMS:
                            DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_OFF_ALARMS).ToString() + " AND [ObjectID] IN (SELECT [ID] FROM [BIGLOGICS] WHERE ID_TYPEALARM=" + ObjectID.ToString() + ")";
                            DatabaseCommand.ExecuteNonQuery();
                            break;

                        default: //nothing to do -> is a logic
                            break;
                    }
                }

                string[] NotificationIDArray = NotificationIDs.Split('|');
                for (int i = 0; i <= NotificationIDArray.GetUpperBound(0); i++)
                {
                    int NotificationIDValue;
                    if (NotificationIDArray[i].Length > 0 && int.TryParse(NotificationIDArray[i], out NotificationIDValue))
                    {
                        // Inserts only when the same (notification, kind, object) row is absent,
                        // so repeated saves add no duplicates.
                        DatabaseCommand.CommandText = "IF (SELECT COUNT(ID) FROM NOTIFICATION_RELATIONS WHERE ID_Notification=" + NotificationIDValue.ToString() + " AND [ObjectKind]=" + ((int)ObjectKind).ToString() + " AND [ObjectID]=" + ObjectID.ToString() + ") = 0 " +
                                                      "INSERT INTO NOTIFICATION_RELATIONS (ID_Notification, [ObjectKind], [ObjectID]) VALUES (" + NotificationIDValue.ToString() + ", " + ((int)ObjectKind).ToString() + ", " + ObjectID.ToString() + ");";
                        DatabaseCommand.ExecuteNonQuery();

                        // For each notification, the logic links are written after the type alarm
                        // link, so a failure partway leaves that type alarm link already stored.
                        if (ObjectKind == NotificationObjectKind.TYPEALARM_ON_ALARMS || ObjectKind == NotificationObjectKind.TYPEALARM_OFF_ALARMS)
                        {
                            //save also for logics of typealarm
                            DatabaseCommand.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID]) + '|' FROM [BIGLOGICS] WHERE DELETED=0 AND ID_TYPEALARM=" + ObjectID.ToString() + " FOR XML PATH('')), '')) AS IDLogics";
                            // The query above joins the IDs of the type alarm's non-deleted logics
                            // into one string, with a '|' after each ID, and ISNULL turns "no
                            // logics" into ''. Example: logics 4 and 9 give "4|9|", which splits
                            // into "4", "9" and "".
                            string[] LogicIDsArray = DatabaseCommand.ExecuteScalar().ToString().Split('|');
                            for (int l = 0; l <= LogicIDsArray.GetUpperBound(0); l++)
                            {
                                // Skips the trailing empty entry, and the single empty entry left
                                // when there are no logics. The IDs are used as the text the query
                                // returned, without parsing.
                                if (LogicIDsArray[l].Length > 0)
                                {
                                    if (ObjectKind == NotificationObjectKind.TYPEALARM_ON_ALARMS)
                                    {
                                        DatabaseCommand.CommandText = "IF (SELECT COUNT(ID) FROM NOTIFICATION_RELATIONS WHERE ID_Notification=" + NotificationIDValue.ToString() + " AND [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_ON_ALARMS).ToString() + " AND [ObjectID]=" + LogicIDsArray[l] + ") = 0 " +
                                                                      "INSERT INTO NOTIFICATION_RELATIONS (ID_Notification, [ObjectKind], [ObjectID]) VALUES (" + NotificationIDValue.ToString() + ", " + ((int)NotificationObjectKind.LOGICS_ON_ALARMS).ToString() + ", " + LogicIDsArray[l] + ");";
                                    }
                                    else
                                    {
                                        DatabaseCommand.CommandText = "IF (SELECT COUNT(ID) FROM NOTIFICATION_RELATIONS WHERE ID_Notification=" + NotificationIDValue.ToString() + " AND [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_OFF_ALARMS).ToString() + " AND [ObjectID]=" + LogicIDsArray[l] + ") = 0 " +
                                                                      "INSERT INTO NOTIFICATION_RELATIONS (ID_Notification, [ObjectKind], [ObjectID]) VALUES (" + NotificationIDValue.ToString() + ", " + ((int)NotificationObjectKind.LOGICS_OFF_ALARMS).ToString() + ", " + LogicIDsArray[l] + ");";
                                    }

                                    DatabaseCommand.ExecuteNonQuery();
                                }
                            }
                            LogicIDsArray = null;
                        }
                    }
                }

                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                // Set before logging, so the caller sees the failure even when no logger is
                // present.
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveNotificationRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the links between the listed notifications and one object in a single DELETE ...
        /// IN. For a type alarm, it also deletes those notifications' links to its logics under the
        /// matching logic kind. Unparsable entries are skipped, and a list with no valid ID deletes
        /// nothing. Exceptions go to ExceptionObj and to the log.
        /// </summary>
        public void RemoveNotificationRelation(string NotificationIDs, NotificationObjectKind ObjectKind, int ObjectID, out Exception ExceptionObj)
        {
            SqlConnection DatabaseConnection = new SqlConnection();
            ExceptionObj = null;
            try
            {
                SqlCommand DatabaseCommand = new SqlCommand();
                DatabaseConnection.ConnectionString = _connectionString;
                DatabaseCommand.Connection = DatabaseConnection;
                DatabaseCommand.CommandType = CommandType.Text;
                DatabaseConnection.Open();

                string[] NotificationIDArray = NotificationIDs.Split('|');
                // Here CommaDelimitedTimeslots holds notification IDs, so "5|12" becomes "5,12".
                string CommaDelimitedTimeslots = "";
                for (int i = 0; i <= NotificationIDArray.GetUpperBound(0); i++)
                {
                    int NotificationIDValue;
                    if (NotificationIDArray[i].Length > 0 && int.TryParse(NotificationIDArray[i], out NotificationIDValue))
                    {
                        if (CommaDelimitedTimeslots.Length > 0)
                        {
                            CommaDelimitedTimeslots += ",";
                        }
                        CommaDelimitedTimeslots += NotificationIDValue.ToString();
                    }
                }

                if (CommaDelimitedTimeslots.Length > 0)
                {
                    // Only the links between the listed notifications and this object are deleted,
                    // and other notifications keep theirs. The logic deletes below are not limited
                    // to logics with DELETED=0.
                    DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ID_Notification] IN (" + CommaDelimitedTimeslots + ") AND [ObjectKind]=" + ((int)ObjectKind).ToString() + " AND [ObjectID] = " + ObjectID.ToString();
                    DatabaseCommand.ExecuteNonQuery();

                    //remove also all relations with logics of that typealarm
                    switch (ObjectKind)
                    {
                        // As in SaveNotificationRelation, the logic deletes match the IDs of the
                        // type alarm's logics.
                        case NotificationObjectKind.TYPEALARM_ON_ALARMS:
                            DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ID_Notification] IN (" + CommaDelimitedTimeslots + ") AND [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_ON_ALARMS).ToString() + " AND [ObjectID] IN (SELECT [ID] FROM [BIGLOGICS] WHERE ID_TYPEALARM=" + ObjectID.ToString() + ")";
                            DatabaseCommand.ExecuteNonQuery();
                            break;

                        case NotificationObjectKind.TYPEALARM_OFF_ALARMS:
                            DatabaseCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE [ID_Notification] IN (" + CommaDelimitedTimeslots + ") AND [ObjectKind]=" + ((int)NotificationObjectKind.LOGICS_OFF_ALARMS).ToString() + " AND [ObjectID] IN (SELECT [ID] FROM [BIGLOGICS] WHERE ID_TYPEALARM=" + ObjectID.ToString() + ")";
                            DatabaseCommand.ExecuteNonQuery();
                            break;

                        default: //nothing to do -> is a logic
                            break;
                    }
                }

                DatabaseConnection.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "RemoveNotificationRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (DatabaseConnection != null && DatabaseConnection.State != ConnectionState.Closed)
                {
                    DatabaseConnection.Close();
                }
            }
        }

    }
}

/*
 * Loads notification definitions for the web layer. WWW_GetNotificationsByWhereClause does the
 * work: it joins each notification to its audio file in IMAGES and its jump page in
 * CUSTOM_INTERFACE and builds a BIGNotification per row, while the by-ID and list methods only
 * pass it a fragment. It returns true only when at least one row was found, so false means either
 * no rows or an error, and ExceptionObj is non-null only in the error case.
 * WWW_GetSimpleNotifications runs its own lighter query without joins and reports no exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes.Web;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the first match for the ID, or null when there is no match or the query failed;
        /// notifications is never null because the callee always assigns it before anything can
        /// fail.
        /// </summary>
        public BIGNotification WWW_GetNotificationByID(int ID, out Exception ExceptionObj)
        {
            ExceptionObj = null;
            BIGNotification ret = null;
            List<BIGNotification> notifications;
            WWW_GetNotificationsByWhereClause(" AND [NOTIFICATIONS].ID = " + ID, out notifications, out ExceptionObj);

            if (notifications.Count > 0)
                ret = notifications[0];

            return ret;
        }

        /// <summary>
        /// SystemDefined = 0 keeps only notifications that are not system defined; the list created
        /// here is replaced by the one the callee assigns.
        /// </summary>
        public bool WWW_GetNotifications(out List<BIGNotification> Notifications, out Exception ExceptionObj)
        {
            ExceptionObj = null;
            Notifications = new List<BIGNotification>();
            return WWW_GetNotificationsByWhereClause(" AND SystemDefined = 0 ", out Notifications, out ExceptionObj);
        }

        /// <summary>
        /// Where is appended after "WHERE 1=1 ", so it must begin with AND; a null Where
        /// concatenates as nothing and returns every notification.
        /// </summary>
        public bool WWW_GetNotificationsByWhereClause(string Where, out List<BIGNotification> Notifications, out Exception ExceptionObj)
        {
            bool ret = false;
            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            ExceptionObj = null;
            Notifications = new List<BIGNotification>();

            try
            {
                Notifications.Clear();

                SqlCommand cm = new SqlCommand();
                MyCN.ConnectionString = _connectionString;
                cm.Connection = MyCN;
                cm.CommandType = System.Data.CommandType.Text;
                MyCN.Open();

                // The LEFT OUTER JOINs keep notifications that have no audio file or jump page,
                // leaving those columns null.
                cm.CommandText = "SELECT NOTIFICATIONS.*,IMAGES.NAME AS AudioFileName,IMAGES.[IMAGE] AS AudioFile, CUSTOM_INTERFACE.ID AS PageJumpID, CUSTOM_INTERFACE.GUIDNAME AS PageJumpName " +
                                "FROM NOTIFICATIONS LEFT OUTER JOIN IMAGES ON IMAGES.ID = NOTIFICATIONS.ID_AudioFile LEFT OUTER JOIN CUSTOM_INTERFACE ON CUSTOM_INTERFACE.ID = NOTIFICATIONS.ID_PageJump " +
                                "WHERE 1=1 " + Where + " ORDER BY NOTIFICATIONS.Name";

                dr = cm.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Notifications.Add(new BIGNotification(ref dr));
                    }
                    // true only when at least one row was read.
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                dr.Close();
                MyCN.Close();
            }
            catch (Exception e)
            {
                // The exception is both logged and handed back, so callers can tell an error from
                // an empty result.
                ExceptionObj = e;
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetNotifications, exception: ", e.Message);
                ret = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed)) MyCN.Close();
            }
            return ret;
        }

        /// <summary>
        /// Lists only notifications that are not system defined, with their channel flags and no
        /// joined data; the out list is always non-null, and false means no rows or an error, which
        /// is only logged.
        /// </summary>
        public bool  WWW_GetSimpleNotifications(out List<BIGNotificationSimple> SimpleNotifications)
        {
            bool ret = false;
            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            SimpleNotifications = new List<BIGNotificationSimple>();

            try
            {
                SimpleNotifications.Clear();

                SqlCommand cm = new SqlCommand();
                MyCN.ConnectionString = _connectionString;
                cm.Connection = MyCN;
                cm.CommandType = System.Data.CommandType.Text;
                MyCN.Open();

                cm.CommandText = "SELECT [ID],[Name],[Description],[UseDefaultText],[WithPopup],[WithBalloon],[WithAudio],[WithPageJump],[WithMail],[WithSMS],[WithReport] FROM NOTIFICATIONS WHERE SystemDefined=0 ORDER BY NOTIFICATIONS.Name";

                dr = cm.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        SimpleNotifications.Add(new BIGNotificationSimple(ref dr));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                dr.Close();
                MyCN.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetSimpleNotifications, exception: ", e.Message);
                ret = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed)) MyCN.Close();
            }
            return ret;
        }

    }
}

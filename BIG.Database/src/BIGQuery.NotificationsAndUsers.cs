/*
 * Reads and writes notification records and the users and user groups linked to them, and sends
 * one notification over mail, SMS or call, and Telegram. SendGenericNotification loads a
 * notification by ID. For each enabled channel it expands the receivers from the linked users and
 * groups, checks the time-slot calendar, and then sends. GetNotifications and
 * GetNotificationsByObjectKindAndID both go through GetNotificationsByWhere. That method builds
 * one SELECT, optionally with forty per-kind association columns, and GetNotificationsByQuery runs
 * it and maps each row. The remaining methods keep the NOTIFICATION_USERS and
 * NOTIFICATION_USERGROUPS link tables in step, using pipe-separated ID lists. Each method opens
 * and closes its own connection, and each logs exceptions instead of throwing them.
 */
using BIG.Database.Classes;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using NotificationKind = BIG.Static.Enum.NotificationKind;
using NotificationObjectKind = BIG.Static.Enum.NotificationObjectKind;

namespace BIG.Database
{
    public partial class BIGQuery
    { 
        /// <summary>
        /// Returns true if at least one channel (mail, SMS/call or Telegram) reports success, and
        /// false if the notification is not found, no channel is enabled or allowed now, every send
        /// fails, or an exception is raised. Channels are tried in a fixed order and independently,
        /// so a mail failure does not stop SMS or Telegram. When UseDefaultText is false,
        /// CustomText replaces the stored text on every channel, but CustomTitle is used only as
        /// the mail subject.
        /// </summary>
        public bool SendGenericNotification(ref BIGServer3.BIGServer bigSrv3, int IDNotification, bool UseDefaultText, string CustomText, string CustomTitle, List<Attachment> ListAttachment = null, string MailReceiversCC = "")
        { 
            bool res = false;
            string errorMsg = "";
            try
            {
                BIGNotificationDB notification;
                // The null default for ListAttachment is turned into an empty list, because the
                // mail sender takes the list by ref and needs a real instance.
                List<Attachment> listAttachment = ListAttachment ?? new List<Attachment>();
                // When the lookup fails, nothing is sent and res stays false.
                if (GetNotificationByID(IDNotification, out notification))
                {
                    if (notification.WithMail)
                    {
                        // The configured receiver string is kept here so that it can be written
                        // back after sending. The expanded list built on the next line must not
                        // remain on the notification object.
                        string savedReceivers = notification.MailReceivers;
                        // Merges the configured mail receivers with the mail addresses of the
                        // users and user groups linked to this notification for the mail kind.
                        notification.MailReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(notification.ID, notification.MailReceivers, NotificationKind.NOTIFICATION_MAIL);
                        // The calendar check runs after the receivers are expanded. If the current
                        // time is outside the allowed slots, mail is skipped silently and res is
                        // not changed.
                        if (NotificationIsEnabledNowInTimeSlotsCalendar(notification.ID, NotificationKind.NOTIFICATION_MAIL, DateTime.Now))
                        {
                            // SMTP settings are read fresh from the SETTINGS table, one NAME/VALUE
                            // row per key, on every call. Missing rows fall back to the given
                            // defaults: an empty string, port 0 and false for both encryption
                            // flags.
                            string EmailServer = DB.GetDatabaseParameter(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "", true);
                            int EmailServerPort = DB.GetDatabaseParameterAsInt(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", 0, true);
                            string EmailSMTPUser = DB.GetDatabaseParameter(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "", true);
                            string EmailSMTPPassword = DB.GetDatabaseParameter(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "", true);
                            string EMailSenderMail = DB.GetDatabaseParameter(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "", true);
                            string EMailSenderName = DB.GetDatabaseParameter(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "", true);
                            bool EMailEnableSSL = DB.GetDatabaseParameterAsBool(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false, true);
                            bool EMailEnableTSL = DB.GetDatabaseParameterAsBool(this.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableTSL", "VALUE", false, true);

                            // Overrides are applied to the loaded object only. With UseDefaultText
                            // true, the notification's stored text and title are sent unchanged.
                            if (!UseDefaultText)
                            {
                                notification.MailCustomText = CustomText;
                                notification.MailCustomTitle = CustomTitle;
                            }
                            _bigLogger?.Log(99, "SendGenericNotification: sending email notification with body:" + notification.MailCustomText);

                            // Mail is always sent with high priority, and MailReceiversCC is
                            // passed through as given. errorMsg receives the sender's error text.
                            if (!Mail.SendMailWithAttachments(EmailServer, EmailServerPort, EmailSMTPUser, EmailSMTPPassword, EMailSenderName, EMailSenderMail, notification.MailReceivers, notification.MailCustomTitle, notification.MailCustomText, MailPriority.High,ref listAttachment, out errorMsg, EMailEnableSSL, EMailEnableTSL, MailReceiversCC))
                            {
                                _bigLogger?.Log(99, "SendGenericNotification: unable to send email notification to mail receivers : " + notification.MailReceivers);
                            }
                            else
                            {
                                _bigLogger?.Log(99, "SendGenericNotification: unable to sended email notification to mail receivers : " + errorMsg);
                                // A successful mail sets res to true, and later channels can only
                                // keep it true.
                                res = true;
                            }
                        }
                        // Restores the configured receivers, whether or not the calendar allowed
                        // the mail to go out.
                        notification.MailReceivers = savedReceivers;
                    }
                    // The SMS receivers are expanded in the same way as mail, using the SMS kind,
                    // but they are not restored afterwards.
                    if (notification.WithSMS)
                    {
                        notification.SMSReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(notification.ID, notification.SMSReceivers, NotificationKind.NOTIFICATION_SMS);
                        // The SMS kind has its own calendar check, separate from the mail one.
                        if (NotificationIsEnabledNowInTimeSlotsCalendar(notification.ID, NotificationKind.NOTIFICATION_SMS, DateTime.Now))
                        {
                            bool resSMS = false;
                            // Only the SMS text is overridden. A call does not use the text at
                            // all.
                            if (!UseDefaultText)
                            {
                                notification.SMSCustomText = CustomText;
                            }
                            // When GSMMakeCall is set, the gateway places a call to the receivers
                            // instead of sending an SMS. The call ID it returns is not used
                            // further.
                            if (notification.GSMMakeCall)
                            {
                                
                                string callId;

                                resSMS = this.MakeCall(notification.SMSGUIDGSMGateway, notification.SMSReceivers, "", ref bigSrv3,out callId);
                            }
                            else
                            {
                                string sendSmsGuid;
                                // Line breaks are removed from the SMS body before sending. For
                                // example, "Alarm" + NewLine + "Zone 1" becomes "AlarmZone 1".
                                resSMS = this.SendSMS(notification.SMSGUIDGSMGateway,notification.SMSReceivers, notification.SMSCustomText.Replace(Environment.NewLine, ""), "", ref bigSrv3, out sendSmsGuid);
                                
                            }
                            if (!resSMS)
                            {
                                _bigLogger?.Log(99, "SendGenericNotification: unable to send sms/make call notification to sms receivers : " + notification.SMSReceivers);
                            }
                            else
                            {
                                // Either a successful call or a successful SMS counts as success
                                // for this channel.
                                res = true;
                            }
                        }
                    }
                    // Telegram follows the same pattern: expand receivers for its kind, check the
                    // calendar, optionally override the text, then send through the notification's
                    // Telegram gateway.
                    if(notification.WithTelegram)
                    {
                        notification.TelegramReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(notification.ID, notification.TelegramReceivers, NotificationKind.NOTIFICATION_TELEGRAM);
                        if (NotificationIsEnabledNowInTimeSlotsCalendar(notification.ID, NotificationKind.NOTIFICATION_TELEGRAM, DateTime.Now))
                        {                            
                            if (!UseDefaultText)
                            {
                                notification.TelegramCustomText = CustomText;
                            }

                            
                            string telegramSendMsgGuid;
                            // The message is sent with object kind ENTIRE_SETTINGS and object ID
                            // -1, so it is not tied to a specific object.
                            if (!this.SendTelegram(notification.TelegramGUIDGateway, notification.TelegramReceivers, notification.TelegramCustomText, NotificationObjectKind.ENTIRE_SETTINGS, -1, "",ref bigSrv3, out telegramSendMsgGuid))
                            {
                                _bigLogger?.Log(99, "SendGenericNotification: unable to send sms/make call notification to sms receivers : " + notification.TelegramReceivers);
                            }
                            else
                            {
                                res = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the remaining channels at once. res keeps whatever an earlier
                // channel set, so a mail success followed by an SMS exception still returns true.
                _bigLogger.Log(99,GetType().Name, "SendGenericNotification", ex.Message);
            }
            // res is true if any channel reached success before the return or before an exception.
            return res;
        }
        
        /// <summary>
        /// Runs Query exactly as given and maps each row through NotificationData. The query's
        /// columns must match LoadRelatedObjects, because the mapper is told whether to read the
        /// ASSOCIATED* columns. Notifications is always a non-null list on return. The method
        /// returns true only when at least one row was read, so an empty result and a failure both
        /// return false.
        /// </summary>
        public bool GetNotificationsByQuery(string Query, bool LoadRelatedObjects, out List<BIGNotificationDB> Notifications)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            Notifications = new List<BIGNotificationDB>();
            try
            {
                Notifications.Clear();
                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                // The connection is opened before the query text is set, and the reader stays on
                // this connection while rows are mapped.
                conn.Open();

                cmd.CommandText = Query;

                dr = cmd.ExecuteReader();

                // HasRows separates an empty result, which returns false with an empty list, from
                // one with rows.
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        
                        // The reader is passed by ref so that NotificationData reads the current
                        // row in place.
                        Notifications.Add(NotificationData(ref dr, LoadRelatedObjects));

                    }


                    res = true;
                }
                else
                {
                    res = false;
                }
                // Closing here on success lets the finally block skip objects that are already
                // closed. The finally block covers the paths where an exception came first.
                dr.Close();

                conn.Close();

            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetNotificationsByQuery, exception: ", EX.Message);
                }
                res = false;
            }
            finally
            {
                // Runs on every path and closes whatever is still open, so a mapping exception
                // does not leave the connection open.
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Builds one computed column for the outer SELECT: a comma-separated list of the usernames
        /// linked to notification N for one kind. Only links with permission = 1 are counted. The
        /// correlated subquery refers to the alias N, so it is valid only inside a query that uses
        /// NOTIFICATIONS N.
        /// </summary>
        string GetStringAssociatedUserOnNotificationKind(string Name, NotificationKind NotificationKind)
        {
            // FOR XML PATH('') joins the rows. For example, users alice and bob give ", alice,
            // bob", and STUFF removes the first character to leave " alice, bob". TYPE with .value
            // keeps characters such as & as plain text. The column is NULL when there are no
            // links.
            return " " + Name + " = STUFF((SELECT ', ' + USERS.USERNAME FROM NOTIFICATION_USERS U " +
                     " LEFT JOIN USERS ON U.ID_USER = USERS.ID WHERE N.ID = U.ID_NOTIFICATION " +
                     " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + 
                     " and  permission = 1 FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 1, '') ";
        }
        /// <summary>
        /// Same concatenation as the user column, but for user-group names, and without a
        /// permission filter: every linked group is listed.
        /// </summary>
        string GetStringAssociatedUserGroupOnNotificationKind(string Name, NotificationKind NotificationKind)
        {
            return " " + Name + " = STUFF((SELECT ', ' + USERGROUPS.NAME_GROUP FROM NOTIFICATION_USERGROUPS U " +
                     " LEFT JOIN USERGROUPS ON U.ID_USERGROUP = USERGROUPS.ID WHERE N.ID = U.ID_NOTIFICATION " +
                     " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + " FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 1, '') ";
        }
        /// <summary>
        /// Lists the time-slot names linked to the notification for the given kind. It uses the
        /// same STUFF/FOR XML pattern and the same leading-space result.
        /// </summary>
        string GetStringAssociatedTimeSlotOnNotificationKind(string Name, NotificationKind NotificationKind)
        {
            return " " + Name + " = STUFF((SELECT ', ' + TIME_SLOTS.NAME FROM NOTIFICATION_TIMESLOTS U " +
                     " LEFT JOIN TIME_SLOTS ON U.ID_TIMESLOT = TIME_SLOTS.ID WHERE N.ID = U.ID_NOTIFICATION " +
                     " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + " FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 1, '') ";
        }
        /// <summary>
        /// Lists the calendar names linked to the notification for the given kind, in the same way
        /// as the time-slot column.
        /// </summary>
        string GetStringAssociatedCalendarOnNotificationKind(string Name, NotificationKind NotificationKind)
        {
            return " " + Name + " = STUFF((SELECT ', ' + CALENDARS.NAME FROM NOTIFICATION_CALENDARS U " +
                     " LEFT JOIN CALENDARS ON U.ID_CALENDAR = CALENDARS.ID WHERE N.ID = U.ID_NOTIFICATION " +
                     " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + " FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 1, '') ";
        }
        /// <summary>
        /// Builds the notification SELECT and hands it to GetNotificationsByQuery. Where is
        /// appended after AND as raw SQL, so it may refer to NOTIFICATIONS columns or the alias N.
        /// CheckSystemDefined true keeps only rows with SystemDefined = 0. Notifications is null
        /// only if an exception occurs before the query runs.
        /// </summary>
        public bool GetNotificationsByWhere(string Where, bool loadRelatedObjects, out List<BIGNotificationDB> Notifications, bool CheckSystemDefined = true)
        {
            bool res = false;
            Notifications = null;
            try
            {
                // Every NOTIFICATIONS column is selected. The association columns are added after
                // it only when related objects are requested.
                string StrSql = "SELECT * ";
                if (loadRelatedObjects)
                {
                    // Adds forty columns: user, user-group, calendar and time-slot lists for each
                    // of ten kinds. Their names, such as ASSOCIATEDUSER_MAIL, are what
                    // NotificationData reads when loadRelatedObjects is true. Adding a kind means
                    // adding four entries here.
                    StrSql += "," + GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_POPUP", NotificationKind.NOTIFICATION_POPUP) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_AUDIO", NotificationKind.NOTIFICATION_AUDIO) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_BALLOON", NotificationKind.NOTIFICATION_BALLOON) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_MAIL", NotificationKind.NOTIFICATION_MAIL) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_PAGEJUMP", NotificationKind.NOTIFICATION_PAGEJUMP) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_REPORT", NotificationKind.NOTIFICATION_REPORT) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_SIP", NotificationKind.NOTIFICATION_SIP) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_SMS", NotificationKind.NOTIFICATION_SMS) + ", " +
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_TELEGRAM", NotificationKind.NOTIFICATION_TELEGRAM)  + ", " +                        
                        GetStringAssociatedUserOnNotificationKind("ASSOCIATEDUSER_PUSH", NotificationKind.NOTIFICATION_PUSH) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_POPUP", NotificationKind.NOTIFICATION_POPUP) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_AUDIO", NotificationKind.NOTIFICATION_AUDIO) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_BALLOON", NotificationKind.NOTIFICATION_BALLOON) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_MAIL", NotificationKind.NOTIFICATION_MAIL) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_PAGEJUMP", NotificationKind.NOTIFICATION_PAGEJUMP) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_REPORT", NotificationKind.NOTIFICATION_REPORT) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_SIP", NotificationKind.NOTIFICATION_SIP) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_SMS", NotificationKind.NOTIFICATION_SMS) + ", " +
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_TELEGRAM", NotificationKind.NOTIFICATION_TELEGRAM) + ", " +                        
                        GetStringAssociatedUserGroupOnNotificationKind("ASSOCIATEDUSERGROUP_PUSH", NotificationKind.NOTIFICATION_PUSH) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_POPUP", NotificationKind.NOTIFICATION_POPUP) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_AUDIO", NotificationKind.NOTIFICATION_AUDIO) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_BALLOON", NotificationKind.NOTIFICATION_BALLOON) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_MAIL", NotificationKind.NOTIFICATION_MAIL) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_PAGEJUMP", NotificationKind.NOTIFICATION_PAGEJUMP) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_REPORT", NotificationKind.NOTIFICATION_REPORT) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_SIP", NotificationKind.NOTIFICATION_SIP) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_SMS", NotificationKind.NOTIFICATION_SMS) + ", " +
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_TELEGRAM", NotificationKind.NOTIFICATION_TELEGRAM) + ", " +                        
                        GetStringAssociatedCalendarOnNotificationKind("ASSOCIATEDCALENDAR_PUSH", NotificationKind.NOTIFICATION_PUSH) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_POPUP", NotificationKind.NOTIFICATION_POPUP) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_AUDIO", NotificationKind.NOTIFICATION_AUDIO) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_BALLOON", NotificationKind.NOTIFICATION_BALLOON) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_MAIL", NotificationKind.NOTIFICATION_MAIL) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_PAGEJUMP", NotificationKind.NOTIFICATION_PAGEJUMP) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_REPORT", NotificationKind.NOTIFICATION_REPORT) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_SIP", NotificationKind.NOTIFICATION_SIP) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_SMS", NotificationKind.NOTIFICATION_SMS) + ", " +
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_TELEGRAM", NotificationKind.NOTIFICATION_TELEGRAM) + ", " +                        
                        GetStringAssociatedTimeSlotOnNotificationKind("ASSOCIATEDTIMESLOT_PUSH", NotificationKind.NOTIFICATION_PUSH) + " ";
                }
                // The alias N is needed by every correlated subquery built above.
                StrSql += " FROM NOTIFICATIONS N";
                if (CheckSystemDefined == true)
                {
                    StrSql += " WHERE N.SystemDefined = 0 ";
                }
                else
                {
                    // "1=1" gives the query a WHERE in both branches, so the optional filter below
                    // can always start with AND.
                    StrSql += " WHERE 1=1 ";
                }

                // A blank or whitespace-only Where adds no filter. A null Where throws here; the
                // exception is logged and the method returns false.
                if (Where.Trim().Length > 0)
                {
                    StrSql += " AND " + Where;
                }
                StrSql += " ORDER BY Name";
                // The result, including false for no rows, is passed straight through.
                res = GetNotificationsByQuery(StrSql, loadRelatedObjects, out Notifications);


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetNotifications, exception: ", EX.Message);
                }
                res = false;
            }
            return res;
        }



        /// <summary>
        /// Loads every notification with SystemDefined = 0, with all association columns, ordered
        /// by Name. It returns false when there are none.
        /// </summary>
        public bool GetNotifications(out List<BIGNotificationDB> Notifications)
        {
            bool res = false;
            Notifications = null;
            try
            {
                res = this.GetNotificationsByWhere("", true,out Notifications);


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetNotifications, exception: ", EX.Message);
                }
                res = false;
            }
            return res;
        }
        /// <summary>
        /// retrieve a list of notification that are associated to the object with specific objectKind and ObjectID
        /// </summary>
        public bool GetNotificationsByObjectKindAndID(NotificationObjectKind ObjectKind, int IDObject, out List<BIGNotificationDB> Notifications, bool SystemDefined = true)
        {
            bool res = false;
            Notifications = null;
            try
            {
                // Filters on notifications linked in NOTIFICATION_RELATIONS to the given object.
                // For example, kind value 3 and ID 12 give "ID IN (SELECT ID_Notification ...
                // WHERE ObjectID=12 AND ObjectKind=3)". Association columns are not loaded. The
                // SystemDefined argument becomes CheckSystemDefined, so true, the default,
                // excludes system-defined notifications.
                res = this.GetNotificationsByWhere(" ID IN (SELECT ID_Notification FROM NOTIFICATION_RELATIONS WHERE ObjectID=" + IDObject.ToString() + " AND ObjectKind=" + ((int)ObjectKind).ToString() + ")", false, out Notifications, SystemDefined);


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetNotificationsByObjectKindAndID, exception: ", EX.Message);
                }
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Creates or updates one NOTIFICATION_USERS row per user ID, for the given notification
        /// and kind, and sets the given Permission. Nothing is returned, and exceptions are only
        /// logged, so callers cannot see a failure.
        /// </summary>
        public void SaveNotificationUsers(int NotificationID, string UsersIDs, NotificationKind NotificationKind, int Permission)
        {

            SqlConnection conn = new SqlConnection();
            try
            {

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                // UsersIDs is pipe-separated. Empty pieces are skipped, so "3||7|" splits into
                // "3", "", "7", "" and writes only users 3 and 7.
                string[] ids = UsersIDs.Split('|');

                for (int i = 0; i <= ids.GetUpperBound(0); i++)
                {
                    if (ids[i].Length>0)
                    {
                        // The parameter collection is cleared on each pass, because the same
                        // command is reused for every user.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@IdUser", ids[i]);
                        // One batch per user: if no row matches user, notification and kind, a row
                        // is inserted; otherwise only PERMISSION is updated. Calling it again with
                        // the same IDs therefore changes permissions without creating duplicates.
                        cmd.CommandText = "IF (select count(id) from NOTIFICATION_USERS where ID_USER = @IdUser and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + ") = 0 " +
                            " INSERT INTO NOTIFICATION_USERS(ID_NOTIFICATION, ID_USER, NOTIFICATION_KIND, PERMISSION) VALUES(" + NotificationID.ToString() + ",@IdUser, " + ((int)NotificationKind).ToString() + ", " + Permission.ToString() + ") " +
                            " ELSE UPDATE NOTIFICATION_USERS SET PERMISSION = " + Permission.ToString() + " WHERE ID_USER = @IdUser and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() ;
                        // Each user is written on its own, with no transaction, so an exception
                        // part way through leaves earlier users saved and skips the rest.
                        cmd.ExecuteNonQuery();

                    }
                    
                }


                conn.Close();
                

            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "SaveNotificationUsers, exception: ", EX.Message);
                }

            }
            finally
            {

                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }

        }
        /// <summary>
        /// Deletes the links between the listed users and one notification for one kind, using a
        /// single DELETE. Exceptions are logged and not thrown.
        /// </summary>
        public void RemoveNotificationUsers(int NotificationID, string UsersIDs, NotificationKind NotificationKind)
        {

            SqlConnection conn = new SqlConnection();
            try
            {

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                string[] ids = UsersIDs.Split('|');
                string AllIds = "";
                for (int i = 0; i <= ids.GetUpperBound(0); i++)
                {
                    if (ids[i].Length>0)
                    {
                        if (AllIds.Length>0) AllIds += ",";
                        // Parameter names use the split index, not a running count. "3||7" gives
                        // @Id0 and @Id2, which is still valid because each name is unique.
                        AllIds += "@Id" + i.ToString();
                        cmd.Parameters.AddWithValue("@Id" + i.ToString(), ids[i]);
                    }
                    
                }
                // If every piece was empty, no DELETE is run, because "IN ()" would not be valid
                // SQL.
                if (AllIds.Length>0)
                {
                    cmd.CommandText = "DELETE FROM NOTIFICATION_USERS WHERE ID_USER IN (" + AllIds + ") AND ID_NOTIFICATION = " + NotificationID.ToString() + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                    cmd.ExecuteNonQuery();
                }
                conn.Close();


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "RemoveNotificationUsers, exception: ", EX.Message);
                }

            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }

        }

        /// <summary>
        /// Lists active users with their link to notifications. A negative NotificationID or
        /// UserID, or NOTIFICATION_UNKNOWN, turns that filter off. NotificationUsers is never null.
        /// false means either no rows or an error.
        /// </summary>
        public bool GetNotificationUsersByNotificationIDUserIDNotificationKind(int NotificationID, int UserID, NotificationKind NotificationKind, out List<BIGNotificationUsers> NotificationUsers)
        {
            bool res = false;

            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            NotificationUsers = new List<BIGNotificationUsers>();

            try
            {
                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();

                // The LEFT JOIN keeps users that have no matching link. For them, ID_NOTIFICATION
                // is -1, NOTIFICATION_KIND is 0 and PERMISSION is NULL, so BIGNotificationUsers
                // must accept a NULL permission.
                cmd.CommandText = "SELECT USERS.ID AS ID_USER, USERNAME, ISNULL(NOTIFICATION_USERS.ID_NOTIFICATION, -1) as ID_NOTIFICATION, " +
                                  " ISNULL(NOTIFICATION_USERS.NOTIFICATION_KIND, 0) AS NOTIFICATION_KIND, NOTIFICATION_USERS.PERMISSION AS PERMISSION " +
                                  " from USERS LEFT join NOTIFICATION_USERS on users.id = NOTIFICATION_USERS.ID_USER";
                // The notification and kind filters are added to the ON clause, not the WHERE.
                // Users linked only to other notifications therefore still appear, as unlinked
                // rows, instead of being dropped.
                if (NotificationID >= 0)
                {
                    cmd.CommandText = cmd.CommandText + " AND ID_NOTIFICATION = " + NotificationID.ToString();
                }
                if (NotificationKind != NotificationKind.NOTIFICATION_UNKNOWN)
                {
                    cmd.CommandText = cmd.CommandText + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                }
                // The WHERE must come after the join conditions. Deleted users are always
                // excluded.
                cmd.CommandText = cmd.CommandText + " WHERE USERS.DELETED = 0 ";
                // The user filter goes into the WHERE, after the deleted-user check.
                if (UserID >= 0)
                {
                    cmd.CommandText = cmd.CommandText + " AND ID_USER = " + UserID.ToString();
                }

                dr = cmd.ExecuteReader();
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        // Each row is mapped by reading the current reader position directly.
                        BIGNotificationUsers GenericAlarm = new BIGNotificationUsers(ref dr);
                        NotificationUsers.Add(GenericAlarm);
                    }


                    res = true;
                }
                else
                {
                    res = false;
                }
                dr.Close();

                conn.Close();

            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetNotificationUsersByNotificationIDUserIDNotificationKind, exception: ", EX.Message);
                }
                res = false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }
            return res;

        }
        /// <summary>
        /// Adds links between the listed user groups and one notification for one kind. Unlike the
        /// user version, there is no permission column, and existing rows are left as they are. IDs
        /// are pipe-separated, and empty pieces are skipped.
        /// </summary>
        public void SaveNotificationUserGroups(int NotificationID, string UserGroupsIDs, NotificationKind NotificationKind)
        {

            SqlConnection conn = new SqlConnection();
            try
            {

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                string[] ids = UserGroupsIDs.Split('|');

                for (int i = 0; i <= ids.GetUpperBound(0); i++)
                {
                    if (ids[i].Length > 0)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@IdUserGroup", ids[i]);
                        // Inserts a row only when no row matches the group, notification and kind.
                        // Repeating a group ID is a no-op.
                        cmd.CommandText = "IF (select count(id) from NOTIFICATION_USERGROUPS where ID_USERGROUP = @IdUserGroup and ID_NOTIFICATION = " + NotificationID.ToString() + " and NOTIFICATION_KIND = " + ((int)NotificationKind).ToString() + ") = 0 " +
                            " INSERT INTO NOTIFICATION_USERGROUPS (ID_NOTIFICATION, ID_USERGROUP, NOTIFICATION_KIND) VALUES(" + NotificationID.ToString() + ",@IdUserGroup, " + ((int)NotificationKind).ToString() + ") ";
                        // Runs once per group with no transaction. Groups written before an
                        // exception stay saved.
                        cmd.ExecuteNonQuery();

                    }

                }


                conn.Close();


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "SaveNotificationUserGroups, exception: ", EX.Message);
                }

            }
            finally
            {

                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }

        }
        /// <summary>
        /// Deletes the links between the listed groups and one notification for one kind. It builds
        /// the parameter list in the same way as RemoveNotificationUsers.
        /// </summary>
        public void RemoveNotificationUserGroups(int NotificationID, string UserGroupsIDs, NotificationKind NotificationKind)
        {

            SqlConnection conn = new SqlConnection();
            try
            {

                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                string[] ids = UserGroupsIDs.Split('|');
                string AllIds = "";
                for (int i = 0; i <= ids.GetUpperBound(0); i++)
                {
                    if (ids[i].Length > 0)
                    {
                        if (AllIds.Length > 0) AllIds += ",";
                        // As with users, names come from the split index, for example @Id0 and
                        // @Id2 for "5||9".
                        AllIds += "@Id" + i.ToString();
                        cmd.Parameters.AddWithValue("@Id" + i.ToString(), ids[i]);
                    }

                }
                // When no group ID is present, the DELETE is skipped.
                if (AllIds.Length > 0)
                {
                    cmd.CommandText = "DELETE FROM NOTIFICATION_USERGROUPS WHERE ID_USERGROUP IN (" + AllIds + ") AND ID_NOTIFICATION = " + NotificationID.ToString() + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                    cmd.ExecuteNonQuery();
                }
                conn.Close();


            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "RemoveNotificationUserGroups, exception: ", EX.Message);
                }

            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }

        }

        /// <summary>
        /// Lists every user group, deleted or not, with its link to notifications. Negative IDs and
        /// NOTIFICATION_UNKNOWN disable the matching filter. NotificationUserGroups is never null,
        /// and false means no rows or an error.
        /// </summary>
        public bool GetNotificationUsergroupsByNotificationIDUsergroupsIDNotificationKind(int NotificationID, int UserGroupID, NotificationKind NotificationKind, out List<BIGNotificationUserGroups> NotificationUserGroups)
        {
            bool res = false;

            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            NotificationUserGroups = new List<BIGNotificationUserGroups>();

            try
            {
                SqlCommand cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();

                // PERMISSION is derived, not stored. It is 1 when the left join found a link row,
                // and 0 when ID_NOTIFICATION is NULL, because NULL >= 0 is not true and falls to
                // ELSE.
                cmd.CommandText = "SELECT USERGROUPS.ID AS ID_USERGROUP, NAME_GROUP, ISNULL(NOTIFICATION_USERGROUPS.ID_NOTIFICATION, -1) as ID_NOTIFICATION,  " +
                                  " ISNULL(NOTIFICATION_USERGROUPS.NOTIFICATION_KIND, 0) AS NOTIFICATION_KIND,  " +
                                  " case when ID_NOTIFICATION>=0 then 1 " +
                                  " ELSE 0 end  AS PERMISSION " +
                                  " from USERGROUPS LEFT join NOTIFICATION_USERGROUPS on USERGROUPS.id = NOTIFICATION_USERGROUPS.ID_USERGROUP ";
                // As with users, the notification and kind filters are part of the ON clause, so
                // groups without a matching link still appear with ID_NOTIFICATION -1 and
                // PERMISSION 0.
                if (NotificationID >= 0)
                {
                    cmd.CommandText = cmd.CommandText + " AND ID_NOTIFICATION = " + NotificationID.ToString();
                }
                if (NotificationKind != NotificationKind.NOTIFICATION_UNKNOWN)
                {
                    cmd.CommandText = cmd.CommandText + " AND NOTIFICATION_KIND = " + ((int)NotificationKind).ToString();
                }
                // This is the only WHERE in the query, so it is added here directly with WHERE
                // rather than AND.
                if (UserGroupID >= 0)
                {
                    cmd.CommandText = cmd.CommandText + " WHERE USERGROUPS.ID = " + UserGroupID.ToString();
                }

                dr = cmd.ExecuteReader();
                // With no group filter, every group yields at least one row because of the left
                // join, so false in that case comes from an empty USERGROUPS table or an error.
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        BIGNotificationUserGroups GenericAlarm = new BIGNotificationUserGroups(ref dr);
                        NotificationUserGroups.Add(GenericAlarm);
                    }


                    res = true;
                }
                else
                {
                    res = false;
                }
                dr.Close();

                conn.Close();

            }
            catch (Exception EX)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "LoadNotificationUsergroupsByNotificationIDUsergroupsIDNotificationKind, exception: ", EX.Message);
                }
                res = false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed) conn.Close();
                }
            }
            return res;

        }
    }
}

/*
 * Copies notification definitions and decides, channel by channel, whether a notification may
 * reach a user now, then either renders the client-side channels as one XML message or sends a
 * mail. NotifyToClient handles the audio, balloon, page jump and popup channels. For each one that
 * is switched on, it combines three checks: SendNotifyToUser (may this user receive this kind),
 * NotificationIsEnabledNowInTimeSlotsCalendar (do the calendars and time slots linked to this kind
 * allow the moment), and a masking-time test against the last delivery with the same evaluated
 * value. NotifyMailToClient applies only the masking test before choosing subject and body and
 * handing them to the mail sender. CloneBIGNotification saves a copy of a notification and then
 * duplicates its calendar, time slot, user group and user link rows in the database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using Newtonsoft.Json;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the saved copy, or null when SaveChanges reports failure or any step throws. The
        /// source is only read; the copy is a new object built on this query's logger, connection
        /// string and trace flag.
        /// </summary>
        public BIGNotificationDB CloneBIGNotification(BIGNotificationDB SourceNotification, string Username)
        {
            BIGNotificationDB NewNotification = new BIGNotificationDB(ref _bigLogger, _connectionString, traceActive);
            try
            {
                // Settings are copied field by field and ID is left alone. The link queries below
                // address the copy through NewNotification.ID, as it stands after SaveChanges.
                NewNotification.AllowPopupClosure = SourceNotification.AllowPopupClosure;
                NewNotification.AudioID = SourceNotification.AudioID;
                NewNotification.AudioMaskingTimeSeconds = SourceNotification.AudioMaskingTimeSeconds;
                NewNotification.AudioRepeatSecondsInterval = SourceNotification.AudioRepeatSecondsInterval;
                NewNotification.AudioRepeatTimes = SourceNotification.AudioRepeatTimes;
                NewNotification.AudioRepeatUntilSolution = SourceNotification.AudioRepeatUntilSolution;
                NewNotification.BalloonCustomText = SourceNotification.BalloonCustomText;
                NewNotification.BalloonCustomTitle = SourceNotification.BalloonCustomTitle;
                NewNotification.BalloonIcon = SourceNotification.BalloonIcon;
                NewNotification.BalloonKind = SourceNotification.BalloonKind;
                NewNotification.BalloonMaskingTimeSeconds = SourceNotification.BalloonMaskingTimeSeconds;
                NewNotification.BalloonSecondsTimeout = SourceNotification.BalloonSecondsTimeout;
                NewNotification.Description = SourceNotification.Description;
                NewNotification.MailCustomText = SourceNotification.MailCustomText;
                NewNotification.MailReportHTMLID = SourceNotification.MailReportHTMLID;
                NewNotification.MailCustomTitle = SourceNotification.MailCustomTitle;
                NewNotification.MailMaskingTimeSeconds = SourceNotification.MailMaskingTimeSeconds;
                NewNotification.MailReceivers = SourceNotification.MailReceivers;
                // The copy is renamed by appending a suffix, so a source named "Pump alarm" yields
                // "Pump alarm_copy".
                NewNotification.Name = SourceNotification.Name + "_copy";
                NewNotification.PageJumpID = SourceNotification.PageJumpID;
                NewNotification.PageJumpMaskingTimeSeconds = SourceNotification.PageJumpMaskingTimeSeconds;
                NewNotification.PopupCustomText = SourceNotification.PopupCustomText;
                NewNotification.PopupCustomTitle = SourceNotification.PopupCustomTitle;
                NewNotification.PopupMaskingTimeSeconds = SourceNotification.PopupMaskingTimeSeconds;
                NewNotification.ReportCustomText = SourceNotification.ReportCustomText;
                NewNotification.ReportCustomTitle = SourceNotification.ReportCustomTitle;
                NewNotification.ReportID = SourceNotification.ReportID;
                NewNotification.ReportMaskingTimeSeconds = SourceNotification.ReportMaskingTimeSeconds;
                NewNotification.ReportReceivers = SourceNotification.ReportReceivers;
                NewNotification.SMSCustomText = SourceNotification.SMSCustomText;
                NewNotification.SMSMaskingTimeSeconds = SourceNotification.SMSMaskingTimeSeconds;
                NewNotification.SMSReceivers = SourceNotification.SMSReceivers;
                NewNotification.SystemDefined = SourceNotification.SystemDefined;
                NewNotification.Tag = SourceNotification.Tag;
                NewNotification.UseDefaultText = SourceNotification.UseDefaultText;
                NewNotification.WithAudio = SourceNotification.WithAudio;
                NewNotification.WithBalloon = SourceNotification.WithBalloon;
                NewNotification.WithMail = SourceNotification.WithMail;
                NewNotification.WithPageJump = SourceNotification.WithPageJump;
                NewNotification.WithPopup = SourceNotification.WithPopup;
                NewNotification.WithReport = SourceNotification.WithReport;
                NewNotification.WithSMS = SourceNotification.WithSMS;
                NewNotification.SIPGUIDGateway = SourceNotification.SIPGUIDGateway;
                NewNotification.WithSIP = SourceNotification.WithSIP;
                NewNotification.SIPMaskingTimeSeconds = SourceNotification.SIPMaskingTimeSeconds;
                NewNotification.SIPReceivers = SourceNotification.SIPReceivers;
                NewNotification.SIPSenderID = SourceNotification.SIPSenderID;
                NewNotification.SMSGUIDGSMGateway = SourceNotification.SMSGUIDGSMGateway;
                NewNotification.BalloonKind = SourceNotification.BalloonKind;
                NewNotification.GSMMakeCall = SourceNotification.GSMMakeCall;
                NewNotification.WithTelegram = SourceNotification.WithTelegram;
                NewNotification.TelegramCustomText = SourceNotification.TelegramCustomText;
                NewNotification.TelegramCustomText_False = SourceNotification.TelegramCustomText_False;
                NewNotification.TelegramReceivers = SourceNotification.TelegramReceivers;
                NewNotification.TelegramMaskingTime = SourceNotification.TelegramMaskingTime;
                NewNotification.TelegramGUIDGateway = SourceNotification.TelegramGUIDGateway;
                NewNotification.WithPush = SourceNotification.WithPush;
                NewNotification.PushCustomText = SourceNotification.PushCustomText;
                NewNotification.PushCustomTitle = SourceNotification.PushCustomTitle;
                NewNotification.PushCustomText_False = SourceNotification.PushCustomText_False;
                NewNotification.PushCustomTitle_False = SourceNotification.PushCustomTitle_False;
                NewNotification.PushMaskingTime = SourceNotification.PushMaskingTime;
                NewNotification.BalloonCustomText_False = SourceNotification.BalloonCustomText_False;
                NewNotification.BalloonCustomTitle_False = SourceNotification.BalloonCustomTitle_False;
                NewNotification.PopupCustomText_False = SourceNotification.PopupCustomText_False;
                NewNotification.PopupCustomTitle_False = SourceNotification.PopupCustomTitle_False;
                NewNotification.MailCustomText_False = SourceNotification.MailCustomText_False;
                NewNotification.MailCustomTitle_False = SourceNotification.MailCustomTitle_False;
                NewNotification.SMSCustomText_False = SourceNotification.SMSCustomText_False;

                // A failed save returns null before any link table is touched, so no link rows are
                // written for an unsaved copy.
                if (!NewNotification.SaveChanges(Username))
                {
                    NewNotification = null;
                }
                else
                {
                    // Existing link rows under the copy's ID are cleared first, so after the
                    // inserts the copy holds exactly the source's links and no duplicates.
                    ExecuteNonQueryRequest("DELETE FROM NOTIFICATION_CALENDARS WHERE ID_NOTIFICATION = " + NewNotification.ID.ToString(), 30);
                    ExecuteNonQueryRequest("DELETE FROM NOTIFICATION_TIMESLOTS WHERE ID_NOTIFICATION = " + NewNotification.ID.ToString(), 30);
                    ExecuteNonQueryRequest("DELETE FROM NOTIFICATION_USERGROUPS WHERE ID_NOTIFICATION = " + NewNotification.ID.ToString(), 30);
                    ExecuteNonQueryRequest("DELETE FROM NOTIFICATION_USERS WHERE ID_NOTIFICATION = " + NewNotification.ID.ToString(), 30);
                    // Each INSERT ... SELECT copies every link row of the source and swaps in the
                    // copy's ID, keeping NOTIFICATION_KIND. For example, source 12 with two
                    // calendar rows and copy 40 gives two new rows with ID_NOTIFICATION 40.
                    ExecuteNonQueryRequest("INSERT INTO NOTIFICATION_CALENDARS ([ID_NOTIFICATION],[ID_CALENDAR],[NOTIFICATION_KIND]) SELECT " + NewNotification.ID.ToString() + ",[ID_CALENDAR],[NOTIFICATION_KIND] FROM NOTIFICATION_CALENDARS WHERE ID_NOTIFICATION = " + SourceNotification.ID.ToString(), 30);
                    ExecuteNonQueryRequest("INSERT INTO [NOTIFICATION_TIMESLOTS] ([ID_NOTIFICATION],[ID_TIMESLOT],[NOTIFICATION_KIND]) SELECT " + NewNotification.ID.ToString() + ",[ID_TIMESLOT],[NOTIFICATION_KIND] FROM [NOTIFICATION_TIMESLOTS] WHERE ID_NOTIFICATION = " + SourceNotification.ID.ToString(), 30);
                    ExecuteNonQueryRequest("INSERT INTO NOTIFICATION_USERGROUPS ([ID_NOTIFICATION],[ID_USERGROUP],[NOTIFICATION_KIND]) SELECT " + NewNotification.ID.ToString() + ",[ID_USERGROUP],[NOTIFICATION_KIND] FROM NOTIFICATION_USERGROUPS WHERE ID_NOTIFICATION = " + SourceNotification.ID.ToString(), 30);
                    // User links also carry PERMISSION across, so the per-user, per-kind
                    // permissions read later by GetNotificationUserPermission match the source.
                    ExecuteNonQueryRequest("INSERT INTO [NOTIFICATION_USERS] ([ID_NOTIFICATION],[ID_USER],[NOTIFICATION_KIND], [PERMISSION]) SELECT " + NewNotification.ID.ToString() + ",[ID_USER],[NOTIFICATION_KIND], [PERMISSION] FROM [NOTIFICATION_USERS] WHERE ID_NOTIFICATION = " + SourceNotification.ID.ToString(), 30);

                }
            }
            catch (Exception ex)
            {
                // The exception is logged only when a logger exists, and the caller sees null
                // whatever step failed.
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "CloneBIGNotification", ex.Message);
                NewNotification = null;
            }
            return NewNotification;
        }


        /// <summary>
        /// Decides whether Username may receive this notification kind. It also returns the users
        /// enabled for the kind through UserEnabled. A username that no user lookup matches is
        /// allowed only when it equals "WelbeRia3_System". Any other unknown name gets false.
        /// </summary>
        public bool SendNotifyToUser(int IDNotification, string Username, NotificationKind Kind, out string UserEnabled)
        {
            bool NotifyToUser = false;
            UserEnabled = "";
            try
            {
                BIGUserDB User;
                // A found user gets the permission stored for their ID, this notification and this
                // kind. So one user can be allowed audio and refused popup on the same
                // notification.
                if (GetUserByUsername(Username, out User))
                {
                    NotifyToUser = GetNotificationUserPermission(User.ID, IDNotification, Kind);
                }
                else
                {
                    NotifyToUser = Username == "WelbeRia3_System";
                }
                // UserEnabled is filled whatever the permission result was. NotifyToClient writes
                // it unchanged into each UsersEnabled element.
                UserEnabled = GetUserIDForNotificationFromUserUserGroup(IDNotification, Kind);
                
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "SendNotifyToUser", ex.Message);
                NotifyToUser = false;
            }
            return NotifyToUser;
        }


        /// <summary>
        /// Returns true when the card environment's calendar, if any, contains the day and its time
        /// slot, if any, contains the moment. An ID of 0 or less, or a lookup that fails, counts as
        /// no restriction. For example, IDCalendar 0 with IDTimeSlot 5, whose slot excludes
        /// TimeStamp, gives false.
        /// </summary>
        public bool CardEnvironmentIsEnabledNowInTimeSlotsCalendar(BIGCardEnvironmentDB CardEnvironment, DateTime TimeStamp)
        {
            bool IsEnabledNow_Calendar = true;
            bool IsEnabledNow_TimeSlot = true;
            try
            {
                BIGCalendarDB Calendar;
                if (CardEnvironment.IDCalendar > 0 && GetCalendarByID(CardEnvironment.IDCalendar, out Calendar))
                {
                    IsEnabledNow_Calendar = Calendar.IsDayInCalendar(TimeStamp);
                }
                BIGTimeSlotDB TimeSlot;
                // The time slot is checked only after the calendar passed. A calendar miss already
                // makes the result false, so the slot lookup is skipped.
                if (IsEnabledNow_Calendar && CardEnvironment.IDTimeSlot > 0 && GetTimeSlotByID(CardEnvironment.IDTimeSlot, out TimeSlot))
                {
                    IsEnabledNow_TimeSlot = TimeSlot.IsDateTimeInTimeSlot(TimeStamp);
                }


            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, GetType().Name, "NotificationIsEnabledNowInTimeSlotsCalendar", ex.Message);
                // Any exception forces the calendar flag to false, which makes the combined result
                // false no matter what the time slot flag holds.
                IsEnabledNow_Calendar = false;
            }
            return IsEnabledNow_Calendar && IsEnabledNow_TimeSlot;
        }

        /// <summary>
        /// Same as the calendar half of the method above. No time slot is consulted, so only the
        /// day matters.
        /// </summary>
        public bool CardEnvironmentIsEnabledNowInCalendar(BIGCardEnvironmentDB CardEnvironment, DateTime TimeStamp)
        {
            bool IsEnabledNow_Calendar = true;
            try
            {
                BIGCalendarDB Calendar;
                if (CardEnvironment.IDCalendar > 0 && GetCalendarByID(CardEnvironment.IDCalendar, out Calendar))
                {
                    // The result comes straight from IsDayInCalendar; an ID of 0 or less, or a
                    // failed lookup, leaves it true.
                    IsEnabledNow_Calendar = Calendar.IsDayInCalendar(TimeStamp);
                }
                

            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, GetType().Name, "CardEnvironmentIsEnabledNowInCalendar", ex.Message);
                IsEnabledNow_Calendar = false;
            }
            return IsEnabledNow_Calendar;
        }

        /// <summary>
        /// Within one kind, linked calendars act as alternatives: any one containing the day
        /// enables it, and the same holds for time slots. Both stages must pass. If nothing usable
        /// is linked for a stage, that stage is open. For example, with popup calendars A (excludes
        /// today) and B (includes today) and no popup time slots, the result is true.
        /// </summary>
        public bool NotificationIsEnabledNowInTimeSlotsCalendar(int NotificationID, NotificationKind Kind, DateTime TimeStamp)
        {
            // Both flags start false, so a stage whose linked entries all load but none match ends
            // false.
            bool IsEnabledNow_Calendar = false;
            bool IsEnabledNow_TimeSlot = false;
            try
            {
                List<BIGNotificationCalendars> Calendars;
                BIGCalendarDB Calendar;
                // Counts whether at least one linked calendar actually loaded. A lookup that
                // succeeds with no usable rows then still means no calendar restriction.
                bool CalendarPresents = false;
                if (GetNotificationCalendarsByNotificationIDCalendarIDNotificationKind(NotificationID, -1, Kind, "", out Calendars))
                {
                    for (int i = 0; i < Calendars.Count; i++)
                    {
                        // Only rows with a NotificationID above -1 whose calendar can be loaded
                        // take part in the test.
                        if (Calendars[i].NotificationID > -1 && GetCalendarByID(Calendars[i].CalendarID, out Calendar))
                        {
                            CalendarPresents = true;
                            // The calendar's days are loaded over a fixed range before the day
                            // test.
                            Calendar.LoadDaysByRange(1, 1900, 12, 2500, false);
                            if (Calendar.IsDayInCalendar(TimeStamp))
                            {
                                IsEnabledNow_Calendar = true;
                                // The first calendar that contains the day is enough, so the
                                // remaining calendars are not loaded.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A failed calendar lookup is treated as no calendar restriction, not as a
                    // refusal.
                    IsEnabledNow_Calendar = true;
                }
                if (!CalendarPresents)
                {
                    IsEnabledNow_Calendar = true;
                }

                // Time slots are looked at only when the calendar stage passed. Otherwise
                // IsEnabledNow_TimeSlot stays false and the result is false.
                if (IsEnabledNow_Calendar)
                {
                    // The presence flag is reused for time slots, so it must be reset. Otherwise a
                    // loaded calendar would hide the absence of time slots.
                    CalendarPresents = false;
                    List<BIGNotificationTimeSlots> TimeSlots;
                    BIGTimeSlotDB TimeSlot;
                    if (GetNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind(NotificationID, -1, Kind, out TimeSlots))
                    {
                        for (int i = 0; i < TimeSlots.Count; i++)
                        {
                            if (TimeSlots[i].NotificationID > -1 && GetTimeSlotByID(TimeSlots[i].TimeSlotID, out TimeSlot))
                            {
                                CalendarPresents = true;
                                // Time slots compare the full date and time. The first matching
                                // slot enables the stage and ends the loop.
                                if (TimeSlot.IsDateTimeInTimeSlot(TimeStamp))
                                {
                                    IsEnabledNow_TimeSlot = true;
                                    break;
                                }
                            }
                        }
                    }
                    // When no time slot row was usable, including a failed lookup, the time stage
                    // is open.
                    if (!CalendarPresents)
                    {
                        IsEnabledNow_TimeSlot = true;
                    }
                }


            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, GetType().Name, "NotificationIsEnabledNowInTimeSlotsCalendar", ex.Message);
                // An exception makes the result false, even if the time slot stage had already
                // passed.
                IsEnabledNow_Calendar = false;
            }
            return IsEnabledNow_Calendar && IsEnabledNow_TimeSlot;
        }

        public void NotifyAlwaysBalloonToClient()
        {
        }





        /// <summary>
        /// Returns true when at least one channel element was written. valueToWrite always receives
        /// the XML, even on false, when it holds only the DataType header elements. Channels appear
        /// in a fixed order: PlayAudio, ShowBalloon, PageJump, ShowPopup. Each channel's user and
        /// time permission is evaluated separately for its own kind. The masking test uses
        /// Timestamp, while the time-window test uses timeStampExec.
        /// </summary>
        public bool NotifyToClient(BIGNotificationDB Notification, NotificationObjectKind ObjectKind, int ObjectID, bool EvaluatedValue, DateTime Timestamp, string Username, DateTime timeStampExec, string Title, string Message, int ImageID, DateTime LastNotificationWithPopup_Timestamp_True, DateTime LastNotificationWithPopup_Timestamp_False, DateTime LastNotificationWithBalloon_Timestamp_True, DateTime LastNotificationWithBalloon_Timestamp_False, DateTime LastNotificationWithAudio_Timestamp_True, DateTime LastNotificationWithAudio_Timestamp_False, DateTime LastNotificationWithPageJump_Timestamp_True, DateTime LastNotificationWithPageJump_Timestamp_False, DateTime loginTimestamp, out string valueToWrite)
        {
            bool NotifyToClient = false;
            bool userEnableToNotification = false;
            bool timeEnableToNotification = false;
            XmlTextWriter xmlWriter;
            // The XML is built in memory; sw.ToString() at the end returns the finished text.
            TextWriter sw = new Utf8StringWriter();
            xmlWriter = new XmlTextWriter(sw);

            // Formatting.None writes everything on one line with no indentation.
            xmlWriter.Formatting = System.Xml.Formatting.None;
            xmlWriter.WriteStartElement("DataType");
            xmlWriter.WriteAttributeString("Kind", "Notification");

            xmlWriter.WriteStartElement("ObjectGroup");
            // ObjectGroup carries the integer value of the group that
            // GetNotificationObjectKindGroup assigns to ObjectKind, and ObjectKind follows as its
            // own integer.
            xmlWriter.WriteValue(((int)BIG.Static.BIG.GetNotificationObjectKindGroup(ObjectKind)).ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ObjectKind");
            xmlWriter.WriteValue(((int)ObjectKind).ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ObjectID");
            xmlWriter.WriteValue(ObjectID.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("EvaluatedValue");
            // bool.ToString writes "True" or "False", and the same spelling is used by every
            // boolean attribute below.
            xmlWriter.WriteValue(EvaluatedValue.ToString());
            xmlWriter.WriteEndElement();

            if (Notification.WithAudio)
            {
                string UserEnabled;
                userEnableToNotification = SendNotifyToUser(Notification.ID, Username, NotificationKind.NOTIFICATION_KIND_AUDIO, out UserEnabled);
                // The calendar and time slot test runs at timeStampExec, not at the event
                // Timestamp used by the masking test.
                timeEnableToNotification = NotificationIsEnabledNowInTimeSlotsCalendar(Notification.ID, NotificationKind.NOTIFICATION_KIND_AUDIO, timeStampExec);
                // Audio is sent when the user and time checks pass and either of two tests holds.
                // One: the event came less than AudioMaskingTimeSeconds after login. Two: the last
                // audio for the same evaluated value plus the masking time is at or before
                // Timestamp. Example: masking 60, last true audio 10:00:00. A true event at
                // 10:00:45 is held back, unless login was under 60 s earlier; at 10:01:00 it
                // passes.
                if ((((Timestamp - loginTimestamp).TotalSeconds < Notification.AudioMaskingTimeSeconds) || (EvaluatedValue && (LastNotificationWithAudio_Timestamp_True.AddSeconds(Notification.AudioMaskingTimeSeconds).CompareTo(Timestamp) <= 0)) || ((!EvaluatedValue && (LastNotificationWithAudio_Timestamp_False.AddSeconds(Notification.AudioMaskingTimeSeconds).CompareTo(Timestamp) <= 0)))) && userEnableToNotification && timeEnableToNotification)
                {
                    xmlWriter.WriteStartElement("PlayAudio");
                    // Repeat and Interval are written as integers, RepeatUntilSolution as "True"
                    // or "False".
                    xmlWriter.WriteAttributeString("Repeat", Notification.AudioRepeatTimes.ToString());
                    xmlWriter.WriteAttributeString("RepeatUntilSolution", Notification.AudioRepeatUntilSolution.ToString());
                    xmlWriter.WriteAttributeString("Interval", Notification.AudioRepeatSecondsInterval.ToString());
                    xmlWriter.WriteStartElement("Audio");
                    xmlWriter.WriteValue(Notification.AudioID.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("UsersEnabled");
                    // UsersEnabled carries the text that SendNotifyToUser returned for the audio
                    // kind.
                    xmlWriter.WriteValue(UserEnabled);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    NotifyToClient = true;
                }
            }
            if (Notification.WithBalloon)
            {
                string UserEnabled;
                userEnableToNotification = SendNotifyToUser(Notification.ID, Username, NotificationKind.NOTIFICATION_KIND_BALLOON, out UserEnabled);
                timeEnableToNotification = NotificationIsEnabledNowInTimeSlotsCalendar(Notification.ID, NotificationKind.NOTIFICATION_KIND_BALLOON, timeStampExec);
                // Balloons use the same masking rule with their own masking seconds and
                // last-balloon timestamps. As with audio, the login window is strict, so an event
                // exactly BalloonMaskingTimeSeconds after login does not qualify through it.
                if ((((Timestamp - loginTimestamp).TotalSeconds < Notification.BalloonMaskingTimeSeconds) || (EvaluatedValue && (LastNotificationWithBalloon_Timestamp_True.AddSeconds(Notification.BalloonMaskingTimeSeconds).CompareTo(Timestamp) <= 0)) || ((!EvaluatedValue && (LastNotificationWithBalloon_Timestamp_False.AddSeconds(Notification.BalloonMaskingTimeSeconds).CompareTo(Timestamp) <= 0)))) && userEnableToNotification && timeEnableToNotification)
                {
                    xmlWriter.WriteStartElement("ShowBalloon");
                    xmlWriter.WriteAttributeString("Timeout", Notification.BalloonSecondsTimeout.ToString());
                    // Icon and Kind are written as the integer values of their enums.
                    xmlWriter.WriteAttributeString("Icon", ((int)Notification.BalloonIcon).ToString());
                    xmlWriter.WriteAttributeString("Kind", ((int)Notification.BalloonKind).ToString());
                    // The caller's Title and Message are the default, and they stay in place when
                    // UseDefaultText is true.
                    string usedTitle = Title;
                    string usedText = Message;

                    // Custom texts follow whether the evaluated value agrees with the object kind.
                    // The first set applies when the value is true and the kind is in the first
                    // list, or false and the kind is in the second. Any other pairing takes the
                    // _False set. Example: false with ALARM_ACK uses BalloonCustomText; false with
                    // REALVARIABLE_TRUE uses BalloonCustomText_False.
                    if (Notification.UseDefaultText == false)
                    {
                        if ((EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_END)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_REF)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE_CHECK)
                           )) || (!EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_ACK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_FALSE))))
                        {
                            // Title and text are overridden independently, and only by non-empty
                            // values. A custom title with an empty custom text still shows the
                            // default Message.
                            if (Notification.BalloonCustomTitle.Length > 0)
                                usedTitle = Notification.BalloonCustomTitle;
                            if (Notification.BalloonCustomText.Length > 0)
                                usedText = Notification.BalloonCustomText;
                        }
                        else
                        {
                            if (Notification.BalloonCustomTitle_False.Length > 0)
                                usedTitle = Notification.BalloonCustomTitle_False;
                            if (Notification.BalloonCustomText_False.Length > 0)
                                usedText = Notification.BalloonCustomText_False;
                        }
                    }

                    xmlWriter.WriteStartElement("Title");
                    // CDATA keeps markup characters in the title and text from being escaped.
                    xmlWriter.WriteCData(usedTitle);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Text");
                    xmlWriter.WriteCData(usedText);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("ImageID");
                    // ImageID is passed through from the caller unchanged.
                    xmlWriter.WriteValue(ImageID.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("UsersEnabled");
                    xmlWriter.WriteValue(UserEnabled);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    NotifyToClient = true;
                }
            }

            if (Notification.WithPageJump)
            {
                string UserEnabled;
                userEnableToNotification = SendNotifyToUser(Notification.ID, Username, NotificationKind.NOTIFICATION_KIND_PAGEJUMP, out UserEnabled);
                timeEnableToNotification = NotificationIsEnabledNowInTimeSlotsCalendar(Notification.ID, NotificationKind.NOTIFICATION_KIND_PAGEJUMP, timeStampExec);
                // Page jumps test the login window with <=, so an event exactly
                // PageJumpMaskingTimeSeconds after login still qualifies. Audio and balloon use <
                // for the same window.
                if ((((Timestamp - loginTimestamp).TotalSeconds <= Notification.PageJumpMaskingTimeSeconds) || (EvaluatedValue && (LastNotificationWithPageJump_Timestamp_True.AddSeconds(Notification.PageJumpMaskingTimeSeconds).CompareTo(Timestamp) <= 0)) || ((!EvaluatedValue && (LastNotificationWithPageJump_Timestamp_False.AddSeconds(Notification.PageJumpMaskingTimeSeconds).CompareTo(Timestamp) <= 0)))) && userEnableToNotification && timeEnableToNotification)
                {
                    xmlWriter.WriteStartElement("PageJump");
                    xmlWriter.WriteStartElement("PageID");
                    xmlWriter.WriteValue(Notification.PageJumpID.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("EnvironmentID");
                    // The target environment comes from the notification's PageJumpEnvironmentID,
                    // next to the PageJumpID written just above.
                    xmlWriter.WriteValue(Notification.PageJumpEnvironmentID.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("UsersEnabled");
                    xmlWriter.WriteValue(UserEnabled);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    NotifyToClient = true;
                }
            }

            if (Notification.WithPopup)
            {
                string UserEnabled;
                userEnableToNotification = SendNotifyToUser(Notification.ID, Username, NotificationKind.NOTIFICATION_KIND_POPUP, out UserEnabled);
                timeEnableToNotification = NotificationIsEnabledNowInTimeSlotsCalendar(Notification.ID, NotificationKind.NOTIFICATION_KIND_POPUP, timeStampExec);
                // Popups use the same <= login window as page jumps, with their own masking
                // seconds and last-popup timestamps.
                if ((((Timestamp - loginTimestamp).TotalSeconds <= Notification.PopupMaskingTimeSeconds) || (EvaluatedValue && (LastNotificationWithPopup_Timestamp_True.AddSeconds(Notification.PopupMaskingTimeSeconds).CompareTo(Timestamp) <= 0)) || ((!EvaluatedValue && (LastNotificationWithPopup_Timestamp_False.AddSeconds(Notification.PopupMaskingTimeSeconds).CompareTo(Timestamp) <= 0)))) && userEnableToNotification && timeEnableToNotification)
                {
                    xmlWriter.WriteStartElement("ShowPopup");
                    // Closable holds AllowPopupClosure as "True" or "False".
                    xmlWriter.WriteAttributeString("Closable", Notification.AllowPopupClosure.ToString());
                    string usedTitle = Title;
                    string usedText = Message;

                    // Text selection matches the balloon branch, but draws on the popup custom
                    // title and text fields.
                    if (Notification.UseDefaultText == false)
                    {
                        if ((EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_END)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_REF)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE_CHECK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_TRUE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE_CHECK)
                           )) || (!EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_ACK)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_FALSE)
                            || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_FALSE))))
                        {
                            if (Notification.PopupCustomTitle.Length > 0)
                                usedTitle = Notification.PopupCustomTitle;
                            if (Notification.PopupCustomText.Length > 0)
                                usedText = Notification.PopupCustomText;
                            
                            
                            
                        }
                        else
                        {
                            if (Notification.PopupCustomTitle_False.Length > 0)
                                usedTitle = Notification.PopupCustomTitle_False;
                            if (Notification.PopupCustomText_False.Length > 0)
                                usedText = Notification.PopupCustomText_False;
                        }
                    }

                    xmlWriter.WriteStartElement("Title");
                    xmlWriter.WriteCData(usedTitle);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Text");
                    xmlWriter.WriteCData(usedText );
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("ImageID");
                    xmlWriter.WriteValue(ImageID.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("UsersEnabled");
                    xmlWriter.WriteValue(UserEnabled);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    NotifyToClient = true;
                }
            }
            // This closes the root DataType element. Flush pushes the buffered output into sw
            // before it is read, so valueToWrite holds the complete document.
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            valueToWrite = sw.ToString();
            xmlWriter.Close();
            return NotifyToClient;
        }

        /// <summary>
        /// There is no user permission, calendar or time slot check here, and no login window: only
        /// masking decides whether a mail is attempted. Returns true only when SendMail reports
        /// success. A masked event or a failed send returns false. The SMTP settings are optional
        /// and are passed to SendMail as given.
        /// </summary>
        public bool NotifyMailToClient(BIGNotificationDB Notification, NotificationObjectKind ObjectKind, int ObjectID, int IDTypeAlarm, int IDEnvironment, bool EvaluatedValue, DateTime Timestamp, string Title, string Message, DateTime LastNotificationWithMail_Timestamp_True, DateTime LastNotificationWithMail_Timestamp_False, string emailServer = "", int emailServerPort = 0, string emailSMTPUser = "", string emailSMTPPassword = "", string emailSenderMail = "", string emailSenderName = "", bool emailEnableSSL = false, bool emailEnableTSL = false)
        {
            bool NotifyToClient = false;
            // A mail goes out once the last mail for the same evaluated value plus
            // MailMaskingTimeSeconds is at or before Timestamp. Example: masking 300, last false
            // mail 08:00:00. A false event at 08:04:00 is skipped; at 08:05:00 it is sent.
            if (((EvaluatedValue && (LastNotificationWithMail_Timestamp_True.AddSeconds(Notification.MailMaskingTimeSeconds).CompareTo(Timestamp) <= 0))) || ((!EvaluatedValue && (LastNotificationWithMail_Timestamp_False.AddSeconds(Notification.MailMaskingTimeSeconds).CompareTo(Timestamp) <= 0))))
            {
                string usedTitle = Title;
                string usedText = Message;
                // For an alarm raised or acknowledged, the body starts as the text built by
                // GetMailMessageForAlarmNotification from the alarm type, environment and message.
                // Custom text chosen below can still replace it.
                if ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_TRUE) || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_ACK))
                {
                    usedText = GetMailMessageForAlarmNotification(ObjectKind, ObjectID, IDTypeAlarm,IDEnvironment, Message);
                }


                // With UseDefaultText false, the same value and kind pairing as in NotifyToClient
                // picks between the main and _False mail settings.
                if (Notification.UseDefaultText == false)
                {
                    if ((EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_END)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_REF)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE_CHECK)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE_CHECK)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_TRUE_CHECK)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_TRUE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE_CHECK)
                       )) || (!EvaluatedValue && ((ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_FALSE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_FALSE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_REPORT_FALSE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_ACK)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_FALSE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_FALSE)
                        || (ObjectKind == NotificationObjectKind.NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_FALSE))))
                    {
                        // In the matched case the body comes from the HTML report
                        // MailReportHTMLID, if that report loads and its HTML is not empty.
                        // Otherwise the current body stays.
                        string MailReportHTML = "";
                        BIGReportHTMLDB Report;
                        if (GetBIGReportHTMLByID(Notification.MailReportHTMLID, out Report))
                        {
                            MailReportHTML = Report.Html;
                        }
                        if (Notification.MailCustomTitle.Length > 0)
                            usedTitle = Notification.MailCustomTitle;
                        if (MailReportHTML.Length > 0)
                            usedText = MailReportHTML;
                    }
                    else
                    {
                        // In the unmatched case the _False title and text replace the defaults,
                        // again only when they are not empty.
                        if (Notification.MailCustomTitle_False.Length > 0)
                            usedTitle = Notification.MailCustomTitle_False;
                        if (Notification.MailCustomText_False.Length > 0)
                            usedText = Notification.MailCustomText_False;
                    }
               }
                string error;
                // The mail is sent at high priority to the notification's MailReceivers. Sender
                // name is passed before sender address, and the SSL and TLS flags come last.
                NotifyToClient = BIG.Static.Mail.SendMail(emailServer,emailServerPort,emailSMTPUser,emailSMTPPassword,emailSenderName,emailSenderMail,Notification.MailReceivers, usedTitle, usedText, System.Net.Mail.MailPriority.High, out error,emailEnableSSL,emailEnableTSL);
                if (!NotifyToClient)
                {
                    // A failed send is logged with the error text that SendMail returned.
                    _bigLogger.Log(99, GetType().Name, "notifyMailToClient: ", error);
                }
            }
            return NotifyToClient;
        }

    }
}

/*
 * Runs the periodic card and customer maintenance of the access manager and the device polling
 * loops. Each System.Timers handler disables its own timer on entry and turns it back on in
 * finally, so a slow run cannot overlap the next tick and an exception is only logged without
 * stopping the schedule. Two handlers also record the minute of their last completed run, so
 * several ticks within one minute do the work once. Cards are picked with SQL where-clauses; their
 * accesses are then removed or re-added through bigQuery, and the operations those calls return
 * are pushed to bigSrv3 with Refresh. Polling starts per instance GUID with one pass over its
 * devices, followed by a thread that loops forever over the pull-mode devices.
 */
namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        /// <summary>
        /// Deletes cards that never got a PMS check-in, together with their now card-less
        /// customers, once a day at a configured hour and minute. It does this only when running as
        /// BIG and when the SETTINGS flag PMS_RemoveCardNotInCheckInFromPMS is true.
        /// </summary>
        private void timerRemovePMSCardNotArrived_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Turned off first so no further Elapsed events arrive while this run works; the
            // finally block turns it back on whatever happens.
            timerRemovePMSCardNotArrived.Enabled = false;

            try
            {
                // Per-minute guard. lastMinuteRemovePMSCardNotArrivedRun is only written when the
                // scheduled hour and minute matched. So after a run at 12:30, later ticks in
                // minute 30 skip, and a tick at 12:31 passes this guard but fails the time check
                // below.
                if (lastMinuteRemovePMSCardNotArrivedRun != System.DateTime.Now.Minute)
                {
                    if (runningAsBIG)
                    {
                        // The flag is read from SETTINGS on every tick that passes the guard, so
                        // changing it takes effect without a restart.
                        if (BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_RemoveCardNotInCheckInFromPMS", "VALUE", false, true))
                        {
                            // Hour and minute are also re-read on each tick, with 12 and 30 passed
                            // as defaults. They are compared with the local machine clock, not the
                            // database clock.
                            int hourTimer = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_RemoveCardNotInCheckInFromPMSHour", "VALUE", 12, true),
                                minuteTimer = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_RemoveCardNotInCheckInFromPMSMinute", "VALUE", 30, true);

                            if (System.DateTime.Now.Hour == hourTimer && System.DateTime.Now.Minute == minuteTimer)     // il timer prevede ora e minuti
                            {
                                System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cards;
                                // Picks archived, valid, bus-written cards with no PMS check-in
                                // and no delayed check-in whose validity has started and whose
                                // expiration is still ahead. The state number is the cast of
                                // CardState.Archived. GETDATE() uses the database server clock.
                                if (bigQuery.GetCardsByWhereClause(" PMS_CHECKIN = 0 AND DELAYED_CHECKIN = 0" +
                                                                   " AND BUS_WRITTEN = 1 AND VALIDITY_START_DATE < GETDATE() AND STATE = " + ((int)BIG.Static.Enum.CardState.Archived).ToString() +
                                                                   " AND VALID = 1 AND EXPIRATION_DATE > GETDATE()", out cards))
                                {
                                    int oldIDCustomer = 0;
                                    System.Collections.Generic.List<string> customOperationsToInsert = new System.Collections.Generic.List<string>();
                                    for (int c = 0; c < cards.Count; c++)
                                    {
                                        // The customer ID is saved before the card is deleted, so
                                        // the customer can still be checked once the card row is
                                        // gone.
                                        oldIDCustomer = cards[c].IDCustomer;

                                        // Accesses are removed from the devices before the card
                                        // row is deleted, both under the actor name
                                        // "PMSNotArrived".
                                        bigQuery.AccessControl_RemoveAccessesToCard(ref bigSrv3, "PMSNotArrived", "", cards[c].ID, out customOperationsToInsert, true);

                                        cards[c].Delete("PMSNotArrived");


                                        System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsTempList;
                                        // When the lookup of the customer's remaining cards
                                        // returns false, the customer is loaded by ID and deleted
                                        // as well, under the same actor name.
                                        if (!bigQuery.GetCardsByIDCustomerStaff(oldIDCustomer, out cardsTempList))
                                        {
                                            BIG.Database.Classes.BIGCustomerStaffDB customerToDelete;
                                            if (bigQuery.GetCustomerStaffByID(oldIDCustomer, out customerToDelete, false))
                                            {
                                                customerToDelete.Delete("PMSNotArrived");
                                            }
                                        }
                                    }
                                }

                                // Written whenever the scheduled time matched, even if the card
                                // query found nothing. This blocks reruns in the same minute.
                                lastMinuteRemovePMSCardNotArrivedRun = System.DateTime.Now.Minute;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The message is logged with class and method name. The finally block still
                // re-enables the timer, so the next tick tries again.
                bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                timerRemovePMSCardNotArrived.Enabled = true;
            }
        }


        /// <summary>
        /// Switches the cards of checked-in reservations on and off according to each environment's
        /// working hours. The first pass re-adds accesses for cards that are not bus-written when
        /// their environment is inside its window or has working hours disabled. The second pass
        /// removes accesses for bus-written cards whose environment is outside an enabled window.
        /// The handler then reschedules itself to 10 seconds past the next quarter hour.
        /// </summary>
        private void TimerDeactivateActivateOnWorkingHours_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Turned off while working; the interval computed at the end is applied before the
            // finally block turns it back on.
            timerDeactivateonWorkingHours.Enabled = false;

            try
            {
                // Shared by every reservation and card of the reactivation pass, and sent in one
                // batch after the loops.
                System.Collections.Generic.List<string> customOperationsToInsert = new System.Collections.Generic.List<string>();


                bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: start reactivations... ");
                System.Collections.Generic.List<BIG.Database.Classes.SelraLio> reservationsList;
                // The first two and last two characters of WORKINGHOUR_START and WORKINGHOUR_END
                // are compared as hour and minute. Take start 0830 and end 1800: at 08:45, 8>8
                // fails but 8>=8 and 45>=30 holds, so the environment is inside; at 17:10, 17<18
                // holds, so it is inside; at 07:45 both start tests fail. Environments with
                // WORKINGHOUR_ENABLED = 0 always match.
                string whereClause = " STATE = '" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CheckedIn) +
                                     "' AND ID_ENVIRONMENT IN ( SELECT ID FROM ENVIRONMENT WHERE " +
                                            " (WORKINGHOUR_ENABLED = 0) OR (WORKINGHOUR_ENABLED = 1 AND " +
                                             " (DATEPART(HH, GETDATE()) > LEFT(WORKINGHOUR_START, 2) OR (DATEPART(HH, GETDATE()) >= LEFT(WORKINGHOUR_START, 2) and DATEPART(MI, GETDATE()) >= RIGHT(WORKINGHOUR_START, 2)))" +
                                               " AND (DATEPART(HH, GETDATE()) < LEFT(WORKINGHOUR_END, 2) OR (DATEPART(HH, GETDATE()) <= LEFT(WORKINGHOUR_END, 2) and DATEPART(MI, GETDATE()) < RIGHT(WORKINGHOUR_END, 2))))" +
                                            ")";
                // The collected operations are sent only when this reservation query returned
                // true.
                if (bigQuery.GetReservationByWhereClause(whereClause, out reservationsList))
                {
                    for (int r = 0; r < reservationsList.Count; r++)
                    {
                        System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsList;
                        if (bigQuery.GetCardsByIDReservation(reservationsList[r].ID, out cardsList))
                        {
                            for (int c = 0; c < cardsList.Count; c++)
                            {
                                // Only cards that are not bus-written are reactivated, so cards
                                // already active are left alone.
                                if (!cardsList[c].BusWritten)
                                {
                                    System.Collections.Generic.List<BIG.Database.Classes.BIGCardEnvironmentDB> list;
                                    if (bigQuery.GetCardEnvironmentByIDCard(cardsList[c].ID, out list))
                                    {
                                        for (int el = 0; el < list.Count; el++)
                                        {
                                            cardsList[c].BusWritten = false;
                                            // Only valid card-environment links get an access.
                                            // AccessControl_AddAccess appends its operations to
                                            // the shared list by ref; its manufacturerSystem
                                            // output is not used here.
                                            if (list[el].IsValid)
                                            {
                                                bigQuery.AccessControl_AddAccess("Reactivate", "",
                                                    false, list[el], cardsList[c],
                                                    ref customOperationsToInsert, out BIG.Static.Enum.ManufacturerSystem manufacturerSystem,
                                                    false, true);
                                            }
                                        }
                                    }
                                    // Marked bus-written and saved even when the card has no
                                    // environment links. Because of the check above, the next run
                                    // will not pick it up again.
                                    cardsList[c].BusWritten = true;
                                    cardsList[c].SaveChanges("Reactivate");
                                    bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: reactivated card " + cardsList[c].CardNumber);
                                }
                            }
                        }
                    }

                    // Each operation is sent at low priority with a numeric argument that grows by
                    // 10 per operation: 0, 10 and 20 for three operations.
                    for (int op = 0; op < customOperationsToInsert.Count; op++)
                    {
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                        "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", customOperationsToInsert[op],
                                        (op * 10), "STRING",
                                        out _, BIGServer3.Priority.prLow, "");
                    }
                }


                bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: start deactivations... ");
                // The complement for enabled environments only: before the start, or at or after
                // the end. With start 0830 and end 1800, at 18:00 the test 18>=18 and 0>=0 holds,
                // so the cards are deactivated; at 17:59 the first pass matches instead.
                // Environments with working hours disabled never match here.
                whereClause = " STATE = '" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CheckedIn) +
                              "'  AND ID_ENVIRONMENT IN ( SELECT ID FROM ENVIRONMENT WHERE WORKINGHOUR_ENABLED = 1 AND " +
                                            " ((DATEPART(HH, GETDATE()) < LEFT(WORKINGHOUR_START, 2) OR (DATEPART(HH, GETDATE()) <= LEFT(WORKINGHOUR_START, 2) and " +
                                             " DATEPART(MI, GETDATE()) < RIGHT(WORKINGHOUR_START, 2)))" +
                                               " OR (DATEPART(HH, GETDATE()) > LEFT(WORKINGHOUR_END, 2) OR (DATEPART(HH, GETDATE()) >= LEFT(WORKINGHOUR_END, 2) and DATEPART(MI, GETDATE()) >= RIGHT(WORKINGHOUR_END, 2)))" +
                                             " ))";
                if (bigQuery.GetReservationByWhereClause(whereClause, out reservationsList))
                {
                    for (int r = 0; r < reservationsList.Count; r++)
                    {
                        System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsList;
                        if (bigQuery.GetCardsByIDReservation(reservationsList[r].ID, out cardsList))
                        {
                            // in caso di errore nella cancellazione degli accessi, se viene registrato un modifiWriteTimestamp della card
                            // la card viene cancellata definitivamente.
                            // per questo motivo prima vengono cancellati i tag dall'environment, poi viene messo busWritten false
                            System.Collections.Generic.List<string> removeOperationsToInsert = new System.Collections.Generic.List<string>();
                            for (int c = 0; c < cardsList.Count; c++)
                            {
                                // Only bus-written cards are deactivated. Setting BusWritten false
                                // lets the reactivation pass select them again once the window
                                // reopens.
                                if (cardsList[c].BusWritten)
                                {
                                    bigQuery.AccessControl_RemoveAccessesToCard(ref bigSrv3, "Deactivate", "", cardsList[c].ID, out removeOperationsToInsert, true);
                                    cardsList[c].BusWritten = false;
                                    cardsList[c].SaveChanges("Deactivate");
                                    bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: deactivated card " + cardsList[c].CardNumber);
                                }
                            }
                        }
                    }
                }

                // Minutes left to the next quarter-hour boundary. At minute 7 this gives 8 (to
                // :15); at minute 15 it gives 15, because the tests use a strict <, so the value
                // is never zero; at minute 52 it gives 8 (to the next :00).
                int countMinutes = 0;
                if (System.DateTime.Now.Minute < 15)
                    countMinutes = 15 - System.DateTime.Now.Minute;
                else if (System.DateTime.Now.Minute < 30)
                    countMinutes = 30 - System.DateTime.Now.Minute;
                else if (System.DateTime.Now.Minute < 45)
                    countMinutes = 45 - System.DateTime.Now.Minute;
                else if (System.DateTime.Now.Minute < 60)
                    countMinutes = 60 - System.DateTime.Now.Minute;

                // The boundary time with seconds fixed at 10 and fractions dropped. At 10:52:30
                // this gives 11:00:10, an interval of about 460 seconds. AddMinutes rolls the
                // hour, day and month over, so 23:52 leads to 00:00:10 on the next day.
                System.DateTime nextTime = new System.DateTime(System.DateTime.Now.AddMinutes(countMinutes).Year,
                                                               System.DateTime.Now.AddMinutes(countMinutes).Month,
                                                               System.DateTime.Now.AddMinutes(countMinutes).Day,
                                                               System.DateTime.Now.AddMinutes(countMinutes).Hour,
                                                               System.DateTime.Now.AddMinutes(countMinutes).Minute,
                                                               10);    // a zero secondi va un pò stretto!

                // Measured from a fresh DateTime.Now. If an exception is thrown before this line,
                // the previous interval is kept for the next tick.
                timerDeactivateonWorkingHours.Interval = (nextTime - System.DateTime.Now).TotalMilliseconds;
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                timerDeactivateonWorkingHours.Enabled = true;
            }
        }


        /// <summary>
        /// Once a day, notifies about cards that expire within the configured number of days (5
        /// passed as default). It finds cards whose expiration lies between now and now plus that
        /// many days, loads the notification whose ID comes from SETTINGS, and passes both to
        /// SendNotificationForExpiringCards. If no notification with that ID is found, nothing is
        /// sent.
        /// </summary>
        private void TimerSendNotificationExpiringCard_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerSendNotificationExpiringTags.Enabled = false;

            try
            {
                int daysBefore = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { },
                      "NAME", "AccessManager_SendNotificaionExpiringCardDaysBefore", "VALUE", 5, true);
                bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: sending notifications for cards expiring in the next " + daysBefore + " days...");
                System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsExpiring = null;
                // daysBefore is put straight into DATEADD on GETDATE(). The else branch logs "no
                // cards found" whenever this call returns false.
                if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE >= GETDATE() and EXPIRATION_DATE <= dateadd(dd, " + daysBefore + ",GETDATE()) ", out cardsExpiring))
                {
                    bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: found " + cardsExpiring.Count + " cards expiring in the next " + daysBefore + " days...");
                    BIG.Database.Classes.BIGNotificationDB notificationToSend = null;
                    int idNotification = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { },
                      "NAME", "AccessManager_SendNotificaionExpiringCardNotification", "VALUE", 0, true);
                    if (bigQuery.GetNotificationByID(idNotification, out notificationToSend))
                    {
                        SendNotificationForExpiringCards(notificationToSend, cardsExpiring);
                    }
                }
                else
                {
                    bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: no cards found expiring in the next " + daysBefore + " days...");
                }
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // 86400000 ms is 24 × 60 × 60 × 1000, one day. The timer is restarted after the
                // run, so each next run is a day after the end of this one and drifts by the run
                // time.
                timerSendNotificationExpiringTags.Interval = 86400000;         // 1 giorno
                timerSendNotificationExpiringTags.Start();
            }


            bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: end!");
        }

        /// <summary>
        /// Builds one message that lists every expiring card and sends it over each channel the
        /// notification enables: client notifications, push, mail, SMS and SIP. Client
        /// notifications, SMS and SIP are sent only when running as BIG; push and mail are sent in
        /// either mode. An exception is logged and skips every channel after the one that failed.
        /// </summary>
        private void SendNotificationForExpiringCards(BIG.Database.Classes.BIGNotificationDB notificationToSend, System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsExpiring)
        {
            try
            {
                // Read from SETTINGS again with the same key and default, so the text matches the
                // query as long as the setting does not change between the two reads.
                int daysBefore = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { },
                      "NAME", "AccessManager_SendNotificaionExpiringCardDaysBefore", "VALUE", 5, true);
                string notificationObject = "Expiring cards in " + daysBefore + " days";

                // For two cards the text is the header line, then "Card number: … (Customer:
                // Surname Name); " once per card, each ending with a newline.
                string notificationText = "The following cards are expiring in the next " + daysBefore + " days:" + System.Environment.NewLine;
                for (int i = 0; i < cardsExpiring.Count; i++)
                {
                    BIG.Database.Classes.BIGCustomerStaffDB customerStaff;
                    // The return value is ignored. If customerStaff comes back null, the ?.
                    // operators print empty name parts instead of throwing.
                    bigQuery.GetCustomerStaffByID(cardsExpiring[i].IDCustomer, out customerStaff, false);
                    notificationText = notificationText + "Card number: " + cardsExpiring[i].CardNumber + " (Customer: " + customerStaff?.Surname + " " + customerStaff?.Name + "); " + System.Environment.NewLine;
                }

                if (runningAsBIG)
                {
                    // Client notifications go out only when at least one of the audio, balloon,
                    // page-jump or popup flags is set.
                    if (notificationToSend.WithAudio || notificationToSend.WithBalloon || notificationToSend.WithPageJump || notificationToSend.WithPopup)
                    {
                        for (int c = 0; c < bigSrv3.WelbeRiaClientCount(); c++)
                        {
                            // Skips the client entry whose GUID matches this server's own GUID, so
                            // only the other connected clients are notified.
                            if (bigSrv3.WelbeRiaClients(c).GUID != bigSrv3.GUID())
                            {
                                // That client's login timestamp is passed to NotifyToClient. The
                                // XML it returns is sent only when the call succeeds, addressed to
                                // that client's GUID.
                                System.DateTime dateTimeNotificationOthers = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(c).LoginTimestamp);
                                if (bigQuery.NotifyToClient(notificationToSend,
                                                            BIG.Static.Enum.NotificationObjectKind.OTHER,
                                                            1,
                                                            true,
                                                            System.DateTime.Now,
                                                            bigSrv3.WelbeRiaClients(c).UserName,
                                                            System.DateTime.Now,
                                                            notificationObject,
                                                            notificationText,
                                                            -1,
                                                            System.DateTime.MinValue, System.DateTime.MinValue,
                                                            System.DateTime.MinValue, System.DateTime.MinValue, System.DateTime.MinValue,
                                                            System.DateTime.MinValue, System.DateTime.MinValue, System.DateTime.MinValue,
                                                            dateTimeNotificationOthers,
                                                            out string xmlNotificationOthers))
                                {
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                                    "RESERVED_NOTIFICATION_REQUEST", xmlNotificationOthers,
                                                    0, "XML",
                                                    out _, BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(c).GUID);
                                }
                            }
                        }
                    }
                }

                if (notificationToSend.WithPush)
                {
                    // Push settings are loaded only while pushAppID is empty. After a load that
                    // fills it, later sends reuse the fields.
                    if (pushAppID == "")
                    {
                        LoadPushParameters();
                    }

                    if (bigQuery.NotifyPushToClient(notificationToSend, BIG.Static.Enum.NotificationObjectKind.OTHER, 1,
                                                    -1, -1,
                                                    true, System.DateTime.Now,
                                                    notificationObject, notificationText,
                                                    System.DateTime.MinValue, System.DateTime.MinValue,
                                                    pushAppID, pushOneSignalBasicAuthID, machineID) == false)
                        bigLogger.Log(99, "SendNotificationForExpiringCards: unable to send push notification for expiring cards");
                    else
                        bigLogger.Log(99, "SendNotificationForExpiringCards: push notification for expiring cards sended");
                }

                if (notificationToSend.WithMail)
                {
                    // Unlike the push settings, the mail settings are reloaded on every send.
                    LoadEMailParameters();
                    if (bigQuery.NotifyMailToClient(notificationToSend, BIG.Static.Enum.NotificationObjectKind.OTHER,
                                                    1, -1, -1,
                                                    true, System.DateTime.Now,
                                                    notificationObject, notificationText,
                                                    System.DateTime.MinValue, System.DateTime.MinValue,
                                                    emailServer, emailServerPort,
                                                    emailSMTPUser, emailSMTPPassword, emailSenderMail, emailSenderName,
                                                    emailEnableSSL, emailEnableTSL) == false)
                        bigLogger.Log(99, "SendNotificationForExpiringCards: unable to send email notification for expiring cards to mail receivers : " + notificationToSend.MailReceivers);
                    else
                        bigLogger.Log(99, "SendNotificationForExpiringCards: email notification for expiring cards sended to mail receivers : " + notificationToSend.MailReceivers);
                }

                if (runningAsBIG)
                {
                    if (notificationToSend.WithSMS)
                    {
                        if (!bigQuery.NotifySMSToClient(notificationToSend, BIG.Static.Enum.NotificationObjectKind.OTHER,
                                                    1, -1, -1,
                                                    true, System.DateTime.Now,
                                                    notificationObject, notificationText,
                                                    System.DateTime.MinValue, System.DateTime.MinValue,
                                                    ref bigSrv3))
                            bigLogger.Log(99, "SendNotificationForExpiringCards: unable to send sms notification for  expiring cards to sms receivers : " + notificationToSend.SMSReceivers);
                        else
                            bigLogger.Log(99, "SendNotificationForExpiringCards: sms notification for expiring cards sended to sms receivers : " + notificationToSend.SMSReceivers);
                    }
                }

                if (runningAsBIG)
                {
                    if (notificationToSend.WithSIP)
                    {
                        int senderExtension = -1, receiverExtension = -1;
                        // SIPReceivers is converted to an integer and used as a media ID. The
                        // receiver extension comes from that media's Property_1. Both extensions
                        // stay -1 when an ID is not positive or a lookup fails.
                        if (System.Convert.ToInt32(notificationToSend.SIPReceivers) > 0)
                        {
                            BIG.Database.Classes.BIGMediaDB receiverMedia = null;
                            if (bigQuery.GetMediaByID(System.Convert.ToInt32(notificationToSend.SIPReceivers), out receiverMedia))
                                receiverExtension = System.Convert.ToInt32(receiverMedia.Property_1);
                        }

                        if (notificationToSend.SIPSenderID > 0)
                        {
                            BIG.Database.Classes.BIGMediaDB senderMedia = null;
                            if (bigQuery.GetMediaByID(notificationToSend.SIPSenderID, out senderMedia))
                                senderExtension = System.Convert.ToInt32(senderMedia.Property_1);
                        }

                        // With no sender extension, 0 is used to build the SIP address. Both
                        // branches pass receiverExtension, which may still be -1, and the log line
                        // below is written either way.
                        if (senderExtension > -1)
                            bigSrv3.Write(notificationToSend.SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(senderExtension, System.Convert.ToString(1)), receiverExtension, 0, out _, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        else
                            bigSrv3.Write(notificationToSend.SIPGUIDGateway, BIG.Static.BIG.GetSIPAddressFromSIPNumberName(0, System.Convert.ToString(1)), receiverExtension, 0, out _, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                        bigLogger.Log(99, "SendNotificationForExpiringCards: SIP notification for expiring cards  sended to SIP receivers : " + notificationToSend.SIPReceivers);
                    }
                }
                bigLogger.Log(1, "SendNotificationForExpiringCards: end execution");
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Once per minute, takes access away from expired cards. When expiredTag_Invalidate is
        /// set, it handles cards expired for longer than expiredTag_DelayForInvalidate minutes:
        /// guest cards when running as BIG, staff customers' cards otherwise. In BIG mode it can
        /// then purge old cards and card-less customers. Two more passes run whether or not the
        /// flag is set, each for specific manufacturer systems.
        /// </summary>
        private void TimerDeactivateTags_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerDeactivateTags.Enabled = false;

            try
            {
                // The minute is recorded only at the end of the block. A run that throws is not
                // recorded, so the next tick in the same minute tries again.
                if (lastMinuteDeactivatetagsRun != System.DateTime.Now.Minute)
                {
                    if (expiredTag_Invalidate)
                    {
                        // The cutoff uses the local clock. With a delay of 30 at 10:00, the query
                        // takes cards with EXPIRATION_DATE at or before 09:30.
                        System.DateTime dateTimeExpiration = System.DateTime.Now.AddMinutes(expiredTag_DelayForInvalidate * (-1));
                        string whereClause = " ";
                        // Both branches exclude cards already flagged ExpiredAndRemoved. The
                        // leading space keeps the appended conditions apart.
                        if (runningAsBIG)
                        {
                            whereClause = whereClause + " CARD_TYPE = " + ((int)BIG.Static.Enum.CardType.Guest).ToString() + " AND EXPIREDANDREMOVED = 0";
                        }
                        else
                        {
                            whereClause = whereClause + " ID_CUSTOMER in (SELECT ID FROM CUSTOMERS_STAFF WHERE ID_TYPE = " + (int)BIG.Static.Enum.CustomerType.Staff + ") AND EXPIREDANDREMOVED = 0 ";
                        }
                        whereClause = whereClause + " AND VALID = 1 AND BUS_WRITTEN = 1 AND EXPIRATION_DATE<= " + BIG.Static.Conversion.DateTimeToSQL(dateTimeExpiration);

                        System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cards;
                        if (bigQuery.GetCardsByWhereClause(whereClause, out cards))
                        {
                            // The audit name is "System" unless bigSrv3 reports a logged-in user
                            // with a non-null name.
                            string userName = "System";
                            if (bigSrv3.IsUserLogged && (bigSrv3.CurrentUserLogged != null) && (bigSrv3.CurrentUserLogged.UserName != null))
                            {
                                userName = bigSrv3.CurrentUserLogged.UserName;
                            }

                            for (int i = 0; i < cards.Count; i++)
                            {

                                BIG.Database.Classes.BIGCardDB card = cards[i];

                                bigQuery.GetCustomerStaffByID(card.IDCustomer, out BIG.Database.Classes.BIGCustomerStaffDB customer, false);

                                // A guest card whose customer exists and is of guest type gets all
                                // access denied through the PMS interface helper, and is then
                                // saved.
                                if (cards[i].CardType == BIG.Static.Enum.CardType.Guest && customer != null && customer.IDType == (int)BIG.Static.Enum.CustomerType.Guest)
                                {
                                    BIG.Calrara.BIGPMSInterface.Static.AccessControl.DenyAllAccessToCard(userName, false, ref card, ref bigLogger, ref bigQuery, ref bigSrv3);
                                    cards[i].SaveChanges(userName);
                                }
                                else
                                {

                                    // Every other card gets its number removed from the
                                    // transponders of each valid environment link. The card is
                                    // then flagged ExpiredAndRemoved, so this query skips it from
                                    // then on.
                                    System.Collections.Generic.List<string> customOperationsToInsert = new System.Collections.Generic.List<string>();
                                    bigQuery.GetCardEnvironmentByIDCard(cards[i].ID, out System.Collections.Generic.List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnvironmentList);
                                    for (int ce = 0; ce < cardsEnvironmentList.Count; ce++)
                                    {
                                        if (cardsEnvironmentList[ce].IsValid)
                                        {
                                            bigQuery.AccessControl_RemoveCardFromEnvironmentTransponders(userName,
                                                                                                     cardsEnvironmentList[ce].IDEnvironment,
                                                                                                     cards[i].CardNumber,
                                                                                                     BIG.Static.Enum.FailedBusOperation_Priority.Generic,
                                                                                                     ref customOperationsToInsert, "");
                                        }
                                    }
                                    // The operations for this card are sent right away, 0, 10, 20…
                                    // as in the working-hours handler.
                                    for (int op = 0; op < customOperationsToInsert.Count; op++)
                                    {
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                                        "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", customOperationsToInsert[op],
                                                        (op * 10), "STRING",
                                                        out _, BIGServer3.Priority.prLow, "");
                                    }

                                    customOperationsToInsert.Clear();
                                    customOperationsToInsert = null;

                                    cards[i].ExpiredAndRemoved = true;
                                    cards[i].SaveChanges(userName);
                                }
                            }
                        }

                        // The purge is nested inside the invalidate flag, so it never runs when
                        // invalidation is off.
                        if (runningAsBIG)
                        {
                            if (expiredTag_RemoveFromDB)
                            {
                                bigLogger.Log(1, "Removing cards expired from " + expiredTag_DelayRemoveFromDB + " days...");
                                string userName = "System";
                                if (bigSrv3.IsUserLogged && (bigSrv3.CurrentUserLogged != null) && (bigSrv3.CurrentUserLogged.UserName != null))
                                {
                                    userName = bigSrv3.CurrentUserLogged.UserName;
                                }

                                // DATEDIFF(day) counts day boundaries crossed. With a delay of 30,
                                // a card that expired on the 1st qualifies on the 32nd (31 > 30).
                                // Every matching card is deleted, whatever its type.
                                if (bigQuery.GetCardsByWhereClause(" DATEDIFF(day, EXPIRATION_DATE, GETDATE()) > " + expiredTag_DelayRemoveFromDB.ToString(), out System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsToDelete))
                                {
                                    for (int i = 0; i < cardsToDelete.Count; i++)
                                    {
                                        cardsToDelete[i].Delete(userName);
                                    }
                                }

                                // Runs after the card purge, so a customer whose last card was
                                // deleted above can qualify in the same run. A customer needs a
                                // CREATION_DATE more than the configured days back and no row in
                                // CARDS.
                                if (archivedCustomers_RemoveFromDB)
                                {
                                    bigLogger.Log(1, "Removing customerStaff archived without cards, created before than " + archivedCustomers_DelayRemoveFromDB + " days ago...");
                                    if (bigQuery.GetCustomerStaffByWhereClause(" DATEDIFF(day, CUSTOMERS_STAFF.CREATION_DATE, GETDATE()) > " + archivedCustomers_DelayRemoveFromDB.ToString() + " AND CUSTOMERS_STAFF.ID NOT IN (SELECT ID_CUSTOMER FROM CARDS)", out System.Collections.Generic.List<BIG.Database.Classes.BIGCustomerStaffDB> customersToDelete, false))
                                    {
                                        for (int i = 0; i < customersToDelete.Count; i++)
                                        {
                                            customersToDelete[i].Delete(userName);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // For the two manufacturer systems named in the query, every expired
                    // bus-written card gets all access denied and IsValid set to false. This uses
                    // GETDATE() with no delay, under a fixed actor name.
                    if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE <= GETDATE() AND (MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.Dahua_btnServer).ToString() +
                                                                                      " OR MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.Mikrotik).ToString() +
                                                                                     " ) AND BUS_WRITTEN = 1", out System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsExpired))
                    {
                        for (int index = 0; index < cardsExpired.Count; index++)
                        {
                            BIG.Database.Classes.BIGCardDB cardExpired = cardsExpired[index];
                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.DenyAllAccessToCard("BIGOmniaForDahua", false, ref cardExpired, ref bigLogger, ref bigQuery, ref bigSrv3);
                            cardExpired.IsValid = false;
                            cardExpired.SaveChanges("BIGOmniaForDahua");
                        }
                    }

                    // For this manufacturer system, expired bus-written cards not yet flagged are
                    // removed from the transponders with NoPriority, passing the card code. They
                    // are then flagged ExpiredAndRemoved, so each card is handled once.
                    if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE <= GETDATE() AND MANUFACTURER_SYSTEM = " + ((int)BIG.Static.Enum.ManufacturerSystem.MelvetoCloud).ToString() + " AND BUS_WRITTEN = 1 AND EXPIREDANDREMOVED = 0", out System.Collections.Generic.List<BIG.Database.Classes.BIGCardDB> cardsExpiredMelveto))
                    {
                        for (int index = 0; index < cardsExpiredMelveto.Count; index++)
                        {
                            System.Collections.Generic.List<string> customOperationsToInsert = new System.Collections.Generic.List<string>();
                            bigQuery.GetCardEnvironmentByIDCard(cardsExpiredMelveto[index].ID, out System.Collections.Generic.List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnvironmentList);
                            for (int ce = 0; ce < cardsEnvironmentList.Count; ce++)
                            {
                                if (cardsEnvironmentList[ce].IsValid)
                                {
                                    bigQuery.AccessControl_RemoveCardFromEnvironmentTransponders("BIGOmniaMikrotik",
                                                                                             cardsEnvironmentList[ce].IDEnvironment,
                                                                                             cardsExpiredMelveto[index].CardNumber,
                                                                                             BIG.Static.Enum.FailedBusOperation_Priority.NoPriority,
                                                                                             ref customOperationsToInsert, cardsExpiredMelveto[index].CardCode);
                                }
                            }
                            for (int op = 0; op < customOperationsToInsert.Count; op++)
                            {
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                                "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", customOperationsToInsert[op],
                                                (op * 10), "STRING",
                                                out _, BIGServer3.Priority.prLow, "");
                            }

                            customOperationsToInsert.Clear();
                            customOperationsToInsert = null;

                            cardsExpiredMelveto[index].ExpiredAndRemoved = true;
                            cardsExpiredMelveto[index].SaveChanges("BIGOmniaMikrotik");
                        }
                    }
                    // Reached only after all passes end without an exception.
                    lastMinuteDeactivatetagsRun = System.DateTime.Now.Minute;
                }
            }
            catch (System.Exception ex)
            {
                bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                timerDeactivateTags.Enabled = true;
            }
        }








        /// <summary>
        /// Runs the first polling pass for one instance on the caller's thread: every device of the
        /// instance except virtual devices that use push notification is polled once with
        /// StartPolling(true). With 5 devices and a wait of 2 seconds between them, the sleeps
        /// alone block the caller for 8 seconds. It then starts the endless Polling thread for the
        /// instance, unless threadPolling already holds one for the same GUID.
        /// </summary>
        private void EmptyMACDeviceOnStartup(string InstanceGUID)
        {
            bigLogger.Log(99, "CyriDor - Start first polling loop (EmptyMACDeviceOnStartup) for instanceGUID " + InstanceGUID.ToString());

            System.Collections.Generic.List<Classes.MACDevice> threadMacsDeviceStartup;
            // FindAll takes a snapshot, so devices added to listMACDevice during this pass are not
            // polled here.
            threadMacsDeviceStartup = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID.ToString());

            for (int macIndx = 0; macIndx < threadMacsDeviceStartup.Count; macIndx++)
            {
                if (!(threadMacsDeviceStartup[macIndx].DeviceFamily == BIG.Static.Enum.DeviceFamily.Virtual && threadMacsDeviceStartup[macIndx].DeviceNotificationMethod == BIG.Static.Enum.AccessNotificationMethod.Push))
                {
                    threadMacsDeviceStartup[macIndx].StartPolling(true);

                    // No pause after the last device in the list. If that last device is skipped,
                    // the pause before it still happens.
                    if (macIndx < threadMacsDeviceStartup.Count - 1)
                    {
                        System.Threading.Thread.Sleep(pollingWaitBetweenDevices * 1000);
                    }
                }
            }

            // At most one registered polling thread per instance GUID. The delegate captures
            // InstanceGUID, and the thread is created with default settings, which makes it a
            // foreground thread.
            if (threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID.ToString()) < 0)
            {
                InstanceGUIDThread instanceRunPolling = new InstanceGUIDThread(InstanceGUID.ToString());
                instanceRunPolling.Thread = new System.Threading.Thread(delegate () { Polling(InstanceGUID); });
                instanceRunPolling.Thread.Start();
                threadPolling.Add(instanceRunPolling);
            }
        }
        /// <summary>
        /// Endless loop for one instance. Each cycle re-filters listMACDevice for the instance's
        /// pull-mode devices, so devices added or changed are picked up on the next cycle. It calls
        /// StartPolling(false) on each, pausing pollingWaitBetweenDevices seconds between devices,
        /// then sleeps pollingWaitBetweenLoops seconds. With 3 devices, 1 second between devices
        /// and 10 between loops, a cycle takes at least 12 seconds plus polling time. Unlike the
        /// startup pass, only the Pull method qualifies here.
        /// </summary>
        private void Polling(string InstanceGUID)
        {
            bigLogger.Log(99, "CyriDor - Start polling loop (Polling) for instanceGUID " + InstanceGUID.ToString());

            while (true)
            {
                System.Collections.Generic.List<Classes.MACDevice> threadMacsDevice;
                threadMacsDevice = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID.ToString() && mac.DeviceNotificationMethod == BIG.Static.Enum.AccessNotificationMethod.Pull);

                if (threadMacsDevice.Count > 0)
                {
                    for (int macIndx = 0; macIndx < threadMacsDevice.Count; macIndx++)
                    {
                        threadMacsDevice[macIndx].StartPolling(false);

                        if (macIndx < threadMacsDevice.Count - 1)
                        {
                            System.Threading.Thread.Sleep(pollingWaitBetweenDevices * 1000);
                        }
                    }
                }

                // aspetta l'intervallo di polling e ricomincia.
                System.Threading.Thread.Sleep(pollingWaitBetweenLoops * 1000);
            }
        }










        /// <summary>
        /// Refreshes the custom descriptions of every device in hashAccessAddresses. It then copies
        /// the names of stand-alone devices into matching holder entries and reloads the
        /// access-device notifications last, after the descriptions are up to date.
        /// </summary>
        public void ReloadAccessDevicesCustomDescriptions()
        {
            foreach (System.Collections.DictionaryEntry entry in hashAccessAddresses)
            {
                // Each hashtable value is cast to BIGDeviceDB, so a value of any other type throws
                // InvalidCastException.
                BIG.Database.Classes.BIGDeviceDB currentDevice = (BIG.Database.Classes.BIGDeviceDB)entry.Value;
                bigQuery.ReloadDeviceCustomDescriptions(ref currentDevice);
            }

            // ISNULL makes a null ACCESS_CODE or GUEST_DATA count as empty. Only devices with at
            // least one of them set and linked to idMelvetoHolderStandAloneDevice are returned.
            if (bigQuery.GetDevicesByWhereClause("(ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'') AND ID_MELVETO_DEVICE=" + idMelvetoHolderStandAloneDevice, out System.Collections.Generic.List<BIG.Database.Classes.BIGDeviceDB> standAloneDevices))
            {
                for (int i = 0; i < standAloneDevices.Count; i++)
                {
                    // Holder entries with no matching device keep their current name. A matching
                    // one takes custom description 1 of the device.
                    int standAloneDevicesRequestRegIndex = listStandAloneHolder.FindIndex(holder => holder.DeviceID == standAloneDevices[i].ID);
                    if (standAloneDevicesRequestRegIndex > -1)
                        listStandAloneHolder[standAloneDevicesRequestRegIndex].DeviceName = standAloneDevices[i].GetCustomDescription(1);
                }
            }

            ReloadAccessDevicesNotifications();
        }
    }
}

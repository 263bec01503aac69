using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Web;
using BIG.Calrara.Managers.AcccessManager.Models;
using BIG.Calrara.Managers.Classes;
using Newtonsoft.Json;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// Represents the business logic to manage the access on device
    /// </summary>
    public partial class WCSAccessManager
    {
        /// <summary>
        /// Timer execution to:
        /// 1) disable all cards on rooms having working hour end for today
        /// 2) enable all cards on rooms having working hour start for today
        /// 3) reset timer enable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerDeactivateActivateOnWorkingHours_Elapsed(object sender, ElapsedEventArgs e)
        {
            //Disable timer to prevent re-execution overlap
            timerDeactivateonWorkingHours.Enabled = false;

            List<SelraLio> lSelraLio;
            List<BIGCardDB> lBIGCardDB;
            List<BIGCardEnvironmentDB> lBIGCardEnvironmentDB;

            List<string> lOperations;
            ManufacturerSystem manufacturerSystem;

            try
            {
                lOperations = new List<string>();

                bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: start reactivations... ");
                // Reactivation picks checked-in reservations whose environment has working hours
                // disabled, or where the current time falls in [start, end). WORKINGHOUR_START and
                // WORKINGHOUR_END are read as "HH?MM": LEFT 2 gives the hour and RIGHT 2 the
                // minute. For example, with 08:30–18:00, a run at 08:30 or 17:59 qualifies and a
                // run at 18:00 does not.
                if (bigQuery.GetReservationByWhereClause(" STATE = '" + EnumToString.ReservationStateAsString(ReservationState.CheckedIn) + "' AND ID_ENVIRONMENT IN ( SELECT ID FROM ENVIRONMENT WHERE  (WORKINGHOUR_ENABLED = 0) OR (WORKINGHOUR_ENABLED = 1 AND  (DATEPART(HH, GETDATE()) > LEFT(WORKINGHOUR_START, 2) OR (DATEPART(HH, GETDATE()) >= LEFT(WORKINGHOUR_START, 2) and DATEPART(MI, GETDATE()) >= RIGHT(WORKINGHOUR_START, 2))) AND (DATEPART(HH, GETDATE()) < LEFT(WORKINGHOUR_END, 2) OR (DATEPART(HH, GETDATE()) <= LEFT(WORKINGHOUR_END, 2) and DATEPART(MI, GETDATE()) < RIGHT(WORKINGHOUR_END, 2)))) )", out lSelraLio))
                {
                    //We have to send new access to card: grouping by reservation we can avoid multiple accesses to card already activated
                    for (int i = 0; i < lSelraLio.Count; i++)
                    {
                        if (bigQuery.GetCardsByIDReservation(lSelraLio[i].ID, out lBIGCardDB))
                        {
                            for (int j = 0; j < lBIGCardDB.Count; j++)
                            {
                                //Cards activated are marked with BUS_WRITTEN = true
                                if (!lBIGCardDB[j].BusWritten)
                                {
                                    //Do access to card for active accesses
                                    if (bigQuery.GetCardEnvironmentByIDCard(lBIGCardDB[j].ID, out lBIGCardEnvironmentDB))
                                    {
                                        for (int k = 0; k < lBIGCardEnvironmentDB.Count; k++)
                                        {
                                            //Do card access only if card environment enabled
                                            lBIGCardDB[j].BusWritten = false;
                                            // Disabled card environments are skipped, but the card
                                            // is still marked as written below.
                                            if (lBIGCardEnvironmentDB[k].IsValid)
                                            {
                                                bigQuery.AccessControl_AddAccess("Reactivate", "", false, lBIGCardEnvironmentDB[k], lBIGCardDB[j], ref lOperations, out manufacturerSystem, false, true);
                                            }
                                        }
                                    }
                                    //Mark card as reactivated
                                    lBIGCardDB[j].BusWritten = true;
                                    lBIGCardDB[j].SaveChanges("Reactivate");

                                    bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: reactivated card " + lBIGCardDB[j].CardNumber.ToString());
                                }
                            }
                        }
                    }

                    //Send result to DB_AccessControl
                    long idSequence;
                    // Each queued operation is signalled to the server with a sequence offset of i
                    // * 10, keeping them ordered.
                    for (int i = 0; i < lOperations.Count; i++)
                    {
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", lOperations[i], i * 10, "STRING", out idSequence);
                    }
                }

                bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: start deactivations... ");
                // Deactivation is the complement for environments with working hours enabled:
                // before start, or at or after end. With 08:30–18:00, runs at 08:29 and 18:00
                // qualify. Environments without working hours never match here, so their cards are
                // never deactivated by this timer.
                if (bigQuery.GetReservationByWhereClause(" STATE = '" + EnumToString.ReservationStateAsString(ReservationState.CheckedIn) + "'  AND ID_ENVIRONMENT IN ( SELECT ID FROM ENVIRONMENT WHERE WORKINGHOUR_ENABLED = 1 AND  ((DATEPART(HH, GETDATE()) < LEFT(WORKINGHOUR_START, 2) OR (DATEPART(HH, GETDATE()) <= LEFT(WORKINGHOUR_START, 2) and  DATEPART(MI, GETDATE()) < RIGHT(WORKINGHOUR_START, 2))) OR (DATEPART(HH, GETDATE()) > LEFT(WORKINGHOUR_END, 2) OR (DATEPART(HH, GETDATE()) >= LEFT(WORKINGHOUR_END, 2) and DATEPART(MI, GETDATE()) >= RIGHT(WORKINGHOUR_END, 2))) ))", out lSelraLio))
                {
                    //We have to remove accesss to card: grouping by reservation we can avoid multiple accesses to card already deactivated
                    for (int i = 0; i < lSelraLio.Count; i++)
                    {
                        if (bigQuery.GetCardsByIDReservation(lSelraLio[i].ID, out lBIGCardDB))
                        {
                            List<string> lOperationsMaster = new List<string>();
                            for (int j = 0; j < lBIGCardDB.Count; j++)
                            {
                                //Cards activated are marked with BUS_WRITTEN = true: if card was activated we remove access
                                if (lBIGCardDB[j].BusWritten)
                                {
                                    bigQuery.AccessControl_RemoveAccessesToCard(ref bigSrv3, "Deactivate", "", lBIGCardDB[j].ID, ref lOperationsMaster, true);

                                    // Clearing the flag lets the next reactivation pass within
                                    // working hours write the card again.
                                    lBIGCardDB[j].BusWritten = false;
                                    lBIGCardDB[j].SaveChanges("Deactivate");

                                    bigLogger.Log(99, "TimerDeactivateActivateOnWorkingHours_Elapsed: deactivated card " + lBIGCardDB[j].CardNumber.ToString());
                                }
                            }
                        }
                    }
                }

                //Restart timer at the next quarter of an hour, 10 seconds past the minute
                int mins = 0;
                // mins is always 1–15, so the next run lands on the next quarter hour plus 10
                // seconds. For example, at 10:07:40 mins is 8 and the next run is at 10:15:10. At
                // 10:50 mins is 10 and the next run is at 11:00:10, across the hour boundary.
                if (DateTime.Now.Minute < 15)
                {
                    mins = 15 - DateTime.Now.Minute;
                }
                else if (DateTime.Now.Minute < 30)
                {
                    mins = 30 - DateTime.Now.Minute;
                }
                else if (DateTime.Now.Minute < 45)
                {
                    mins = 45 - DateTime.Now.Minute;
                }
                else if (DateTime.Now.Minute < 60)
                {
                    mins = 60 - DateTime.Now.Minute;
                }

                DateTime nextIntervalTime = new DateTime(DateTime.Now.AddMinutes(mins).Year,
                    DateTime.Now.AddMinutes(mins).Month,
                    DateTime.Now.AddMinutes(mins).Day,
                    DateTime.Now.AddMinutes(mins).Hour,
                    DateTime.Now.AddMinutes(mins).Minute,
                    10);//Add 10 seconds
                // The interval stays positive because the target is at least the next minute plus
                // 10 seconds. For example, at 10:14:59 the target is 10:15:10, about 11 seconds
                // away. If an exception occurs before this line, the previous interval is kept.
                timerDeactivateonWorkingHours.Interval = (nextIntervalTime - DateTime.Now).TotalMilliseconds;
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the finally block still re-enables the timer.
                bigLogger.Log(99, this.GetType().Name, "TimerDeactivateActivateOnWorkingHours_Elapsed", ex.Message);
            }
            finally
            {
                //Re-enable timer
                timerDeactivateonWorkingHours.Enabled = true;
            }
        }

        private void timerRemovePMSCardNotArrived_Elapsed(object sender, ElapsedEventArgs e)
        {
            //Disable timer to prevent re-execution overlap
            timerRemovePMSCardNotArrived.Enabled = false;

            try
            {
                // This only records the current minute; no other work happens in this handler.
                if (lastMinuteRemovePMSCardNotArrivedRun != DateTime.Now.Minute)
                {
                    lastMinuteRemovePMSCardNotArrivedRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerRemovePMSCardNotArrived_Elapsed", ex.Message);
            }
            finally
            {
                //Re-enable timer
                timerRemovePMSCardNotArrived.Enabled = true;
            }
        }

        /// <summary>
        /// Timer Elapsed: send notification for expiring tags based on notification category used and pars
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerSendNotificationExpiringCard_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is turned off while the run executes. The finally block starts it again,
            // even after an exception.
            timerSendNotificationExpiringTags.Enabled = false;
            try
            {
                // The window defaults to 5 days when the setting is absent.
                int daysBefore = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_SendNotificaionExpiringCardDaysBefore", "VALUE", 5, true);
                bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: sending notifications for cards expiring in the next " + daysBefore.ToString() + " days...");

                List<BIGCardDB> lBIGCardDB = null;
                // Both bounds are inclusive: cards expiring between now and now plus daysBefore.
                // Cards that have already expired are excluded.
                if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE >= GETDATE() and EXPIRATION_DATE <= dateadd(dd, " + daysBefore.ToString() + ",GETDATE()) ", out lBIGCardDB))
                {
                    bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: found " + lBIGCardDB.Count.ToString() + " cards expiring in the next " + daysBefore.ToString() + " days...");

                    BIGNotificationDB lBIGNotificationDB = null;
                    // The notification ID defaults to 0. If no notification is found with that ID,
                    // nothing is sent and no message is logged.
                    int notificationID = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_SendNotificaionExpiringCardNotification", "VALUE", 0, true);

                    if (bigQuery.GetNotificationByID(notificationID, out lBIGNotificationDB))
                    {
                        SendNotificationForExpiringCards(lBIGNotificationDB, lBIGCardDB);
                    }
                }
                else
                {
                    bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: no cards found expiring in the next " + daysBefore.ToString() + " days...");
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "TimerSendNotificationExpiringCard_Elapsed", ex.Message);
            }
            finally
            {
                // 86400000 ms is 24 hours, so later runs happen roughly at the same time of day as
                // this run finished.
                timerSendNotificationExpiringTags.Interval = 86400000; //once a day
                timerSendNotificationExpiringTags.Start();
            }

            bigLogger.Log(1, "TimerSendNotificationExpiringCard_Elapsed: end!");
        }

        /// <summary>
        /// Note that this method use parameters from SMTP and has manage error
        /// </summary>
        /// <param name="notificationToSend">notification to send</param>
        /// <param name="cardsExpiring">expiring card</param>
        private void SendNotificationForExpiringCards(BIGNotificationDB notificationToSend, List<BIGCardDB> cardsExpiring)
        {
            int daysBefore;
            string subject;
            string body;

            try
            {
                // The same setting is read again here so the subject and body state the window
                // used by the query.
                daysBefore = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_SendNotificaionExpiringCardDaysBefore", "VALUE", 5, true);
                subject = "Expiring cards in " + daysBefore.ToString() + " days";

                body = "The following cards are expiring in the next " + daysBefore.ToString() + " days:" + Environment.NewLine;
                BIGCustomerStaffDB lBIGCustomerStaffDB;
                for (int i = 0; i < cardsExpiring.Count; i++)
                {
                    // The customer is looked up per card to print the surname and name beside each
                    // card number.
                    bigQuery.GetCustomerStaffByID(cardsExpiring[i].IDCustomer, out lBIGCustomerStaffDB, false);
                    body += "Card number: " + cardsExpiring[i].CardNumber.ToString() + " (Customer: " + lBIGCustomerStaffDB?.Surname + " " + lBIGCustomerStaffDB?.Name + "); " + Environment.NewLine;
                }

                if (notificationToSend.WithMail)
                {
                    // SMTP parameters are reloaded before every send, so changed settings apply
                    // without a restart.
                    LoadEMailParameters();
                    // A failed send is only logged; there is no retry until the next daily run.
                    if (!bigQuery.NotifyMailToClient(notificationToSend, NotificationObjectKind.Cards, (int)NotificationMessageType.CustomMessage, -1, -1, true, DateTime.Now, subject, body, DateTime.MinValue, DateTime.MinValue, emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword, emailSenderMail, emailSenderName, emailEnableSSL, emailEnableTSL))
                    {
                        bigLogger.Log(99, "SendNotificationForExpiringCards: unable to send email notification for expiring cards to mail receivers : " + notificationToSend.MailReceivers);
                    } else {
                        bigLogger.Log(99, "SendNotificationForExpiringCards: email notification for expiring cards sended to mail receivers : " + notificationToSend.MailReceivers);
                    }
                }
                bigLogger.Log(1, "SendNotificationForExpiringCards: end execution");
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "SendNotificationForExpiringCards", ex.Message);
            }
        }

        /// <summary>
        /// Timer Elapsed: method to deactivate expired cards
        /// </summary>
        /// <param name="sender">Timer</param>
        /// <param name="e"></param>
        private void TimerDeactivateTags_Elapsed(object sender, ElapsedEventArgs e)
        {
            //Disable timer to prevent re-execution overlap
            timerDeactivateTags.Enabled = false;

            List<BIGCardDB> lBIGCardDB;
            DateTime dtExpirationDate;
            string currentUserName;
            int i, j;
            BIGCardDB card;
            BIGCustomerStaffDB customer;
            List<string> lOperations;
            List<BIGCardEnvironmentDB> lBIGCardEnvironmentDB;

            long idSequence = 0;
            try
            {
                //Run this code once every minute
                if (lastMinuteDeactivatetagsRun != DateTime.Now.Minute)
                {
                    #region Invalidate EXPIRATED Tags in tag_env table
                    if (expiredTag_Invalidate)
                    {
                        // The delay shifts the cutoff back. For example, with a delay of 30 at
                        // 12:00, cards expiring at or before 11:30 are selected.
                        dtExpirationDate = DateTime.Now.AddMinutes(expiredTag_DelayForInvalidate * -1);

                        string sqlWhere = " ";
                        // EXPIREDANDREMOVED = 0 keeps cards that were already processed out of
                        // later runs.
                        sqlWhere += " ID_CUSTOMER in (SELECT ID FROM CUSTOMERS_STAFF WHERE ID_TYPE = " + ((int)CustomerStaffTypeID.Staff).ToString() + ") AND EXPIREDANDREMOVED = 0 ";
                        sqlWhere += " AND VALID = 1 AND BUS_WRITTEN = 1 AND EXPIRATION_DATE<= " + Conversion.DateTimeToSQL(dtExpirationDate);

                        if (bigQuery.GetCardsByWhereClause(sqlWhere, out lBIGCardDB))
                        {
                            // "System" is used unless a logged-in user with a non-null user name
                            // is available.
                            currentUserName = "System";
                            if (bigSrv3.IsUserLogged)
                            {
                                if (bigSrv3.CurrentUserLogged != null)
                                {
                                    if (bigSrv3.CurrentUserLogged.UserName != null)
                                    {
                                        currentUserName = bigSrv3.CurrentUserLogged.UserName;
                                    }
                                }
                            }
                            for (i = 0; i < lBIGCardDB.Count; i++)
                            {
                                card = lBIGCardDB[i];
                                bigQuery.GetCustomerStaffByID(card.IDCustomer, out customer, false);
                                if (lBIGCardDB[i].CardType == CardType.EnvironmentCard && customer.IDType == (int)CustomerStaffTypeID.Guest)
                                {
                                    BIGPMSInterface.Static.AccessControl.DenyAllAccessToCard(currentUserName, false, ref card, ref bigLogger, ref bigQuery, ref bigSrv3);
                                    lBIGCardDB[i].SaveChanges(currentUserName);
                                }
                                else
                                {
                                    lOperations = new List<string>();

                                    //removing the card from all readers in its environment (not only activated)
                                    bigQuery.GetCardEnvironmentByIDCard(lBIGCardDB[i].ID, out lBIGCardEnvironmentDB);

                                    for (j = 0; j < lBIGCardEnvironmentDB.Count; j++)
                                    {
                                        //Do card access only if card environment enabled
                                        if (lBIGCardEnvironmentDB[j].IsValid)
                                        {
                                            // This uses Low priority and the card UID, whereas the
                                            // Mikrotik section uses Urgent priority and the card
                                            // code.
                                            bigQuery.AccessControl_RemoveCardFromEnvironmentTransponders(currentUserName, lBIGCardEnvironmentDB[j].IDEnvironment, lBIGCardDB[i].CardNumber, Static.Enum.FailedBusOperation_Priority.Low, ref lOperations, lBIGCardDB[i].CardUID);
                                        }
                                    }

                                    //loading BIG_AccessControl_FailedOperation, signaling BIGServer to process those operations
                                    for (int k = 0; k < lOperations.Count; k++)
                                    {
                                        // Operations are signalled with offsets of k * 10, the
                                        // same as in the reactivation pass.
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", lOperations[k], k * 10, "STRING", out idSequence);
                                    }
                                    lOperations.Clear(); lOperations = null;

                                    //Set flag so the card won't be processed next time it is running
                                    lBIGCardDB[i].ExpiredAndRemoved = true;
                                    lBIGCardDB[i].SaveChanges(currentUserName);
                                }
                            }
                        }
                    }
                    #endregion

                    #region Invalidate PMS Ended on EXPIRATION_DATE
                    //check on BIG_Card.EXPIRATION_DATE e aggiorno VAL = 0 e MANUFACTURER_SYSTEM = BIGPMSInterface
                    //invia caricamento su PMS 
                    if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE <= GETDATE() AND (MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.BIGPMSInterface).ToString() + " OR MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.BIGPMSInterface_Habby).ToString() + " ) AND BUS_WRITTEN = 1", out lBIGCardDB))
                    {
                        for (i = 0; i < lBIGCardDB.Count; i++)//We can get TOP 1 with TSQL
                        {
                            card = lBIGCardDB[i];
                            BIGPMSInterface.Static.AccessControl.DenyAllAccessToCard("BIGOmniaForDahua", false, ref card, ref bigLogger, ref bigQuery, ref bigSrv3);
                            // The card is invalidated after access is denied and is then saved
                            // under the PMS user name.
                            card.IsValid = false;
                            card.SaveChanges("BIGOmniaForDahua");
                        }
                    }
                    #endregion

                    #region
                    //check on BIG_Card.EXPIRATION_DATE e aggiorno BUS_WRITTEN = 1 e EXPIREDANDREMOVED = true
                    //invia caricamento su Idol task TYPE_BUS_UPDATE
                    if (bigQuery.GetCardsByWhereClause(" EXPIRATION_DATE <= GETDATE() AND MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.BIGOmniaMikrotik).ToString() + " AND BUS_WRITTEN = 1 AND EXPIREDANDREMOVED = 0", out lBIGCardDB))
                    {
                        for (i = 0; i < lBIGCardDB.Count; i++)//We can get TOP 1 with TSQL
                        {
                            //We have to remove access to everything because card it has no more value to this sytem
                            lOperations = new List<string>();

                            //removing the card from all readers in its environment (not only activated)
                            bigQuery.GetCardEnvironmentByIDCard(lBIGCardDB[i].ID, out lBIGCardEnvironmentDB);

                            for (j = 0; j < lBIGCardEnvironmentDB.Count; j++)
                            {
                                //Do card access only if card environment enabled
                                if (lBIGCardEnvironmentDB[j].IsValid)
                                {
                                    bigQuery.AccessControl_RemoveCardFromEnvironmentTransponders("BIGOmniaMikrotik", lBIGCardEnvironmentDB[j].IDEnvironment, lBIGCardDB[i].CardNumber, Static.Enum.FailedBusOperation_Priority.Urgent, ref lOperations, lBIGCardDB[i].CardCode);
                                }
                            }

                            //loading BIG_AccessControl_FailedOperation, signaling BIGServer to process those operations
                            for (int k = 0; k < lOperations.Count; k++)
                            {
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", lOperations[k], k * 10, "STRING", out idSequence);
                            }
                            lOperations.Clear(); lOperations = null;

                            lBIGCardDB[i].ExpiredAndRemoved = true;// restituisci la scheda
                            lBIGCardDB[i].SaveChanges("BIGOmniaMikrotik");
                        }
                    }
                    #endregion

                    // The minute is recorded only after a full successful pass.
                    lastMinuteDeactivatetagsRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "TimerDeactivateTags_Elapsed", ex.Message);
            }
            finally
            {
                //Re-enable timer
                timerDeactivateTags.Enabled = true;
            }
        }

        /// <summary>
        /// Method that starts polling for the events read from devices,
        /// and also manage empty current MAC table with Events reader log after SMTP server start
        /// </summary>
        /// <param name="InstanceGUID">Instance identifier</param>
        private void EmptyMACDeviceOnStartup(string InstanceGUID)
        {
            // This runs on its own thread started by ExecPollingLoop.
            bigLogger.Log(99, "CyriDor - Start first polling loop (EmptyMACDeviceOnStartup) for instanceGUID " + InstanceGUID.ToString());

            List<MACDevice> lMACDevices = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID.ToString());

            for (int j = 0; j < lMACDevices.Count; j++)
            {
                //WS2500 in stand alone has no access control family and uses mailbox notification
                if (lMACDevices[j].DeviceFamily != DeviceFamily.AccessControl || lMACDevices[j].DeviceNotificationMethod != AccessNotificationMethod.MailBox)
                {
                    lMACDevices[j].StartPolling(true);
                    // The pause is placed only between devices, not after the last one.
                    if (j < lMACDevices.Count - 1)
                    {
                        //--24/07/2019: fixed bug: after empty log the polling start again: this time it's ok to wait
                        Thread.Sleep(pollingWaitBetweenDevices * 1000);
                    }
                }
            }

            //Avoid starting polling more than one time, only once for instance GUID
            if (threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID.ToString()) < 0)
            {
                InstanceGUIDThread params_Thread = new InstanceGUIDThread(InstanceGUID.ToString());
                // The loop thread never exits by itself; it ends only if it is aborted.
                params_Thread.Thread = new Thread(delegate() { Polling(InstanceGUID); });
                params_Thread.Thread.Start();
                threadPolling.Add(params_Thread);
            }
        }

        #region Public methods
        /// <summary>
        /// Method that starts polling and also
        /// manage empyting current MAC table with Events reader log at once
        /// </summary>
        /// <param name="InstanceGUID_DeviceID"></param>
        public void ExecPollingLoop(string InstanceGUID_DeviceID)
        {
            // The argument is either an instance GUID, which polls all devices of that instance,
            // or a numeric device ID, which polls a single reader.
            int index;

            //in case we pass a valid instanceGUID we start polling for all the devices
            if (BIG.Static.BIG.IsValidGuid(InstanceGUID_DeviceID))
            { 
                //Check if the thread is already running and kill it before os lockup
                //can  happen of timer started twice
                index = threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID_DeviceID);

                if (index > -1)
                {
                    if (threadEmptyOnStartup[index].Thread.IsAlive)
                    {
                        threadEmptyOnStartup[index].Thread.Abort();
                    }

                    threadEmptyOnStartup.RemoveAt(index);
                }

                //Check if the thread is already running and kill it before os lockup
                //can  happen of timer started twice
                if (index > -1)
                {
                    index = threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID_DeviceID);
                    if (index > -1)
                    {
                        if (threadPolling[index].Thread.IsAlive)
                        {
                            threadPolling[index].Thread.Abort();
                        }

                        threadPolling.RemoveAt(index);
                    }
                }

                //Threading
                InstanceGUIDThread params_Thread = new InstanceGUIDThread(InstanceGUID_DeviceID);
                params_Thread.Thread = new Thread(delegate () { EmptyMACDeviceOnStartup(InstanceGUID_DeviceID); });
                params_Thread.Thread.Start();
                threadEmptyOnStartup.Add(params_Thread);
            } else
            {
                //in case we pass a valid device id we start polling only for that reader
                int idDevice;
                // Input that is neither a GUID nor an integer is ignored. An unknown device ID is
                // also ignored.
                if (int.TryParse(InstanceGUID_DeviceID, out idDevice))
                {
                    index = listMACDevice.FindIndex(mac => mac.IDDevice == idDevice);
                    if (index > -1)
                    {
                        listMACDevice[index].StartPolling(true);
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Method that executes the polling, running continuously on backgroud
        /// </summary>
        /// <param name="InstanceGUID"></param>
        private void Polling(string InstanceGUID)
        {
            bigLogger.Log(99, "CyriDor - Start polling loop (Polling) for instanceGUID " + InstanceGUID.ToString());
            // The device list is rebuilt on every pass, so devices added or changed later are
            // picked up. Only devices with the Polling notification method are polled here.
            while (true)
            {
                //WS2500 in stand alone mode has no access control but uses MailBox
                List<MACDevice> lMACDevices = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID.ToString() && mac.DeviceNotificationMethod == AccessNotificationMethod.Polling);

                if (lMACDevices.Count > 0)
                {
                    for (int i = 0; i < lMACDevices.Count; i++)
                    {
                        lMACDevices[i].StartPolling(false);
                        if (i < lMACDevices.Count - 1)
                        {
                            // The wait is in seconds, placed between devices;
                            // pollingWaitBetweenLoops then spaces the full passes.
                            Thread.Sleep(pollingWaitBetweenDevices * 1000);
                        }
                    }
                }

                Thread.Sleep(pollingWaitBetweenLoops * 1000);
            }
        }

        /// <summary>
        /// Method to reload custom description of access control devices
        /// </summary>
        public void ReloadAccessDevicesCustomDescriptions()
        {
            List<BIGDeviceDB> standAloneDevices = null;

            // The values in hashAccessAddresses are device records, and descriptions are reloaded
            // into those same objects through ref.
            foreach (DictionaryEntry dicEntry in hashAccessAddresses)
            {
                BIGDeviceDB lDevice = (BIGDeviceDB)dicEntry.Value;
                bigQuery.ReloadDeviceCustomDescriptions(ref lDevice);
            }

            //Update device name to avoid to use custom description from IDOL triggering presence event in BIGServer3
            if (bigQuery.GetDevicesByWhereClause("(ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'') AND ID_MELVETO_DEVICE=" + idKnownDeviceMelvetoHolderStandAloneDevice.ToString(), out standAloneDevices))
            {
                for (int j = 0; j < standAloneDevices.Count; j++)
                {
                    int index = listStandAloneHolder.FindIndex(holder => holder.DeviceID == standAloneDevices[j].ID);

                    if (index > -1)
                    {
                        listStandAloneHolder[index].DeviceName = standAloneDevices[j].GetCustomDescription(1, "");
                    }
                }
            }

            // Notification settings are refreshed after descriptions so both reflect the database.
            ReloadAccessDevicesNotifications();
        }

        public void ReloadAccessDevicesNotifications()
        {
            //Read notification settings from database
            foreach (DictionaryEntry dicEntry in hashAccessAddresses)
            {
                BIGDeviceDB iDevice = (BIGDeviceDB)dicEntry.Value;
                // If the device is not found in the database, its current notification settings
                // are left as they are.
                bigQuery.GetDeviceByID(iDevice.ID, out var fromDb);
                if (fromDb != null)
                {
                    iDevice.Notification = fromDb.Notification;
                }
            }
        }
        #endregion
    }
}

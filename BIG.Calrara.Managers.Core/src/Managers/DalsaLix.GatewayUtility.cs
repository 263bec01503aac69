/*
 * Runs gateway-side messaging and a retry queue for bus writes that failed earlier. The DalsaLix
 * methods take operations out of pendingOperationsOnIncomingMessage, always under its lock. They
 * answer the Telegram or SMS sender, or notify configured receivers, and SMS text is localized
 * from the phone number's country code. The nested GatewayUtility keeps at most one in-flight
 * access-control operation and one in-flight other operation, each with its own timer. A
 * Send...OnBus method counts rows in FAILED_BUS_OPERATION, reuses or fetches one, writes it to the
 * bus and arms the timer; the matching ...Response method then schedules a resend or deletes the
 * row. Start sets UtilityRunning before calling the senders, because they do nothing while it is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using BIG.Shared.Classes;    
using BIG.Database.Classes.Web;
using BIG.Database.Classes;

namespace BIG.Calrara.Managers
{
    public partial class DalsaLix
    {
        #region SendTelegramNotificationOnSolveLaterAlarm
        /// <summary>
        /// Sends the "alarm taken in charge" Telegram for IDBIGLogic, but only if a matching
        /// pending Telegram "open touch alarm details" request exists. That request is consumed
        /// even if a later step throws. Every exception, including a non-numeric otherInformations
        /// or a failed lookup, is only logged.
        /// </summary>
        private void SendTelegramNotificationOnSolveLaterAlarm(int IDBIGLogic)
        {
            int index;
            IncomingMessageRequestOperation op;
            string sendResult;
            string sendResultWithUser;
            Exception logicException;
            List<Database.Classes.BIGNotificationDB> lstNotifications;
            string[] tmpstrUserMedia;
            int y;
            BIG.Database.Classes.BIGUserDB currUsername;
            try
            {
                op = null;
                // Find and remove happen inside one lock, so two concurrent callers for the same
                // logic cannot both take the same operation; the second sees index -1 and sends
                // nothing.
                lock (pendingOperationsOnIncomingMessage)
                {
                    op = null;
                    // Convert.ToInt32 runs on otherInformations of every pending Telegram request
                    // of this kind until a match is found. A value that cannot be parsed throws
                    // into the outer catch, and no message is sent.
                    index = pendingOperationsOnIncomingMessage.FindIndex(op1 => op1.mediakind == Static.Enum.MediaKind.mkTelegram && op1.operationRequired == Static.Enum.IncomingMessageRequestOperationKind.imroOpenTouchAlarmDetails && Convert.ToInt32(op1.otherInformations) == IDBIGLogic);
                    if (index >= 0)
                    {
                        op = pendingOperationsOnIncomingMessage[index];
                        pendingOperationsOnIncomingMessage.RemoveAt(index);
                    }
                }
                if (op != null)
                {
                    Database.Classes.BIGLogicDB currLogic;
                    // logicException is not checked. A missing logic surfaces as an exception when
                    // currLogic is used below, and that exception is logged by the catch.
                    bigQuery.GetBIGLogicByID(IDBIGLogic, out currLogic, out logicException);
                    {
                        // NotificationIDsTrue is a '|'-separated ID list. The last character is
                        // dropped and the rest is turned into an SQL IN list; for example "3|7|"
                        // becomes "3|7" and then " N.ID IN (3,7)". An empty string skips the
                        // query, because Substring(0, -1) would throw.
                        if (currLogic.NotificationIDsTrue != "" && bigQuery.GetNotificationsByWhere(" N.ID IN (" + currLogic.NotificationIDsTrue.Substring(0, currLogic.NotificationIDsTrue.Length - 1).Replace("|", ",") + ")", false, out lstNotifications, true))
                        {
                            for (int x = 0; x < lstNotifications.Count; x++)
                            {
                                if (lstNotifications[x].WithTelegram)
                                {
                                    // Recipients are the notification's own TelegramReceivers,
                                    // rewritten from '|' to ';' separators, merged with the
                                    // Telegram media of its users and user groups. The merge
                                    // removes duplicates, so a chat ID listed both ways gets one
                                    // message.
                                    tmpstrUserMedia = GetUsersMediaFromUsersUsersgroupForNotifications(lstNotifications[x].ID, lstNotifications[x].TelegramReceivers.Replace('|', ';'), Static.Enum.NotificationKind.nkTelegram).Split(';');
                                    for (y = 0; y < tmpstrUserMedia.Length; y++)
                                    {
                                        // The sender of the original request is looked up by chat
                                        // ID. If that chat ID belongs to a known user, the text
                                        // names that user; otherwise the shorter text without a
                                        // name is sent.
                                        currUsername = bigQuery.GetUserByTelegramChatID(op.messageSender);
                                        // Each recipient gets the same Italian text built from the
                                        // logic's Description. The object ID passed on is the
                                        // request's otherInformations, which the FindIndex match
                                        // above makes equal to IDBIGLogic.
                                        if (currUsername != null)
                                            bigQuery.SendTelegram(op.instanceGUID, tmpstrUserMedia[y], "Allarme " + currLogic.Description + " preso in visione da " + currUsername.Username, Static.Enum.NotificationObjectKind.nokOpenTouchAlarm, Convert.ToInt32(op.otherInformations), "", ref bigSrv3, out sendResultWithUser);
                                        else
                                            bigQuery.SendTelegram(op.instanceGUID, tmpstrUserMedia[y], "Allarme " + currLogic.Description + " preso in visione", Static.Enum.NotificationObjectKind.nokOpenTouchAlarm, Convert.ToInt32(op.otherInformations), "", ref bigSrv3, out sendResult);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "SendTelegramNotificationOnSolveLaterAlarm", ex.Message);
            }
        }
        #endregion
        #region GetUsersMediaFromUsersUsersgroupForNotifications
        /// <summary>
        /// Builds a ';'-separated, duplicate-free list of media addresses for a notification. It
        /// starts from PreviousMediaValues and appends what the user/user-group query returns for
        /// the matching media kind. Example: "111;222;" plus "222;333" gives "111;222;333". On an
        /// exception it logs and returns the string as built up to that point.
        /// </summary>
        private string GetUsersMediaFromUsersUsersgroupForNotifications(int NotificationID, string PreviousMediaValues, Static.Enum.NotificationKind NotificationKind)
        {
            string retValue = "";
            try
            {
                Static.Enum.MediaKind tempMediaKind = default(Static.Enum.MediaKind);
                // Maps the notification channel to the media kind stored on users. Any
                // NotificationKind outside these four cases leaves the enum's default value, which
                // is then passed to the query unchanged.
                switch (NotificationKind)
                {
                    case Static.Enum.NotificationKind.nkMail:
                        tempMediaKind = Static.Enum.MediaKind.mkEmail;
                        break;
                    case Static.Enum.NotificationKind.nkTwitter:
                        tempMediaKind = Static.Enum.MediaKind.mkTwitter;
                        break;
                    case Static.Enum.NotificationKind.nkSMS:
                        tempMediaKind = Static.Enum.MediaKind.mkSMS;
                        break;
                    case Static.Enum.NotificationKind.nkTelegram:
                        tempMediaKind = Static.Enum.MediaKind.mkTelegram;
                        break;
                }
                // The two parts are joined with no separator added. The split below only yields
                // separate entries if PreviousMediaValues ends with ';' or is empty.
                retValue = PreviousMediaValues + bigQuery.GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, tempMediaKind);
                // Distinct keeps the first occurrence of each exact string, so the input order is
                // preserved. Entries differing only in surrounding spaces count as different.
                string[] tmpRetValueArray = retValue.Split(';').Distinct().ToArray();
                retValue = "";
                for (int x = 0; x < tmpRetValueArray.Length; x++)
                {
                    // Empty and whitespace-only pieces, such as those from a trailing ';' or from
                    // ";;", are dropped. This keeps the result free of leading, trailing or
                    // doubled separators.
                    if (tmpRetValueArray[x].Trim().Length > 0)
                    {
                        if (retValue.Length > 0)
                            retValue += ";";
                        retValue += tmpRetValueArray[x];
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", ex.Message);
            }
            return retValue;
        }
        #endregion

        #region  UpdateScenarioRunningExecution
        /// <summary>
        /// Reports a scenario's start or end back to every Telegram or SMS sender who asked to
        /// execute ScenarioDBID. When RunningState is false, those requests are also removed from
        /// the pending list. While running they stay pending, so the later end call can still find
        /// them and send the "ended" message.
        /// </summary>
        public void UpdateScenarioRunningExecution(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState)
        {
            BIG.Database.Classes.BIGScenarioDB currScenario;
            Exception bigLastException;
            string telegramReturnValue1;
            string telegramReturnValue2;
            string telegramReturnValueScenarioStarted;
            string telegramReturnValueScenarioEnded;
            try
            {
                List<IncomingMessageRequestOperation> pendingOpList =null;
                lock (pendingOperationsOnIncomingMessage)
                {
                    pendingOpList = null;
                    // Matching runs under the lock on the shared list. Convert.ToInt32 on
                    // otherInformations throws for a non-numeric value, and that aborts the whole
                    // call into the logger.
                    pendingOpList = pendingOperationsOnIncomingMessage.FindAll(op => ( op.mediakind == Static.Enum.MediaKind.mkTelegram || op.mediakind == Static.Enum.MediaKind.mkSMS ) && op.operationRequired == Static.Enum.IncomingMessageRequestOperationKind.imroExecuteScenario && Convert.ToInt32(op.otherInformations) == ScenarioDBID   );
                    if ( pendingOpList.Count >= 0 && !RunningState )
                    {
                        for ( int i = 0; i < pendingOpList.Count; i++)
                        {
                            // Only the shared list loses these entries. The local pendingOpList
                            // still holds them, so the messages below are sent after the lock is
                            // released.
                            pendingOperationsOnIncomingMessage.Remove(pendingOpList[i]);
                        }
                    }
                }

                if (pendingOpList != null)
                {               
                    // currScenario is used for its Name in every message. If the lookup leaves it
                    // null, the first message attempt throws and the remaining senders are
                    // skipped.
                    bigQuery.GetScenarioByID(ScenarioDBID, out currScenario, out bigLastException);

                    if (RunningState)
                    {
                        // a un certo punto potrebbero riapparire gli operation avviati prima e andare riescuciti altri messaggi di avvio, non bisogna fare niente in quel caso
                        foreach (DalsaLix.IncomingMessageRequestOperation op in pendingOpList)
                        {
                            // status works as a once-only guard. Repeated start notifications for
                            // the same request send the start message once, and the else branch
                            // does the same for the end message.
                            if (op.status != ScenarioStatus.Started)
                            {
                                op.status = ScenarioStatus.Started;
                                if (op.mediakind == Static.Enum.MediaKind.mkTelegram)
                                    bigQuery.SendTelegram(op.instanceGUID, op.messageSender, currScenario.Name + " in esecuzione/executing", Static.Enum.NotificationObjectKind.nokScenario, Convert.ToInt32(op.otherInformations), "", ref bigSrv3, out telegramReturnValue1);
                                else if (op.mediakind == Static.Enum.MediaKind.mkSMS)
                                    bigQuery.SendSMS(op.instanceGUID, op.messageSender, currScenario.Name + GetStringOnNumber(op.messageSender, Messages.ScenarioStarted), "", ref bigSrv3, out telegramReturnValue2);
                            }
                        }
                    }
                    else
                    {
                        // a un certo punto potrebbero riapparire gli operation avviati prima e andare riescuciti altri messaggi di avvio, non bisogna fare niente in quel caso
                        foreach (DalsaLix.IncomingMessageRequestOperation op in pendingOpList)
                        {
                            if (op.status != ScenarioStatus.Ended)
                            {
                                op.status = ScenarioStatus.Ended;
                                if (op.mediakind == Static.Enum.MediaKind.mkTelegram)
                                    bigQuery.SendTelegram(op.instanceGUID, op.messageSender, currScenario.Name + " esecuzione completata/execution ended", Static.Enum.NotificationObjectKind.nokScenario, Convert.ToInt32(op.otherInformations), "", ref bigSrv3, out telegramReturnValueScenarioStarted);
                                else if (op.mediakind == Static.Enum.MediaKind.mkSMS)
                                    bigQuery.SendSMS(op.instanceGUID, op.messageSender, currScenario.Name + GetStringOnNumber(op.messageSender, Messages.ScenarioEnded), "", ref bigSrv3, out telegramReturnValueScenarioEnded);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "UpdateScenarioRunningExecution", ex.Message);
            }
        }
        #endregion
        #region GetStringOnNumber
        /// <summary>
        /// Returns a leading-space suffix in French, Italian or Spanish for country codes 33, 39
        /// and 34, and in English for any other code. A Messages value outside the three handled
        /// cases returns "". The parse happens before the try, so an unparsable number throws
        /// straight to the caller.
        /// </summary>
        public string GetStringOnNumber(string PhoneNumberInput, Messages Message)
        {
            string returnValue = "";

            // Instantiate a phone number util.
            if (phoneUtil == null)
                phoneUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();

            // Assume that we can parse the input number without dialing prefix

            PhoneNumbers.PhoneNumber numberProto = phoneUtil.Parse(PhoneNumberInput, "IT");

            try
            {
                switch (Message)
                {
                    case Messages.ScenarioStarted:
                        switch (numberProto.CountryCode)
                        {
                            case 33:
                                returnValue = " de course";
                                break;
                            case 39:
                                returnValue = " in esecuzione";
                                break;
                            case 34:
                                returnValue = " de carrera";
                                break;
                            default:
                                returnValue = " executing";
                                break;
                        }
                        break;
                    case Messages.ScenarioEnded:
                        switch (numberProto.CountryCode)
                        {
                            case 33:
                                returnValue = " terminée";
                                break;
                            case 39:
                                returnValue = " terminata";
                                break;
                            case 34:
                                returnValue = " finalizada";
                                break;
                            default:
                                returnValue = " ended";
                                break;
                        }
                        break;
                    case Messages.ScenarioNotFound:
                        switch (numberProto.CountryCode)
                        {
                            case 33:
                                returnValue = " incorrect, contactez l'assistance";
                                break;
                            case 39:
                                returnValue = " non corretto, contattare assistenza";
                                break;
                            case 34:
                                returnValue = " incorrecto, asistencia de contacto";
                                break;
                            default:
                                returnValue = " uncorrect, contact assistance";
                                break;
                        }
                        break;

                }
            }
            catch (Exception)
            {
                // The catch only rethrows, so any failure in the switch reaches the caller
                // unchanged.
                throw;
            }
            return returnValue;
        }
        #endregion
        #region GatewayUtility Class

        private partial class GatewayUtility
        {

            /// <summary>
            /// Set true while SendAccessControlFailedOperationOnBus is working through the queue.
            /// It is reset when the queue is found empty, by StopExecutingSendAccessControl and by
            /// Stop.
            /// </summary>
            public bool ExecutingSendAccessControl = false;
            public bool ExecutingSendOther = false;
            /// <summary>
            /// Number of sends after which an error response makes
            /// AccessControlFailedOperationResponse delete the operation instead of retrying it.
            /// </summary>
            public int MaxSendAccessControlFailedOperationAttempts;
            /// <summary>
            /// Multiplied by 1000 into a Timer.Interval in milliseconds, so 5 gives 5000 ms. After
            /// a retryable error the product is tripled, giving 15000 ms.
            /// </summary>
            public int WaitAfterSendAccessControlFailedOperation;
            public int WaitCheckAccessControlFailedOperation;
            /// <summary>
            /// Wait in seconds after each access-control send, and between response-wait checks. It
            /// is multiplied by 1000 into milliseconds.
            /// </summary>
            public int WaitAccessControlFailedOperationResponse;
            public int MaxSendOtherFailedOperationAttempts;
            /// <summary>
            /// Multiplied by 100, not 1000, in every use, so 5 gives a 500 ms interval and 1500 ms
            /// after a retryable error.
            /// </summary>
            public int WaitAfterSendOtherFailedOperation;
            public int WaitCheckOtherFailedOperation;
            /// <summary>
            /// Wait in seconds after each other-kind send; the product with 1000 is the
            /// Timer.Interval.
            /// </summary>
            public int WaitOtherFailedOperationResponse;
            /// <summary>
            /// How many times SendAccessControlFailedOperationOnBus will wait again for a response
            /// that has not arrived before deleting the operation.
            /// </summary>
            public int MaxWaitResponseFailedOperationAttempts;
            /// <summary>
            /// Both senders return immediately while this is false. Start and RefreshTimer set it;
            /// Stop clears it.
            /// </summary>
            public bool UtilityRunning = false;
            public bool ExecutingAccessControlOptimization;
            private string instanceGUID;
            private System.Timers.Timer timerDateTime;
            private System.Timers.Timer timerCleanMiniBar;
            /// <summary>
            /// lastMinuteCleanMiniBar is not read or written by the code shown here.
            /// </summary>
            private int lastMinuteCleanMiniBar;
            private System.Timers.Timer timerAccessControlFailedBusOperation;
            private System.Timers.Timer timerOtherFailedBusOperation;
            public System.Timers.Timer timerOptimizationAlreadyRunning;
            protected BIG.Shared.Classes.Logger bigLogger;
            protected BIGServer3.BIGServer bigSrv3;
            /// <summary>
            /// The access-control row currently being sent or awaited, or null. It matches
            /// responses through SendMessageID and is reused for resends until it is deleted.
            /// </summary>
            private BIGFailedBusOperationDB accessControlFailedBusOperation;
            private BIGFailedBusOperationDB otherFailedBusOperation;
            /// <summary>
            /// True while an access-control operation is in flight, that is, fetched and not yet
            /// deleted or dropped.
            /// </summary>
            public bool WritedAccessControlFailedOperationWaiting { get { return accessControlFailedBusOperation != null; } }
            public bool WritedOtherFailedOperationWaiting { get { return otherFailedBusOperation != null; } }
            private bool runningAsBIG;
            public bool RunningAsBIG { set { runningAsBIG = value; } }

            private List<CleanFrigobarAddress> cleaningFrigobarAddresses;
            /// <summary>
            /// True means the "download start" state ("1") may still be published before the next
            /// access-control row that carries a RequestGUID. It is cleared when "1" is sent and
            /// set again when "0" is sent.
            /// </summary>
            public bool SendPlantDownloadStart;
            private DateTime lastTimestapSendDateTimeAfterAlarm;

            public DateTime LastTimestapSendDateTimeAfterAlarm
            {
                get { return lastTimestapSendDateTimeAfterAlarm; }
                set { lastTimestapSendDateTimeAfterAlarm = value; }
            }

            /// <summary>
            /// Dispatches a changed address value to every cleaning or frigobar environment
            /// registered for that address. Entries of any other kind are ignored, and a null
            /// address list ends in the logged catch.
            /// </summary>
            public void RefresCleaningAndFrigobar(string Address, string Value)
            {
                try
                {
                    List<CleanFrigobarAddress> cCFList = cleaningFrigobarAddresses.FindAll(address => address.Address == Address);
                    if (cCFList.Count > 0)
                    {
                        // Without braces, the else binds to the inner if, so each entry goes to
                        // exactly one refresh method by Kind.
                        for (int x = 0; x < cCFList.Count; x++)
                            if (cCFList[x].Kind == CleanFrigobarKind.Cleaning)
                                RefreshCleaning(cCFList[x].IDEnvironment, Value);
                        else if (cCFList[x].Kind == CleanFrigobarKind.Frigobar)
                                RefreshFrigobar(cCFList[x].IDEnvironment, Value);
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "RefresCleaningAndFrigobar", ex.Message);
                }
            }

            /// <summary>
            /// Handles the bus reply to an access-control write. The timer is always stopped first
            /// and restarted at the end, so a reply replaces any pending timeout. Replies whose
            /// MessageID is not the in-flight SendMessageID only restart the timer at the normal
            /// interval.
            /// </summary>
            public void AccessControlFailedOperationResponse(Int64 MessageID, Int32 ErrorCode)
            {
                try
                {
                    timerAccessControlFailedBusOperation.Stop();

                    if (accessControlFailedBusOperation != null && accessControlFailedBusOperation.SendMessageID == MessageID)
                    {
                        // A retry happens only on a non-zero ErrorCode with sends left. With Max =
                        // 3, an error after the 2nd send is retried and an error after the 3rd
                        // deletes the row. A success (0) deletes the row at once.
                        if (ErrorCode != 0 && accessControlFailedBusOperation.Attempts < MaxSendAccessControlFailedOperationAttempts)
                        {
                            // Marking the reply as received makes the next
                            // SendAccessControlFailedOperationOnBus take the resend branch instead
                            // of counting another response wait.
                            accessControlFailedBusOperation.ResponseReceived = true;
                            timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000 * 3;
                        }
                        else
                        {
                            // The operation has finished, either successfully or after its last
                            // attempt, so its row is removed from FAILED_BUS_OPERATION. Clearing
                            // the field lets the next sender call fetch a new row.
                            accessControlFailedBusOperation.Delete("System");
                            accessControlFailedBusOperation = null;
                            timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000;
                        }
                        timerAccessControlFailedBusOperation.Start();
                    }
                    else
                    {
                        timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000;
                        timerAccessControlFailedBusOperation.Start();
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "AccessControlFailedOperationResponse", ex.Message);
                }
            }
            /// <summary>
            /// Same reply handling as the access-control version, for rows of kind Other, without
            /// the ResponseReceived flag. The waits here use WaitAfterSendOtherFailedOperation ×
            /// 100 ms, tripled after a retryable error.
            /// </summary>
            public void OtherFailedOperationResponse(Int64 MessageID, Int32 ErrorCode)
            {
                try
                {
                    timerOtherFailedBusOperation.Stop();

                    if (otherFailedBusOperation != null && otherFailedBusOperation.SendMessageID == MessageID)
                    {
                        if (ErrorCode != 0 && otherFailedBusOperation.Attempts < MaxSendOtherFailedOperationAttempts)
                        {
                            // Nothing is deleted on a retryable error. The same in-flight
                            // operation stays set, so the next SendOtherFailedOperationOnBus
                            // writes it again.
                            timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100 * 3;
                        }
                        else
                        {
                            // C'è Address con il master in esecuzione e non sono state eliminate altre operazioni lo stesso master
                            if (otherFailedBusOperation.IDMasterFunction>0)
                                if ( Convert.ToInt32( bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=" + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.Other) + " AND RequestGUID='" + BIG.Static.Conversion.StrToSQL(otherFailedBusOperation.RequestGUID) + "';")) == 0 )
                                {
                                    long tmpOut;
                                    bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction , 30);
                                    // The new state is published as "<IDMasterFunction>|0", for
                                    // example "12|0", which matches the "|1" sent when the first
                                    // write for that master went out.
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0" , 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");
                                }
                        
                            otherFailedBusOperation.Delete("System");
                            otherFailedBusOperation = null;
                            timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100;
                        }
                        timerOtherFailedBusOperation.Start();
                    }
                    else
                    {
                        timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100;
                        timerOtherFailedBusOperation.Start();
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "OtherFailedOperationResponse", ex.Message);
                }
            }

            /// <summary>
            /// Abandons the in-flight access-control operation without deleting its row, so the row
            /// stays in FAILED_BUS_OPERATION. The timer is left stopped.
            /// </summary>
            public void StopExecutingSendAccessControl()
            { 
                try
                {
                    ExecutingSendAccessControl = false;

                    timerAccessControlFailedBusOperation.Stop();

                    accessControlFailedBusOperation = null;
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "StopExecutingSendAccessControl", ex.Message);
                }
            }

            /// <summary>
            /// One step of the access-control queue. It publishes the pending count, then waits
            /// for, resends or sends one row, or deletes it when its address cannot be resolved.
            /// When the count is 0, ExecutingSendAccessControl is cleared and the timer, stopped at
            /// the start, is not restarted.
            /// </summary>
            public void SendAccessControlFailedOperationOnBus()
            {
                try
                {
                    if (UtilityRunning)
                    {
                        ExecutingSendAccessControl = true;

                        timerAccessControlFailedBusOperation.Stop();

                        long tmpOut;

                        // Counts this instance's rows of either access-control kind. ISNULL(KIND,
                        // k) = k makes a row with a NULL KIND count as well.
                        int FailedBusOperationAccessControlCount = Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND  (ISNULL(KIND," + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.AccessControl) + ")=" + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.AccessControl) + " OR ISNULL(KIND," + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.AccessControlAnaUDL) + ")=" + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.AccessControlAnaUDL) + " )" + ";"));

                        // The count is published as "<instanceGUID>_<count>", for example "abc_4".
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_COUNT", instanceGUID + "_" + FailedBusOperationAccessControlCount.ToString(), 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");

                        if (FailedBusOperationAccessControlCount > 0)
                        {
                            // A send is still unanswered, so it is not repeated. The code waits
                            // one more response interval until ResponseWaitAttempts reaches
                            // MaxWaitResponseFailedOperationAttempts, then gives up and deletes
                            // the row.
                            if (accessControlFailedBusOperation != null && !accessControlFailedBusOperation.ResponseReceived)
                            {
                                if (accessControlFailedBusOperation.ResponseWaitAttempts < MaxWaitResponseFailedOperationAttempts)
                                {
                                    accessControlFailedBusOperation.ResponseWaitAttempts++;
                                    timerAccessControlFailedBusOperation.Interval = WaitAccessControlFailedOperationResponse * 1000;
                                    timerAccessControlFailedBusOperation.Start();
                                }
                                else
                                {
                                    accessControlFailedBusOperation.Delete("System");
                                    accessControlFailedBusOperation = null;
                                    timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000;
                                    timerAccessControlFailedBusOperation.Start();
                                }
                            }
                            else if (accessControlFailedBusOperation != null || bigQuery.GetFirstFailedBusOperation(instanceGUID, Static.Enum.FailedBusOperation_Kind.AccessControl, out accessControlFailedBusOperation) || bigQuery.GetFirstFailedBusOperation(instanceGUID, Static.Enum.FailedBusOperation_Kind.AccessControlAnaUDL, out accessControlFailedBusOperation) )
                            {
                                bigLogger.Log(1, "SendAccessControlFailedOperationOnBus: sending " + accessControlFailedBusOperation.InstanceGUID + "_"
                                       + accessControlFailedBusOperation.Address + " [" + accessControlFailedBusOperation.Value + "]");

                                //Se non è ancora stato mandato il messaggio di inizio scarico della plancia, lo mando prima della route address che verrà sparata a seguire da questo thread
                                if (SendPlantDownloadStart && accessControlFailedBusOperation.RequestGUID != "")
                                {
                                    SendPlantDownloadStart = false;
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_DOWNLOAD_STATE", "1" , 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");
                                }

                                BIG.Database.Classes.Web.BIGCustomInterfaceAddress bigCustomInterfaceAddress;
                                try
                                {
                                    // A failing address lookup is treated the same as "no such
                                    // address", so the row is deleted below instead of aborting
                                    // the whole method.
                                    bigCustomInterfaceAddress = bigQuery.Address2Address(accessControlFailedBusOperation.InstanceGUID, accessControlFailedBusOperation.Address, "it");
                                }
                                catch (Exception)
                                {
                                    bigCustomInterfaceAddress = null;
                                }

                                // Addresses containing "PR." are written even when the lookup
                                // finds nothing.
                                if (bigCustomInterfaceAddress != null || accessControlFailedBusOperation.Address.Contains("PR."))
                                {
                                    // Resetting ResponseReceived makes the next call wait for this
                                    // send's reply instead of resending at once. The out value
                                    // tmpOut becomes the ID that
                                    // AccessControlFailedOperationResponse matches against.
                                    accessControlFailedBusOperation.ResponseReceived = false;
                                    bigSrv3.Write(accessControlFailedBusOperation.InstanceGUID, accessControlFailedBusOperation.Address
                                       , accessControlFailedBusOperation.Value, 0, out tmpOut, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                                    accessControlFailedBusOperation.SendMessageID = tmpOut;
                                    accessControlFailedBusOperation.Attempts++;
                                    accessControlFailedBusOperation.LastSendAttempt = DateTime.Now;

                                    timerAccessControlFailedBusOperation.Interval = WaitAccessControlFailedOperationResponse * 1000;
                                    timerAccessControlFailedBusOperation.Start();
                                }
                                else
                                {
                                    bigLogger.Log(10, "SendAccessControlFailedOperationOnBus: deleting accessControlFailedBusOperation " + accessControlFailedBusOperation.InstanceGUID + "_"
                                      + accessControlFailedBusOperation.Address + " [" + accessControlFailedBusOperation.Value + "]");

                                    accessControlFailedBusOperation.Delete("System");
                                    accessControlFailedBusOperation = null;
                                    timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000;
                                    timerAccessControlFailedBusOperation.Start();
                                }

                            }
                        }
                        else
                        {
                            ExecutingSendAccessControl = false;
                        }

                        // Once no access-control row with a non-empty RequestGUID remains, other
                        // than the one in flight, the flag is re-armed and "0" is published. The
                        // download-state "0" follows the "1" at most once per batch.
                        if (!SendPlantDownloadStart)
                        {
                            if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE " + (accessControlFailedBusOperation != null ? "ID<>" + accessControlFailedBusOperation.ID.ToString() + " AND " : "") + "(KIND=" + Convert.ToInt32(BIG.Static.Enum.FailedBusOperation_Kind.AccessControl) + " OR KIND=" + Convert.ToInt32(BIG.Static.Enum.FailedBusOperation_Kind.AccessControlAnaUDL) + ")  AND ISNULL(RequestGUID,'')<>'';")) == 0)
                            {
                                SendPlantDownloadStart = true;
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_DOWNLOAD_STATE", "0" , 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "SendAccessControlFailedOperationOnBus", ex.Message);
                }
            }


            /// <summary>
            /// One step of the Other queue. It publishes the count, then writes the in-flight or
            /// first fetched row through the logged-in tree address, or deletes it when the address
            /// does not resolve. Every call with an operation in flight writes it again; there is
            /// no response-wait counter here.
            /// </summary>
            public void SendOtherFailedOperationOnBus()
            {
                try
                {
                    if (UtilityRunning)
                    {
                        ExecutingSendOther = true;

                        timerOtherFailedBusOperation.Stop();

                        int failedBusOperationOtherCount = Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND KIND=" + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.Other) + ";"));

                        long tmpOut;

                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_COUNT", instanceGUID + "_" + failedBusOperationOtherCount.ToString(), 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");

                        if (failedBusOperationOtherCount > 0)
                        {
                            if (otherFailedBusOperation != null || bigQuery.GetFirstFailedBusOperation(instanceGUID, Static.Enum.FailedBusOperation_Kind.Other, out otherFailedBusOperation))
                            {
                                // The address is resolved through bigSrv3.UserLoggedTree, not
                                // through bigQuery.Address2Address as in the access-control path.
                                BIGServer3.Address bgsgAddress = bigSrv3.UserLoggedTree.Address2Address(otherFailedBusOperation.InstanceGUID, otherFailedBusOperation.Address);
                                if (bgsgAddress != null)
                                {
                                    // Address con il master in esecuzione e nessun messaggio uguale mandato in precedenza
                                    if (otherFailedBusOperation.IDMasterFunction > 0 && otherFailedBusOperation.Attempts==0)
                                    { 
                                        bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=1 WHERE ID=" + otherFailedBusOperation.IDMasterFunction , 30);
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString()  + "|1" , 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");
                                    }

                                    bgsgAddress.Write(otherFailedBusOperation.Value, 0, out tmpOut, false, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                                    // The message ID returned by Write is what
                                    // OtherFailedOperationResponse compares with its MessageID
                                    // argument.
                                    otherFailedBusOperation.SendMessageID = tmpOut;
                                    otherFailedBusOperation.Attempts++;
                                    otherFailedBusOperation.LastSendAttempt = DateTime.Now;

                                    timerOtherFailedBusOperation.Interval = WaitOtherFailedOperationResponse * 1000;
                                    timerOtherFailedBusOperation.Start();
                                }
                                else
                                {
                                    // C'è Address con il master in esecuzione e non sono state eliminate altre operazioni lo stesso master
                                    if (otherFailedBusOperation.IDMasterFunction > 0)
                                        if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=" + Convert.ToInt32(Static.Enum.FailedBusOperation_Kind.Other) + " AND RequestGUID='" + BIG.Static.Conversion.StrToSQL(otherFailedBusOperation.RequestGUID) + "';")) == 0)
                                        {
                                            bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction, 30);
                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0", 0, "STRING", out tmpOut, BIGServer3.Priority.prLow, "");
                                        }

                                    otherFailedBusOperation.Delete("System");
                                    otherFailedBusOperation = null;
                                    timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100;
                                    timerOtherFailedBusOperation.Start();
                                }
                            }
                            else
                            {
                                // A positive count with no row returned also ends the run; the
                                // timer stays stopped, as it does when the count is 0.
                                ExecutingSendOther = false;
                            }
                        }
                        else
                        {
                            ExecutingSendOther = false;
                        }

                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "SendOtherFailedOperationOnBus", ex.Message);
                }
            }

            public string InstanceGUID
            {
                get { return instanceGUID; }
                set { instanceGUID = value; }
            }

            /// <summary>
            /// Replaces timerDateTime with a new 1000 ms timer and marks the utility as running.
            /// The old handler is detached and the old timer stopped first, so the discarded
            /// instance no longer calls timerDateTime_Elapsed.
            /// </summary>
            public void RefreshTimer()
            {
                try
                {
                    if (timerDateTime != null)
                {
                        timerDateTime.Elapsed -= new System.Timers.ElapsedEventHandler(timerDateTime_Elapsed);
                        timerDateTime.Stop();
                        timerDateTime = null;
                    }
                    UtilityRunning = true;

                    timerDateTime = new System.Timers.Timer();
                    timerDateTime.Interval = 1000;
                    timerDateTime.Elapsed += new System.Timers.ElapsedEventHandler(timerDateTime_Elapsed);
                    bigLogger.Log(99, "DalsaLix.GatewayTimer - Called refresh for instanceGUID " + instanceGUID + " timerDateTime.Interval: " + (Convert.ToDouble(timerDateTime.Interval) / 1000) + " s" );
                    timerDateTime.Start();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "RefreshTimer", ex.Message);
                }
            }

            /// <summary>
            /// Calls the time, date and clock writers in that order, passing 0, 20 and 60.
            /// </summary>
            public void SendDateTimePlantCodeOnBus()
            {
                WriteTimeOnBus(0);

                WriteDateOnBus(20);

                WriteClockOnBus(60);
            }

            /// <summary>
            /// Resumes the utility. UtilityRunning must be set before the two sender calls, since
            /// they return immediately while it is false. Each failed-operation timer is stopped
            /// and its sender run once directly, and the sender re-arms the timer as needed.
            /// </summary>
            public void Start()
            {
                try
                {
                    UtilityRunning = true;
                    if (timerCleanMiniBar != null)
                        timerCleanMiniBar.Start();
                    if (timerDateTime != null)
                        timerDateTime.Start();
                    if (timerAccessControlFailedBusOperation != null)
                        timerAccessControlFailedBusOperation.Stop();
                    SendAccessControlFailedOperationOnBus();
                    if (timerOtherFailedBusOperation != null)
                        timerOtherFailedBusOperation.Stop();
                    SendOtherFailedOperationOnBus();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "Start", ex.Message);
                }
            }

            /// <summary>
            /// Halts every timer and clears the running flags. The in-flight access-control and
            /// other operations are kept, so the next Start continues with them.
            /// </summary>
            public void Stop()
            {
                try
                {
                    UtilityRunning = false;
                    if (timerCleanMiniBar != null)
                        timerCleanMiniBar.Stop();
                    if (timerDateTime != null)
                        timerDateTime.Stop();
                    if (timerAccessControlFailedBusOperation != null)
                        timerAccessControlFailedBusOperation.Stop();
                    ExecutingSendAccessControl = false;
                    if (timerOtherFailedBusOperation != null)
                        timerOtherFailedBusOperation.Stop();
                    if (timerOptimizationAlreadyRunning != null)
                        timerOptimizationAlreadyRunning.Stop();
                    ExecutingSendOther = false;
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "Stop", ex.Message);
                }
            }

        }

        #endregion
    }
}

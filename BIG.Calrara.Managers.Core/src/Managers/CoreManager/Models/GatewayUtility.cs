/*
 * Runs background work for one gateway instance GUID: it retries failed bus writes stored in a
 * table, writes date, time and clock values to configured devices on a schedule, and keeps room
 * cleaning and minibar states in step with bus values and a daily reset. Two retry loops, access
 * control and other, each hold at most one operation in memory. A send pass writes that operation
 * and arms its loop's timer; then a response handler or the timer's elapse resends it, drops it or
 * fetches the next row. The elapse handlers compare the timer interval with the response-wait
 * interval to tell a timeout from a plain pause. UtilityRunning, set by Start and Stop, gates
 * every send pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIGServer3;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    internal partial class GatewayUtility
    {
        #region Embedded Classes
        /// <summary>
        /// Tags each routing entry as a cleaning address or a minibar address. It has the same name
        /// as BIG.Static.Enum.CleanFrigobarKind, so the daily-reset code has to write that enum's
        /// name out in full to reach it.
        /// </summary>
        private enum CleanFrigobarKind
        {
            Cleaning = 1,
            Frigobar
        }
        /// <summary>
        /// One routing entry that links a bus address to an environment ID and a kind.
        /// LoadCleaningFrigobarAddresses builds these entries and RefresCleaningAndFrigobar matches
        /// them by exact address. One environment can own two entries, and one address can appear
        /// in entries for several environments.
        /// </summary>
        private class CleanFrigobarAddress
        {
            #region Properties
            private string address = "";
            public string Address
            {
                get { return address; }
                set { address = value; }
            }

            private int idEnvironment;
            public int IDEnvironment
            {
                get { return idEnvironment; }
                set { idEnvironment = value; }
            }

            private CleanFrigobarKind kind = CleanFrigobarKind.Cleaning;
            public CleanFrigobarKind Kind
            {
                get { return kind; }
                set { kind = value; }
            }
            #endregion

            #region Constructors
            public CleanFrigobarAddress(string Address, int IDEnvironment, CleanFrigobarKind Kind)
            {
                address = Address;
                idEnvironment = IDEnvironment;
                kind = Kind;
            }
            #endregion
        }
        #endregion

        #region Variables
        //utility variables
        public bool ExecutingSendAccessControl = false;
        /// <summary>
        /// Set at the start of each other-operation pass. It stays true while an operation is in
        /// flight, because the pass returns early in that case. It becomes false only when no row
        /// is pending or loads, or on Stop.
        /// </summary>
        public bool ExecutingSendOther = false;
        /// <summary>
        /// Both the response handler and the elapse handler compare Attempts with this limit. With
        /// 3, a write that keeps getting error replies is sent three times and then deleted.
        /// </summary>
        public int MaxSendAccessControlFailedOperationAttempts = 3;
        /// <summary>
        /// The pause before the next pass after an operation ends is this value times 1000, so the
        /// default 1 gives 1000 ms. After an error reply with attempts left, the pause is tripled
        /// to 3000 ms.
        /// </summary>
        public int WaitAfterSendAccessControlFailedOperation = 1; //seconds
        public int WaitCheckAccessControlFailedOperation = 120; //seconds
        /// <summary>
        /// After each write the timer is armed with this value times 1000, so the default 5 gives
        /// 5000 ms. The elapse handler recognises that exact interval as a response timeout.
        /// </summary>
        public int WaitAccessControlFailedOperationResponse = 5; //seconds
        public int MaxSendOtherFailedOperationAttempts = 3;
        /// <summary>
        /// The other loop multiplies this by 100. The default 5 therefore gives a 500 ms pause
        /// after an operation ends and 1500 ms after an error reply.
        /// </summary>
        public int WaitAfterSendOtherFailedOperation = 5; //seconds
        public int WaitCheckOtherFailedOperation = 120; //seconds
        /// <summary>
        /// Multiplied by 1000, so the default gives 5000 ms. If the timer elapses at exactly this
        /// interval and Attempts has reached the maximum, the operation is ended; otherwise the
        /// next pass resends it.
        /// </summary>
        public int WaitOtherFailedOperationResponse = 5; //seconds
        /// <summary>
        /// The number of extra response-wait periods an access control write gets when no reply
        /// arrives. It is compared with ResponseWaitAttempts, which only the waiting branch of the
        /// send pass increments.
        /// </summary>
        public int MaxWaitResponseFailedOperationAttempts = 1;
        /// <summary>
        /// Checked at the top of both send passes. When it is false, the passes return without
        /// touching timers or operations, so an elapse that fires after Stop sends nothing.
        /// </summary>
        public bool UtilityRunning = true;
        /// <summary>
        /// timerOptimizationAlreadyRunning's elapse handler clears this flag and then runs an
        /// access control pass.
        /// </summary>
        public bool ExecutingAccessControlOptimization = false;
        //timer variables
        private string instanceGUID = "";
        //DateTime timer
        private System.Timers.Timer timerDateTime;
        //CleanMiniBar timer
        private System.Timers.Timer timerCleanMiniBar;
		/// <summary>
		/// The minute (0 to 59) in which the daily-reset check last ran. The start value 255 can
		/// never equal DateTime.Minute, so the first tick always does the check.
		/// </summary>
		private int lastMinuteCleanMiniBar = 255;
        //FailedOperation timer
        private System.Timers.Timer timerAccessControlFailedBusOperation;
        /// <summary>
        /// Drives the other-operation loop. Its interval is rewritten before every start, and the
        /// elapse handler reads that interval back as state.
        /// </summary>
        private System.Timers.Timer timerOtherFailedBusOperation;
        //Optimization AlreadyRunning timer
        public System.Timers.Timer timerOptimizationAlreadyRunning;
        //BIG variables
        protected BIG.Shared.Classes.Logger bigLogger;
        /// <summary>
        /// All bus writes and Refresh notifications go through this server object. The
        /// other-operation path and the room logic resolve addresses through its UserLoggedTree.
        /// </summary>
        protected BIGServer bigSrv3;
        /// <summary>
        /// Null means the next pass fetches the first matching row. A non-null value is kept across
        /// passes, so the same row is resent until it is deleted or dropped.
        /// </summary>
        private BIGFailedBusOperationDB accessControlFailedBusOperation; //stores the current failed access control bus operation
        /// <summary>
        /// Null lets the next pass load the first other-kind row. While it is set, each pass
        /// resends that same row.
        /// </summary>
        private BIGFailedBusOperationDB otherFailedBusOperation; //stores the current failed other bus operation
        /// <summary>
        /// When false, WritePlantCodeOnBus writes the plant code as a plain decimal string instead
        /// of the encoded hex string.
        /// </summary>
        private bool runningAsBIG = true;
        /// <summary>
        /// Replaced by each LoadCleaningFrigobarAddresses call. It is null only before the first
        /// load; a lookup at that point throws, and the exception is only logged.
        /// </summary>
        private List<CleanFrigobarAddress> cleaningFrigobarAddresses = null;
        //ultima volta che sono stati inviati data ora e codice impianto successiva a un allarme
        private DateTime lastTimestapSendDateTimeAfterAlarm = DateTime.MinValue;
        /// <summary>
        /// True means the download-state "1" signal has not been sent for the current batch. The
        /// first request-bound access control send sets it to false. It returns to true, with a "0"
        /// signal, once no other request-bound rows remain.
        /// </summary>
        public bool SendPlantDownloadStart = true;
        #endregion

        #region Properties
        /// <summary>
        /// True while an access control operation is held in memory, whether it is waiting for a
        /// reply or queued for a resend. It becomes false after a delete or after
        /// StopExecutingSendAccessControl.
        /// </summary>
        public bool WritedAccessControlFailedOperationWaiting
        {
            get
            {
                return (accessControlFailedBusOperation != null);
            }
        }

        /// <summary>
        /// True while the other loop holds an operation. It becomes false once that operation
        /// finishes by reply, timeout, retry limit or an unresolvable address.
        /// </summary>
        public bool WritedOtherFailedOperationWaiting
        {
            get
            {
                return (otherFailedBusOperation != null);
            }
        }

        /// <summary>
        /// Write-only. It takes effect at the next plant-code write, where it chooses decimal or
        /// encoded output.
        /// </summary>
        public bool RunningAsBIG
        {
            set
            {
                runningAsBIG = value;
            }
        }

        /// <summary>
        /// Reads and writes lastTimestapSendDateTimeAfterAlarm as is. The field starts at
        /// DateTime.MinValue until a caller sets it.
        /// </summary>
        public DateTime LastTimestapSendDateTimeAfterAlarm
        {
            get
            {
                return lastTimestapSendDateTimeAfterAlarm;
            }

            set
            {
                lastTimestapSendDateTimeAfterAlarm = value;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Entry point for a changed bus value. Every routing entry with exactly this address is
        /// handled in list order: cleaning entries go to RefreshCleaning and minibar entries to
        /// RefreshFrigobar, and each call reloads its environment. An unregistered address does
        /// nothing, and any exception is only logged.
        /// </summary>
        public void RefresCleaningAndFrigobar(string Address, string Value)
        {
            try
            {
                // FindAll collects every match instead of stopping at the first, because one
                // address can drive several rooms or both states of one room.
                List<CleanFrigobarAddress> l = cleaningFrigobarAddresses.FindAll(address => address.Address == Address);
                if (l.Count > 0)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        if (l[i].Kind == CleanFrigobarKind.Cleaning)
                        {
                            RefreshCleaning(l[i].IDEnvironment, Value);
                        }
                        else if (l[i].Kind == CleanFrigobarKind.Frigobar)
                        {
                            RefreshFrigobar(l[i].IDEnvironment, Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "RefresCleaningAndFrigobar", e.Message);
            }
        }

        /// <summary>
        /// Handles the bus reply to an access control write. A reply counts only if its MessageID
        /// equals the held operation's SendMessageID; any other reply just schedules a pass after
        /// the normal pause. Example with the defaults: an error on attempt 2 leads to a resend
        /// after 3 s, while an error on attempt 3 deletes the row and the next row is fetched after
        /// 1 s.
        /// </summary>
        public void AccessControlFailedOperationResponse(long MessageID, int ErrorCode)
        {
            try
            {
                // The timer is stopped before its interval changes, so the next pass is timed from
                // this reply rather than from the earlier response-wait deadline.
                timerAccessControlFailedBusOperation.Stop();
                if (accessControlFailedBusOperation != null && accessControlFailedBusOperation.SendMessageID == MessageID)
                {
                    if ((ErrorCode != 0) && (accessControlFailedBusOperation.Attempts < MaxSendAccessControlFailedOperationAttempts))
                    {
                        // ResponseReceived makes the next pass skip the waiting branch and resend.
                        // With the defaults, 3000 ms differs from the 5000 ms response wait, so
                        // the elapse handler does not treat this pause as a timeout.
                        accessControlFailedBusOperation.ResponseReceived = true;
                        timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000 * 3; //(s*1000ms = ms)
                    }
                    else
                    {
                        // A success, or an error at the retry limit, removes the row. Clearing the
                        // slot lets the next pass fetch the next row.
                        accessControlFailedBusOperation.Delete("System");
                        accessControlFailedBusOperation = null;
                        timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000; //(s*1000ms = ms)
                    }
                    timerAccessControlFailedBusOperation.Start();
                }
                else
                {
                    timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000; //(s*1000ms = ms)
                    timerAccessControlFailedBusOperation.Start();
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "AccessControlFailedOperationResponse", e.Message);
            }
        }

        /// <summary>
        /// Works like the access control handler but has no ResponseReceived flag: an error with
        /// attempts left only schedules a pass, and that pass resends the held operation. When the
        /// operation ends and belongs to a master function, the function is released once it has no
        /// other rows under the same RequestGUID.
        /// </summary>
        public void OtherFailedOperationResponse(long MessageID, int ErrorCode)
        {
            try
            {
                timerOtherFailedBusOperation.Stop();
                if (otherFailedBusOperation != null && otherFailedBusOperation.SendMessageID == MessageID)
                {
                    if ((ErrorCode != 0) && (otherFailedBusOperation.Attempts < MaxSendOtherFailedOperationAttempts))
                    {
                        // The default 5 gives 5 × 100 × 3 = 1500 ms before the resend pass.
                        timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100 * 3;
                    }
                    else
                    {
                        if (otherFailedBusOperation.IDMasterFunction > 0)
                        {
                            long msgID;
                            // The row is not deleted yet, so the count excludes its own ID.
                            // Example: master function 7 has rows 10 and 11 under one RequestGUID.
                            // Finishing row 10 counts 1 and leaves the function running; finishing
                            // row 11 counts 0, sets Running=0 and refreshes "7|0".
                            if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=" + FailedBusOperation_Kind.foOtherFailedOperationOnBus.GetHashCode().ToString() + " AND RequestGUID='" + BIG.Static.Conversion.StrToSQL(otherFailedBusOperation.RequestGUID) + "';")) == 0)
                            {
                                bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction.ToString(), 30);
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0", 0, "STRING", out msgID, Priority.prLow, "");
                            }
                        }
                        otherFailedBusOperation.Delete("System");
                        otherFailedBusOperation = null;
                        // With the default this is 500 ms before the next row is fetched.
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
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "OtherFailedOperationResponse", e.Message);
            }
        }

        /// <summary>
        /// Drops the in-memory operation without calling Delete, so its row stays in the table. The
        /// timer is stopped and not restarted, so the loop idles until Start, a reply or the
        /// optimization timer triggers a pass.
        /// </summary>
        public void StopExecutingSendAccessControl()
        {
            try
            {
                ExecutingSendAccessControl = false;
                timerAccessControlFailedBusOperation.Stop();
                accessControlFailedBusOperation = null;
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "StopExecutingSendAccessControl", e.Message);
            }
        }

        /// <summary>
        /// One pass of the access control loop. It publishes the pending count. Then it keeps
        /// waiting for a reply, gives up on the held operation, resends it, or loads the next row
        /// and writes it. Each branch that acts rearms the timer, so passes chain together until
        /// the count reaches zero, which clears ExecutingSendAccessControl. Last, it checks whether
        /// the request-bound batch has ended.
        /// </summary>
        public void SendAccessControlFailedOperationOnBus()
        {
            try
            {
                if (UtilityRunning == true)
                {
                    ExecutingSendAccessControl = true;
                    timerAccessControlFailedBusOperation.Stop();
                    //cambio valore REFRESH PENDENZE
                    long msgIDAccessCtrl;
                    // The count covers access control and time-shift rows of this instance. ISNULL
                    // turns a NULL KIND into the kind being compared, so rows with a NULL KIND are
                    // counted too.
                    int iVal = Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND  (ISNULL(KIND," + FailedBusOperation_Kind.foAccessControlFailedOperationOnBus.GetHashCode().ToString() + ")=" + FailedBusOperation_Kind.foAccessControlFailedOperationOnBus.GetHashCode().ToString() + " OR ISNULL(KIND," + FailedBusOperation_Kind.foAcsTimeShiftOnBus.GetHashCode().ToString() + ")=" + FailedBusOperation_Kind.foAcsTimeShiftOnBus.GetHashCode().ToString() + " );"));
                    // The published value joins the instance GUID and the count, so an instance
                    // "A" with 4 pending rows publishes "A_4".
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_COUNT", instanceGUID + "_" + iVal.ToString(), 0, "STRING", out msgIDAccessCtrl, Priority.prLow, "");
                    if (iVal > 0)
                    {
                        // An operation is held, was written, and has had no reply, so this pass
                        // handles a response timeout.
                        if (accessControlFailedBusOperation != null && !accessControlFailedBusOperation.ResponseReceived)
                        {
                            // Example with the default limit 1 and ResponseWaitAttempts at 0: the
                            // first timeout grants one more 5 s wait, and the second timeout
                            // deletes the row and moves on after 1 s.
                            if (accessControlFailedBusOperation.ResponseWaitAttempts < MaxWaitResponseFailedOperationAttempts)
                            {
                                accessControlFailedBusOperation.ResponseWaitAttempts += 1;
                                timerAccessControlFailedBusOperation.Interval = WaitAccessControlFailedOperationResponse * 1000; //(s*1000ms = ms)
                                timerAccessControlFailedBusOperation.Start();
                            }
                            else
                            {
                                accessControlFailedBusOperation.Delete("System");
                                accessControlFailedBusOperation = null;
                                timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000; //(s*1000ms = ms)
                                timerAccessControlFailedBusOperation.Start();
                            }
                        }
                        else if (accessControlFailedBusOperation != null || bigQuery.GetFirstFailedBusOperation(instanceGUID, FailedBusOperation_Kind.foAccessControlFailedOperationOnBus, ref accessControlFailedBusOperation) || bigQuery.GetFirstFailedBusOperation(instanceGUID, FailedBusOperation_Kind.foAcsTimeShiftOnBus, ref accessControlFailedBusOperation))
                        {
                            // Reached when the held operation got an error reply and should be
                            // resent, or when the slot was empty and a row was loaded into it by
                            // ref. Access control rows are tried first, then time-shift rows.
                            bigLogger.Log(1, "SendAccessControlFailedOperationOnBus: sending " + accessControlFailedBusOperation.InstanceGUID + "_" + accessControlFailedBusOperation.Address + " [" + accessControlFailedBusOperation.Value + "]");
                            // Only the first request-bound send of a batch raises the download
                            // state to "1". The flag suppresses repeats until the batch is closed
                            // below.
                            if (SendPlantDownloadStart && accessControlFailedBusOperation.RequestGUID != "")
                            {
                                SendPlantDownloadStart = false;
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_DOWNLOAD_STATE", "1", 0, "STRING", out msgIDAccessCtrl, Priority.prLow, "");
                            }
                            BIGCustomInterfaceAddress instAdd = null;
                            // If the address lookup throws, the address is treated as unresolved.
                            try
                            {
                                instAdd = bigQuery.Address2Address(accessControlFailedBusOperation.InstanceGUID, accessControlFailedBusOperation.Address, "it");
                            }
                            catch (Exception)
                            {
                                instAdd = null;
                            }
                            if (instAdd != null || accessControlFailedBusOperation.Address.Contains("PR."))  //L'ho aggiunto perchè se ho inserito un PR. nella tabella asUpdatedCardReplication non viene saltato il controllo.
                            {
                                // Clearing ResponseReceived makes the next pass a timeout check
                                // unless a reply arrives first. The stored SendMessageID is what
                                // the response handler matches against.
                                accessControlFailedBusOperation.ResponseReceived = false;
                                bigSrv3.Write(accessControlFailedBusOperation.InstanceGUID, accessControlFailedBusOperation.Address, accessControlFailedBusOperation.Value, 0 /*wDelay*/, out msgIDAccessCtrl, "", "", "", false, Priority.prLow, WriteCase.wcWrite);
                                accessControlFailedBusOperation.SendMessageID = msgIDAccessCtrl;
                                accessControlFailedBusOperation.Attempts += 1;
                                accessControlFailedBusOperation.LastSendAttempt = DateTime.Now;
                                // The interval is set to the exact response-wait value.
                                // timerAccessControlFailedBusOperation_Elapsed relies on that
                                // equality to spot a final attempt that got no reply.
                                timerAccessControlFailedBusOperation.Interval = WaitAccessControlFailedOperationResponse * 1000; //(s*1000ms = ms)
                                timerAccessControlFailedBusOperation.Start();
                            }
                            else
                            {
                                bigLogger.Log(10, "SendAccessControlFailedOperationOnBus: deleting accessControlFailedBusOperation " + accessControlFailedBusOperation.InstanceGUID + "_" + accessControlFailedBusOperation.Address + " [" + accessControlFailedBusOperation.Value + "]");
                                // An address that cannot be resolved and has no "PR." can never be
                                // written, so the row is deleted instead of retried.
                                accessControlFailedBusOperation.Delete("System");
                                accessControlFailedBusOperation = null;
                                timerAccessControlFailedBusOperation.Interval = WaitAfterSendAccessControlFailedOperation * 1000; //(s*1000ms = ms)
                                timerAccessControlFailedBusOperation.Start();
                            }
                        }
                    }
                    else
                    {
                        // No rows are pending, so the pass ends without rearming the timer. The
                        // loop then waits for an external trigger.
                        ExecutingSendAccessControl = false;
                    }
                    if (!SendPlantDownloadStart)
                    {
                        // Counts request-bound access control and time-shift rows other than the
                        // held one, using ID 0 when none is held. No INSTANCEGUID filter applies,
                        // so rows of every instance count. A count of zero closes the batch with
                        // state "0".
                        if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + (accessControlFailedBusOperation != null ? accessControlFailedBusOperation.ID : 0).ToString() + " AND (KIND=" + FailedBusOperation_Kind.foAccessControlFailedOperationOnBus.GetHashCode().ToString() + " OR KIND=" + FailedBusOperation_Kind.foAcsTimeShiftOnBus.GetHashCode().ToString() + ")  AND ISNULL(RequestGUID,'')<>'';")) == 0)
                        {
                            SendPlantDownloadStart = true;
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CARD_DOWNLOAD_STATE", "0", 0, "STRING", out msgIDAccessCtrl, Priority.prLow, "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "SendAccessControlFailedOperationOnBus", e.Message);
            }
        }

        /// <summary>
        /// One pass of the other loop. It publishes the pending count, takes the held operation or
        /// loads the first other-kind row, resolves its address through the logged-in tree and
        /// writes to it. It does not wait for a reply: each elapse at the response interval
        /// resends, until the elapse handler enforces the retry limit. An unresolvable address
        /// deletes the row and releases its master function.
        /// </summary>
        public void SendOtherFailedOperationOnBus()
        {
            try
            {
                if (UtilityRunning == true)
                {
                    ExecutingSendOther = true;
                    timerOtherFailedBusOperation.Stop();
                    //cambio valore REFRESH PENDENZE
                    int iVal = Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND KIND=" + FailedBusOperation_Kind.foOtherFailedOperationOnBus.GetHashCode().ToString() + ";"));
                    long msgIDOther;
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_COUNT", instanceGUID + "_" + iVal.ToString(), 0, "STRING", out msgIDOther, Priority.prLow, "");
                    if (iVal > 0)
                    {
                        if (otherFailedBusOperation != null || bigQuery.GetFirstFailedBusOperation(instanceGUID, FailedBusOperation_Kind.foOtherFailedOperationOnBus, ref otherFailedBusOperation))
                        {
                            Address objAdd = bigSrv3.UserLoggedTree.Address2Address(otherFailedBusOperation.InstanceGUID, otherFailedBusOperation.Address);
                            if (objAdd != null)
                            {
                                // The Attempts == 0 check means the Running=1 mark and its "ID|1"
                                // refresh happen once per operation, not on every resend.
                                if ((otherFailedBusOperation.IDMasterFunction > 0) && (otherFailedBusOperation.Attempts == 0))
                                {
                                    bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=1 WHERE ID=" + otherFailedBusOperation.IDMasterFunction.ToString(), 30);
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|1", 0, "STRING", out msgIDOther, Priority.prLow, "");
                                }
                                // Trace with the defaults and no reply: write at 0 s, resends at 5
                                // s and 10 s bring Attempts to 3, and the elapse at 15 s sees 3
                                // and deletes the row.
                                objAdd.Write(otherFailedBusOperation.Value, 0, out msgIDOther, false, "", "", "", false, Priority.prLow, WriteCase.wcWrite);
                                otherFailedBusOperation.SendMessageID = msgIDOther;
                                otherFailedBusOperation.Attempts += 1;
                                otherFailedBusOperation.LastSendAttempt = DateTime.Now;
                                timerOtherFailedBusOperation.Interval = WaitOtherFailedOperationResponse * 1000; //(s*1000ms = ms)
                                timerOtherFailedBusOperation.Start();
                            }
                            else
                            {
                                if (otherFailedBusOperation.IDMasterFunction > 0)
                                {
                                    // Same last-row check as in OtherFailedOperationResponse. The
                                    // master function is set to Running=0 only when no sibling row
                                    // of the same request remains.
                                    if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=" + FailedBusOperation_Kind.foOtherFailedOperationOnBus.GetHashCode().ToString() + " AND RequestGUID='" + BIG.Static.Conversion.StrToSQL(otherFailedBusOperation.RequestGUID) + "';")) == 0)
                                    {
                                        bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction.ToString(), 30);
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0", 0, "STRING", out msgIDOther, Priority.prLow, "");
                                    }
                                }
                                otherFailedBusOperation.Delete("System");
                                otherFailedBusOperation = null;
                                timerOtherFailedBusOperation.Interval = WaitAfterSendOtherFailedOperation * 100;
                                timerOtherFailedBusOperation.Start();
                            }
                            // Returning here keeps ExecutingSendOther true while an operation is
                            // being handled. Execution reaches the false assignment only when
                            // nothing is pending or no row loads.
                            return;
                        }
                    }
                    ExecutingSendOther = false;
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "SendOtherFailedOperationOnBus", e.Message);
            }
        }

        /// <summary>
        /// Setting this changes the filters and setting names that later passes and timer elapses
        /// use. No timer is rebuilt.
        /// </summary>
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = value; }
        }

        /// <summary>
        /// Replaces the date-time timer with a new one set to 1 s, so the first date and time write
        /// happens about a second after this call. The elapse handler then switches the timer to
        /// the configured frequency. This must run before RefreshSendDateTimeOnBusTimer, which uses
        /// the timer without a null check.
        /// </summary>
        public void RefreshTimer()
        {
            try
            {
                if (timerDateTime != null)
                {
                    // The handler is unhooked before the old timer is dropped, so the old timer
                    // cannot fire into this object again.
                    timerDateTime.Elapsed -= timerDateTime_Elapsed;
                    timerDateTime.Stop();
                    timerDateTime = null;
                }
                UtilityRunning = true;
                timerDateTime = new System.Timers.Timer();
                timerDateTime.Interval = 1000; //(s*1000ms = ms)
                timerDateTime.Elapsed += new ElapsedEventHandler(timerDateTime_Elapsed);
                bigLogger.Log(99, "DalsaLix.GatewayTimer - Called refresh for instanceGUID " + instanceGUID + " timerDateTime.Interval: " + (timerDateTime.Interval / 1000).ToString() + " s");
                timerDateTime.Start();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "RefreshTimer", e.Message);
            }
        }

        /// <summary>
        /// Writes the time, the date and the combined clock value, each only when its address
        /// setting is non-empty. The write delays 0, 20 and 60 are passed to the server as wDelay.
        /// Nothing else is written.
        /// </summary>
        public void SendDateTimePlantCodeOnBus()
        {
            //write time
            this.WriteTimeOnBus(0);
            //write date
            this.WriteDateOnBus(20);
            //write clock
            this.WriteClockOnBus(60);
        }

        /// <summary>
        /// Resumes background work. Existing timers are restarted, and each retry loop runs one
        /// pass at once. Operations left in memory by Stop are resumed rather than fetched again.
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

                // The retry timers are stopped, not started. The direct pass that follows sets the
                // interval and starts the timer only when there is work.
                if (timerAccessControlFailedBusOperation != null)
                    timerAccessControlFailedBusOperation.Stop();
                SendAccessControlFailedOperationOnBus();

                if (timerOtherFailedBusOperation != null)
                    timerOtherFailedBusOperation.Stop();
                SendOtherFailedOperationOnBus();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "Start", e.Message);
            }
        }

        /// <summary>
        /// Sets UtilityRunning to false, so a send pass from a late elapse does nothing. Held
        /// operations are kept, so the Writed...Waiting properties can stay true while the utility
        /// is stopped.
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
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "Stop", e.Message);
            }
        }

        /// <summary>
        /// Maps a bus value to clean or dirty using the environment's CleaningBusAction.
        /// CleanOnZero and CleanOnOne only mark clean, on "0" and "1" respectively. DirtyOnOne
        /// marks "1" dirty and "0" clean, and DirtyOnZero does the reverse. CheckoutTrash marks
        /// clean for any value. Any other value or action leaves the state unchanged; for example,
        /// DirtyOnZero receiving "0" saves IsClean=false.
        /// </summary>
        private void RefreshCleaning(int IDEnvironment, string Value)
        {
            try
            {
                BIGEnvironmentDB env = null;
                bool setStatus = false;
                bool cleanOK = false;
                if (bigQuery.GetEnvironmentByID(IDEnvironment, ref env))
                {
                    switch (env.CleaningBusAction)
                    {
                        case CleanBusAction.cbaCleanOnZero:
                            if (Value == "0")
                            {
                                setStatus = true;
                                cleanOK = true;
                            }
                            break;
                        case CleanBusAction.cbaCleanOnOne:
                            if (Value == "1")
                            {
                                setStatus = true;
                                cleanOK = true;
                            }
                            break;
                        case CleanBusAction.cbaDirtyOnOne:
                            if (Value == "1")
                            {
                                setStatus = true;
                                cleanOK = false;
                            }
                            else if (Value == "0")
                            {
                                setStatus = true;
                                cleanOK = true;
                            }
                            break;
                        case CleanBusAction.cbaDirtyOnZero:
                            if (Value == "1")
                            {
                                setStatus = true;
                                cleanOK = true;
                            }
                            else if (Value == "0")
                            {
                                setStatus = true;
                                cleanOK = false;
                            }
                            break;
                        case CleanBusAction.cbaCheckoutTrash:
                            setStatus = true;
                            cleanOK = true;
                            break;
                    }
                    // With the holder-present option, the change is dropped while any control-box
                    // address with the HolderPID_AccessType2 property holds an assigned value of
                    // "0". Unresolved or unassigned addresses do not block the change.
                    if (env.OptionCleaning == CleanOption.coBusIsHolderPresent)
                    {
                        List<BIGAddressDB> acc = null;
                        if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(IDEnvironment, "HolderPID_AccessType2", DeviceFamily.dfMulttechControlBox, ref acc, true))
                            for (int i = 0; i < acc.Count; i++)
                            {
                                Address add = bigSrv3.UserLoggedTree.Address2Address(acc[i].InstanceGUID, acc[i].Address);
                                if (add != null && add.ValueAssigned && add.Value.ToString() == "0")
                                {
                                    setStatus = false;
                                    break;
                                }
                            }
                    }
                    // The state is saved only when a rule matched and no holder blocked it.
                    // Repeating the same value saves the same state again.
                    if (setStatus)
                    {
                        if (cleanOK)
                            bigLogger.Log(99, "ENVIRONMENT '" + env.NRoom + " (" + env.CustomDescription + ")' CLEAN STATUS SET CLEAR.");
                        else
                            bigLogger.Log(99, "ENVIRONMENT '" + env.NRoom + " (" + env.CustomDescription + ")' CLEAN STATUS SET DIRTY.");
                        env.IsClean = cleanOK;
                        env.SaveRoomState("System");
                    }

                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "RefreshCleaning", e.Message);
            }
        }

        /// <summary>
        /// Applies the rules of RefreshCleaning to MinibarBusAction and IsMinibarOK. FrigoOnZero
        /// and FrigoOnOne only mark OK. NotOkOnOne marks "1" not OK and "0" OK, and NotOkOnZero
        /// does the reverse. CheckoutTrash always marks OK.
        /// </summary>
        private void RefreshFrigobar(int IDEnvironment, string Value)
        {
            try
            {
                BIGEnvironmentDB env = null;
                bool setStatus = false;
                bool okOK = false;
                if (bigQuery.GetEnvironmentByID(IDEnvironment, ref env))
                {
                    switch (env.MinibarBusAction)
                    {
                        case CleanFrigobarBusAction.ffbaFrigoOnZero:
                            if (Value == "0")
                            {
                                setStatus = true;
                                okOK = true;
                            }
                            break;
                        case CleanFrigobarBusAction.ffbaFrigoOnOne:
                            if (Value == "1")
                            {
                                setStatus = true;
                                okOK = true;
                            }
                            break;
                        case CleanFrigobarBusAction.ffbaNotOkOnOne:
                            if (Value == "1")
                            {
                                setStatus = true;
                                okOK = false;
                            }
                            else if (Value == "0")
                            {
                                setStatus = true;
                                okOK = true;
                            }
                            break;
                        case CleanFrigobarBusAction.ffbaNotOkOnZero:
                            if (Value == "1")
                            {
                                setStatus = true;
                                okOK = true;
                            }
                            else if (Value == "0")
                            {
                                setStatus = true;
                                okOK = false;
                            }
                            break;
                        case CleanFrigobarBusAction.ffbaCheckoutTrash:
                            setStatus = true;
                            okOK = true;
                            break;
                    }
                    // The holder check uses the same property and device family as cleaning, so
                    // one holder value "0" can block both states.
                    if (env.OptionMinibar == CleanFrigobarOption.cfoBusIsHolderPresent)
                    {
                        List<BIGAddressDB> acc = null;
                        if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(IDEnvironment, "HolderPID_AccessType2", DeviceFamily.dfMulttechControlBox, ref acc, true))
                            for (int i = 0; i < acc.Count; i++)
                            {
                                Address add = bigSrv3.UserLoggedTree.Address2Address(acc[i].InstanceGUID, acc[i].Address);
                                if (add != null && add.ValueAssigned && add.Value.ToString() == "0")
                                {
                                    setStatus = false;
                                    break;
                                }
                            }
                    }
                    if (setStatus)
                    {
                        if (okOK)
                            bigLogger.Log(99, "ENVIRONMENT '" + env.NRoom + " (" + env.CustomDescription + ")' FRIGOBAR STATUS SET OK.");
                        else
                            bigLogger.Log(99, "ENVIRONMENT '" + env.NRoom + " (" + env.CustomDescription + ")' FRIGOBAR STATUS SET NOT OK.");
                        env.IsMinibarOK = okOK;
                        env.SaveRoomState("System");
                    }

                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "RefreshFrigobar", e.Message);
            }
        }

        /// <summary>
        /// Reads the address from the setting instanceGUID + "_TimeAddress", splits it with
        /// AddressSplit into device and instance GUID, and writes with the given delay. A failed
        /// write is only logged and is not retried.
        /// </summary>
        private void WriteTimeOnBus(int Delay)
        {
            try
            {
                string sAddress = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_TimeAddress", "VALUE");
                if (sAddress != "")
                {
                    long msgID;
                    // The value is the weekday name followed by the time in WelbeRia format. An
                    // empty address setting means this gateway has no time device, and nothing is
                    // written.
                    string timeString = DateTime.Now.DayOfWeek.ToString() + " " + BIG.Static.BIG.GetTimeWelbeRiaFormat(DateTime.Now);
                    bigLogger.Log(99, "DalsaLix - Writing time on gateway " + instanceGUID + ": " + timeString);
                    string sdevice = "";
                    string sInstanceGUID = "";
                    if (BIG.Static.BIG.AddressSplit((string)sAddress, ref sdevice, ref sInstanceGUID))
                    {
                        if (!bigSrv3.Write(sInstanceGUID, sdevice, timeString, Delay, out msgID, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                            bigLogger.Log(99, "DalsaLix - Updating time error on device " + sAddress + "!");
                        else
                            bigLogger.Log(99, "DalsaLix - Time updated on device " + sAddress + "!");
                    }
                    else
                        bigLogger.Log(99, "DalsaLix - Writing time on gateway " + instanceGUID + " error on AddressSplit.");
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "WriteTimeOnBus", e.Message);
            }
        }

        /// <summary>
        /// Writes only when the "_PlantCodeAddress" setting is non-empty and "_PlantCode" is
        /// positive. GetHexStringForPlantCode encodes the value from the code, the instance's
        /// manufacturer system and the target's GatewayDataFormat. When not running as BIG, the
        /// value is plain decimal, so code 42 is written as "42".
        /// </summary>
        private void WritePlantCodeOnBus(int Delay)
        {
            try
            {
                string sAddress = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_PlantCodeAddress", "VALUE");
                if (sAddress != "")
                {
                    int iPlantCode = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_PlantCode", "VALUE");
                    // A plant code of zero or less means nothing is written.
                    if (iPlantCode > 0)
                    {
                        string sdevice = "";
                        string sInstanceGUID = "";
                        if (BIG.Static.BIG.AddressSplit((string)sAddress, ref sdevice, ref sInstanceGUID))
                        {
                            Address add = bigSrv3.UserLoggedTree.Address2Address(sInstanceGUID, sdevice);
                            string dataFormat = "";
                            if (add != null)
                            {
                                dataFormat = add.GatewayDataFormat;
                            }
                            // The data format stays empty when the address does not resolve in the
                            // logged-in tree. The encoding then gets an empty format.
                            string value2WriteOnGateway = BIG.Static.AccessControl.GetHexStringForPlantCode(iPlantCode, bigQuery.GetAccessManufacturerSystemByInstanceGUID(instanceGUID), dataFormat);
                            if (!runningAsBIG)
                                value2WriteOnGateway = iPlantCode.ToString();
                            bigLogger.Log(99, "DalsaLix - Writing plant code on gateway " + instanceGUID + ": " + iPlantCode.ToString() + " (value to write '" + value2WriteOnGateway + "')");
                            long msgID;
                            if (!bigSrv3.Write(sInstanceGUID, sdevice, value2WriteOnGateway, Delay, out msgID, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                                bigLogger.Log(99, "DalsaLix - Updating plant code error on device " + sAddress + "!");
                            else
                                bigLogger.Log(99, "DalsaLix - Plant code updated on device " + sAddress + "!");
                        }
                        else
                            bigLogger.Log(99, "DalsaLix - Writing plant code on gateway " + instanceGUID + " error on AddressSplit.");
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "WritePlantCodeOnBus", e.Message);
            }
        }

        /// <summary>
        /// Follows the same steps as WriteTimeOnBus, using the "_DateAddress" setting and a
        /// date-only string.
        /// </summary>
        private void WriteDateOnBus(int Delay)
        {
            try
            {
                string sAddress = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateAddress", "VALUE");
                if (sAddress != "")
                {
                    long msgID;
                    string dateString = BIG.Static.BIG.GetDateWelbeRiaFormat(DateTime.Now);
                    bigLogger.Log(99, "DalsaLix - Writing date on gateway " + instanceGUID + ": " + dateString);
                    string sdevice = "";
                    string sInstanceGUID = "";
                    if (BIG.Static.BIG.AddressSplit((string)sAddress, ref sdevice, ref sInstanceGUID))
                    {
                        if (!bigSrv3.Write(sInstanceGUID, sdevice, dateString, Delay, out msgID, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                            bigLogger.Log(99, "DalsaLix - Updating date error on device " + sAddress + "!");
                        else
                            bigLogger.Log(99, "DalsaLix - Date updated on device " + sAddress + "!");
                    }
                    else
                        bigLogger.Log(99, "DalsaLix - Writing date on gateway " + instanceGUID + " error on AddressSplit.");
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "WriteDateOnBus", e.Message);
            }
        }

        /// <summary>
        /// Uses the "_ClockAddress" setting and sends date and time together in one write.
        /// </summary>
        private void WriteClockOnBus(int Delay)
        {
            try
            {
                string sAddress = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_ClockAddress", "VALUE");
                if (sAddress != "")
                {
                    long msgID;
                    // The value is the date string, then "|", then the DayOfWeek enum name (such
                    // as "Monday"), a space and the time string.
                    string clockString = BIG.Static.BIG.GetDateWelbeRiaFormat(DateTime.Now) + "|" + DateTime.Now.DayOfWeek.ToString() + " " + BIG.Static.BIG.GetTimeWelbeRiaFormat(DateTime.Now);
                    bigLogger.Log(99, "DalsaLix - Writing clock on gateway " + instanceGUID + ": " + clockString);
                    string sdevice = "";
                    string sInstanceGUID = "";
                    if (BIG.Static.BIG.AddressSplit((string)sAddress, ref sdevice, ref sInstanceGUID))
                    {
                        if (!bigSrv3.Write(sInstanceGUID, sdevice, clockString, Delay, out msgID, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                            bigLogger.Log(99, "DalsaLix - Updating clock error on device " + sAddress + "!");
                        else
                            bigLogger.Log(99, "DalsaLix - Clock updated on device " + sAddress + "!");
                    }
                    else
                        bigLogger.Log(99, "DalsaLix - Writing clock on gateway " + instanceGUID + " error on AddressSplit.");
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "WriteClockOnBus", e.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// An interval equal to the response wait means the timer was armed right after a write. If
        /// that write was the last allowed attempt, the row is deleted before the pass so the pass
        /// loads the next row; with the defaults this happens at Attempts 3 and 5000 ms. Every
        /// other elapse just runs a pass.
        /// </summary>
        private void timerAccessControlFailedBusOperation_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerAccessControlFailedBusOperation.Stop();
                if (timerAccessControlFailedBusOperation.Interval == (WaitAccessControlFailedOperationResponse * 1000) && accessControlFailedBusOperation != null && (accessControlFailedBusOperation.Attempts == MaxSendAccessControlFailedOperationAttempts))
                {
                    accessControlFailedBusOperation.Delete("System");
                    accessControlFailedBusOperation = null;
                }
                this.SendAccessControlFailedOperationOnBus();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerAccessControlFailedBusOperation_Elapsed", ex.Message);
            }
        }

        /// <summary>
        /// Same timeout rule as the access control handler. In addition, the master function is
        /// released when this was the last row of its request.
        /// </summary>
        private void timerOtherFailedBusOperation_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerOtherFailedBusOperation.Stop();
                if ((timerOtherFailedBusOperation.Interval == WaitOtherFailedOperationResponse * 1000) && otherFailedBusOperation != null && (otherFailedBusOperation.Attempts == MaxSendOtherFailedOperationAttempts))
                {
                    if (otherFailedBusOperation.IDMasterFunction > 0)
                    {
                        long msgID;
                        if (Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=" + FailedBusOperation_Kind.foOtherFailedOperationOnBus.GetHashCode().ToString() + " AND RequestGUID='" + BIG.Static.Conversion.StrToSQL(otherFailedBusOperation.RequestGUID) + "';")) == 0)
                        {
                            bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction.ToString(), 30);
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0", 0, "STRING", out msgID, Priority.prLow, "");
                        }
                    }
                    otherFailedBusOperation.Delete("System");
                    otherFailedBusOperation = null;
                }
                this.SendOtherFailedOperationOnBus();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerOtherFailedBusOperation_Elapsed", ex.Message);
            }
        }

        /// <summary>
        /// Stops its own timer, so each start gives a single elapse. It clears the optimization
        /// flag and then runs an access control pass.
        /// </summary>
        private void timerOptimizationAlreadyRunning_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerOptimizationAlreadyRunning.Stop();
                ExecutingAccessControlOptimization = false;
                this.SendAccessControlFailedOperationOnBus();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerOptimizationAlreadyRunning_Elapsed", ex.Message);
            }
        }

        /// <summary>
        /// Each elapse reads the "_DateTimeUpdate" flag and writes date and time only when it is
        /// true. Because the finally block always reschedules, turning the flag on takes effect at
        /// the next period without a restart.
        /// </summary>
        private void timerDateTime_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerDateTime.Stop();
                if (BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateTimeUpdate", "VALUE"))
                {
                    bigLogger.Log(99, instanceGUID + " - timerMasterDateTime_Elapsed: SendDateTimeOnBus");
                    this.SendDateTimePlantCodeOnBus();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerMasterDateTime_Elapsed", ex.Message);
            }
            finally
            {
                // The frequency is in seconds and defaults to 3600. A value of zero or less is
                // replaced by 3600 and written back to the settings.
                int updateFreq = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", 3600);
                if (updateFreq <= 0)
                {
                    updateFreq = 60 * 60; //1h
                    BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", "3600");
                }
                // The frequency is converted to milliseconds, so 900 s becomes 900000 ms. It is
                // reread on every elapse, so a changed setting applies from the next period.
                timerDateTime.Interval = 1000 * updateFreq; //(s*1000=ms)
                timerDateTime.Start();
            }
        }

        /// <summary>
        /// Ticks every 10 s, and the minute guard makes each clock minute do the work once. In that
        /// minute it checks the daily cleaning reset and then the minibar reset. Each is switched
        /// on by its own setting and fires only when the hour and minute match its configured time.
        /// Matching rooms are marked dirty or not OK, saved, and optionally written back to the
        /// bus.
        /// </summary>
        private void timerCleanMiniBar_Elapsed(object sender, ElapsedEventArgs e)
        {
            long msgID = 0;
            try
            {
                // Example: a tick at 07:30:04 does the work and stores 30. Ticks at :14, :24 and
                // so on are skipped until 07:31. If an exception stops the work before the minute
                // is stored, the same minute is retried on the next tick.
                if (lastMinuteCleanMiniBar != DateTime.Now.Minute)
                {
                    timerCleanMiniBar.Stop();
                    if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanDaily", "VALUE", false))
                    {
                        string sTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanTime", "VALUE", "0:00");
                        int iHour = -1;
                        // Splits "H:MM" at the first colon, so "7:30" gives 7 and 30. TryParse
                        // sets 0 when it fails, so an unparsable part matches hour or minute 0. A
                        // value without a colon makes Substring throw, and the catch logs it.
                        int.TryParse(sTime.Substring(0, sTime.IndexOf(':')), out iHour);
                        int iMinute = -1;
                        int.TryParse(sTime.Substring(sTime.IndexOf(':') + 1), out iMinute);
                        if (iHour == DateTime.Now.Hour)
                        {
                            if (iMinute == DateTime.Now.Minute)
                            {
                                // The default 1 is cast into the library enum. Any value other
                                // than InHouse or InResidence leaves getRoomOK false, and no room
                                // is reset.
                                BIG.Static.Enum.CleanFrigobarKind cfk = (BIG.Static.Enum.CleanFrigobarKind)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanActivation", "VALUE", 1);
                                List<BIGEnvironmentDB> roomNumbers = null;
                                bool getRoomOK = false;
                                if (cfk == BIG.Static.Enum.CleanFrigobarKind.InHouse)
                                {
                                    // InHouse selects every bedroom and service room of this
                                    // instance.
                                    getRoomOK = bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + EnvironmentType.etBedroom.GetHashCode().ToString() + " OR TYPE_ENVIRONMENT=" + EnvironmentType.etServiceRoom.GetHashCode().ToString() + ")", ref roomNumbers);
                                }
                                else if (cfk == BIG.Static.Enum.CleanFrigobarKind.InResidence)
                                {
                                    // InResidence selects bedrooms with a reserved customer plus
                                    // all service rooms. UNION merges duplicate rows from bedrooms
                                    // joined more than once. Sorting pads room numbers with zeros
                                    // to four characters, so "12" sorts as "0012" ahead of "101"
                                    // as "0101".
                                    string sQuery = "SELECT * FROM (" +
                                                    " SELECT ENVIRONMENT.* FROM ENVIRONMENT_CUSTOMERS INNER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                    " WHERE ( ENVIRONMENT.INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND " +
                                                    " ENVIRONMENT.TYPE_ENVIRONMENT=" + EnvironmentType.etBedroom.GetHashCode().ToString() + ") AND " +
                                                    " (ENVIRONMENT_CUSTOMERS.STATE='" + EnumToString.ReservationStateAsString(ReservationState.rsReserved) + "')" +
                                                    " UNION " +
                                                    " SELECT * FROM Environment WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND TYPE_ENVIRONMENT=" + EnvironmentType.etServiceRoom.GetHashCode().ToString() +
                                                    ") AS T1 ORDER BY LEFT('0000', CASE WHEN LEN(N_ROOM) < 4 THEN 4-LEN(N_ROOM) ELSE 0 END)+N_ROOM;";
                                    getRoomOK = bigQuery.GetEnvironmentsByQuery(sQuery, ref roomNumbers);
                                }
                                if (getRoomOK)
                                {
                                    for (int i = 0; i < roomNumbers.Count; i++)
                                    {
                                        bigLogger.Log(99, "ENVIRONMENT '" + roomNumbers[i].NRoom + " (" + roomNumbers[i].CustomDescription + ")' CLEAN STATUS SET DIRTY.");
                                        // The daily reset saves with SaveChanges, while the
                                        // bus-driven path saves with SaveRoomState.
                                        roomNumbers[i].IsClean = false;
                                        roomNumbers[i].SaveChanges("System");

                                        // The "CleanBus" setting is read again for each room in
                                        // the loop.
                                        if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanBus", "VALUE", false))
                                        {
                                            // Only the DirtyOn actions have a bus value that means
                                            // dirty. The value written is the one RefreshCleaning
                                            // reads as dirty for that action: "1" for DirtyOnOne
                                            // and "0" for DirtyOnZero.
                                            if (roomNumbers[i].CleaningBusAction == CleanBusAction.cbaDirtyOnOne || roomNumbers[i].CleaningBusAction == CleanBusAction.cbaDirtyOnZero)
                                            {
                                                Address objAdd = bigSrv3.UserLoggedTree.Address2Address(roomNumbers[i].InstanceGUIDCleaning, roomNumbers[i].AddressCleaning);
                                                if (objAdd != null)
                                                {
                                                    if (roomNumbers[i].CleaningBusAction == CleanBusAction.cbaDirtyOnOne)
                                                        objAdd.Write("1", 0, out msgID, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
                                                    else if (roomNumbers[i].CleaningBusAction == CleanBusAction.cbaDirtyOnZero)
                                                        objAdd.Write("0", 0, out msgID, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Runs in the same minute pass whatever the cleaning result. It mirrors the
                    // cleaning steps using the FrigoDaily, FrigoTime, FrigoActivation and FrigoBus
                    // settings.
                    if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoDaily", "VALUE", false))
                    {
                        string sTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoTime", "VALUE", "0:00");
                        int iHour = -1;
                        int.TryParse(sTime.Substring(0, sTime.IndexOf(':')), out iHour);
                        int iMinute = -1;
                        int.TryParse(sTime.Substring(sTime.IndexOf(':') + 1), out iMinute);
                        if (iHour == DateTime.Now.Hour)
                        {
                            if (iMinute == DateTime.Now.Minute)
                            {
                                BIG.Static.Enum.CleanFrigobarKind cfk = (BIG.Static.Enum.CleanFrigobarKind)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoActivation", "VALUE", 1);
                                List<BIGEnvironmentDB> roomNumbers = null;
                                bool getRoomOK = false;
                                if (cfk == BIG.Static.Enum.CleanFrigobarKind.InHouse)
                                {
                                    getRoomOK = bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + EnvironmentType.etBedroom.GetHashCode().ToString() + " OR TYPE_ENVIRONMENT=" + EnvironmentType.etServiceRoom.GetHashCode().ToString() + ")", ref roomNumbers);
                                }
                                else if (cfk == BIG.Static.Enum.CleanFrigobarKind.InResidence)
                                {
                                    string sQuery = "SELECT * FROM (" +
                                                    " SELECT ENVIRONMENT.* FROM ENVIRONMENT_CUSTOMERS INNER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                    " WHERE ( ENVIRONMENT.INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND " +
                                                    " ENVIRONMENT.TYPE_ENVIRONMENT=" + EnvironmentType.etBedroom.GetHashCode().ToString() + ") AND " +
                                                    " (ENVIRONMENT_CUSTOMERS.STATE='" + EnumToString.ReservationStateAsString(ReservationState.rsReserved) + "')" +
                                                    " UNION " +
                                                    " SELECT * FROM Environment WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND TYPE_ENVIRONMENT=" + EnvironmentType.etServiceRoom.GetHashCode().ToString() +
                                                    ") AS T1 ORDER BY LEFT('0000', CASE WHEN LEN(N_ROOM) < 4 THEN 4-LEN(N_ROOM) ELSE 0 END)+N_ROOM;";
                                    getRoomOK = bigQuery.GetEnvironmentsByQuery(sQuery, ref roomNumbers);
                                }
                                if (getRoomOK)
                                {
                                    for (int i = 0; i < roomNumbers.Count; i++)
                                    {
                                        bigLogger.Log(99, "ENVIRONMENT '" + roomNumbers[i].NRoom + " (" + roomNumbers[i].CustomDescription + ")' FRIGOBAR STATUS SET NOT OK.");
                                        roomNumbers[i].IsMinibarOK = false;
                                        roomNumbers[i].SaveChanges("System");
                                        if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoBus", "VALUE", false))
                                        {
                                            // Writes back only for NotOk actions, using the value
                                            // RefreshFrigobar reads as not OK for that action.
                                            if (roomNumbers[i].MinibarBusAction == CleanFrigobarBusAction.ffbaNotOkOnOne || roomNumbers[i].MinibarBusAction == CleanFrigobarBusAction.ffbaNotOkOnZero)
                                            {
                                                Address objAdd = bigSrv3.UserLoggedTree.Address2Address(roomNumbers[i].InstanceGUIDMinibar, roomNumbers[i].AddressMinibar);
                                                if (objAdd != null)
                                                {
                                                    if (roomNumbers[i].MinibarBusAction == CleanFrigobarBusAction.ffbaNotOkOnOne)
                                                        objAdd.Write("1", 0, out msgID, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
                                                    else if (roomNumbers[i].MinibarBusAction == CleanFrigobarBusAction.ffbaNotOkOnZero)
                                                        objAdd.Write("0", 0, out msgID, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The minute is stored only after both checks finish.
                    lastMinuteCleanMiniBar = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "timerCleanMiniBar_Elapsed", ex.Message);
            }
            finally
            {
                // Restarts the timer whether the minute was skipped, handled or failed. In the
                // skip case the timer was never stopped, and starting it again has no effect.
                timerCleanMiniBar.Start();
            }
        }

        /// <summary>
        /// Applies the configured frequency at once, restarting the period from now. It uses the
        /// same default and write-back rule as the elapse handler. If RefreshTimer has not created
        /// the timer, the call throws and only logs.
        /// </summary>
        public void RefreshSendDateTimeOnBusTimer()
        {
            try
            {
                timerDateTime.Stop();
                int updateFreq = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", 3600);
                if (updateFreq <= 0)
                {
                    updateFreq = 60 * 60; //1h
                    BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", "3600");
                }
                timerDateTime.Interval = 1000 * updateFreq; //(s*1000=ms)
                timerDateTime.Start();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "RefreshSendDateTimeOnBusTimer", e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the routing list from the bedrooms and service rooms of this instance. An
        /// environment adds a cleaning entry when AddressCleaning is non-empty and its action is
        /// not None, and a minibar entry under the same rule. The daily-reset timer is paused
        /// during the rebuild and started again in finally, even when the query fails.
        /// </summary>
        public void LoadCleaningFrigobarAddresses()
        {
            try
            {
                if (timerCleanMiniBar != null)
                    timerCleanMiniBar.Stop();
                if (cleaningFrigobarAddresses != null)
                {
                    cleaningFrigobarAddresses.Clear();
                    cleaningFrigobarAddresses = null;
                }
                cleaningFrigobarAddresses = new List<CleanFrigobarAddress>();
                List<BIGEnvironmentDB> environmentsWithMinibar = null;
                // When the query reports failure, the list stays empty and every bus value is
                // ignored until the next load.
                if (bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + EnvironmentType.etBedroom.GetHashCode().ToString() + " OR TYPE_ENVIRONMENT=" + EnvironmentType.etServiceRoom.GetHashCode().ToString() + ")", ref environmentsWithMinibar))
                {
                    for (int i = 0; i < environmentsWithMinibar.Count; i++)
                    {
                        if (environmentsWithMinibar[i].AddressCleaning != "" && environmentsWithMinibar[i].CleaningBusAction != CleanBusAction.cbaNone)
                        {
                            cleaningFrigobarAddresses.Add(new CleanFrigobarAddress(environmentsWithMinibar[i].AddressCleaning, environmentsWithMinibar[i].ID, CleanFrigobarKind.Cleaning));
                        }
                        if (environmentsWithMinibar[i].AddressMinibar != "" && environmentsWithMinibar[i].MinibarBusAction != CleanFrigobarBusAction.ffbaNone)
                        {
                            cleaningFrigobarAddresses.Add(new CleanFrigobarAddress(environmentsWithMinibar[i].AddressMinibar, environmentsWithMinibar[i].ID, CleanFrigobarKind.Frigobar));
                        }
                    }
                    environmentsWithMinibar.Clear();
                }
                environmentsWithMinibar = null;
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadCleaningFrigobarAddresses", e.Message);
            }
            finally
            {
                // The timer is created once with a 10 s interval and a single handler. Later loads
                // reuse it, so the handler is never attached twice.
                if (timerCleanMiniBar == null)
                {
                    timerCleanMiniBar = new System.Timers.Timer();
                    timerCleanMiniBar.Interval = 10000; //milliseconds to wait
                    timerCleanMiniBar.Elapsed += new ElapsedEventHandler(this.timerCleanMiniBar_Elapsed);
                }
                timerCleanMiniBar.Start();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the shared logger, query and server objects. It creates both retry timers and the
        /// optimization timer stopped, with their handlers attached, so no retry pass runs before
        /// Start. It then loads the routing list, which starts the daily-reset timer right away.
        /// The date-time timer is created only by RefreshTimer, and exceptions here are only
        /// logged.
        /// </summary>
        public GatewayUtility(bool RunningAsBIG, string InstanceGUID, ref BIG.Shared.Classes.Logger BigLogger, ref BIGQuery BigQuery, ref BIGServer BIGServer3)
        {
            try
            {
                runningAsBIG = RunningAsBIG;
                instanceGUID = InstanceGUID;
                bigLogger = BigLogger;
                bigQuery = BigQuery;
                bigSrv3 = BIGServer3;
                bigLogger.Log(99, "DalsaLix.GatewayTimer - Create new instance for instanceGUID " + instanceGUID);
                // The interval stays at the System.Timers default of 100 ms until the first send
                // pass sets it.
                timerAccessControlFailedBusOperation = new System.Timers.Timer();
                timerAccessControlFailedBusOperation.Elapsed += new ElapsedEventHandler(timerAccessControlFailedBusOperation_Elapsed);
                timerAccessControlFailedBusOperation.Stop();
                timerOtherFailedBusOperation = new System.Timers.Timer();
                timerOtherFailedBusOperation.Elapsed += new ElapsedEventHandler(timerOtherFailedBusOperation_Elapsed);
                timerOtherFailedBusOperation.Stop();
                timerOptimizationAlreadyRunning = new System.Timers.Timer();
                timerOptimizationAlreadyRunning.Elapsed += new ElapsedEventHandler(timerOptimizationAlreadyRunning_Elapsed);
                timerOptimizationAlreadyRunning.Stop();
                this.LoadCleaningFrigobarAddresses();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, this.GetType().Name, "Constructor", e.Message);
            }
        }
        #endregion
    }
}

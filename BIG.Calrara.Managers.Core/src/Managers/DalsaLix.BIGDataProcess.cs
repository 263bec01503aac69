/*
 * Computes values of a data process over successive time windows and stores them, and holds small
 * helper types for the DalsaLix manager. CreateTimer builds a disabled timer and makes it the
 * shared lock object, and Start enables it and decides whether past windows are still waiting.
 * Each tick works out where the current window ends with AddDateTime, gets a value from
 * CalculateBIGDataProcessInPeriod, inserts it into LOG_DATA_PROCESSED, moves
 * LastProcessedTimeStamp forward and reschedules itself. It fires again after 100 ms while behind,
 * or at the next minute once caught up. OnAddressChanged keeps a provisional TEMP=1 row for the
 * open window, and a realtime tick deletes that row when it writes the final one. Both methods
 * lock the same object, so their database work never interleaves.
 */
using BIG.Database.Classes;
using BIG.Calrara.Libraries.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using DbType = System.Data.DbType;
using R_UM = BIG.Static.Enum.Time_UM;

namespace BIG.Calrara.Managers {
    /// <summary>
    /// Callback signatures that carry an instance GUID, an address and a value, all as strings; the
    /// same pair is declared again in the Libraries namespace below.
    /// </summary>
    public delegate void OnNeedToWriteDelegate(string InstanceGUID, string Address, string Value);
    public delegate void OnNeedToExecCommandDelegate(string InstanceGUID, string Address, string Value);

    public partial class DalsaLix {

        private partial class GatewayUtility {
            /// <summary>
            /// The values are set explicitly to 1 and 2, so casting to int gives those numbers.
            /// </summary>
            private enum CleanFrigobarKind : int {
                Cleaning = 1,
                Frigobar = 2
            }

            /// <summary>
            /// Pairs an address string with an environment id and a kind; the only constructor sets
            /// all three, so the field initializers are always overwritten.
            /// </summary>
            private class CleanFrigobarAddress {
                private string address = "";
                public string Address {
                    get { return address; }
                    set { address = value; }
                }

                private int idEnvironment;
                public int IDEnvironment {
                    get { return idEnvironment; }
                    set { idEnvironment = value; }
                }

                private CleanFrigobarKind kind = CleanFrigobarKind.Cleaning;
                public CleanFrigobarKind Kind {
                    get { return kind; }
                    set { kind = value; }
                }

                /// <summary>
                /// Assigns the backing fields directly, so nothing in the property setters runs
                /// here.
                /// </summary>
                public CleanFrigobarAddress(string Address, int IDEnvironment, CleanFrigobarKind Kind) {
                    this.address = Address;
                    this.idEnvironment = IDEnvironment;
                    this.kind = Kind;
                }
            }

        }

        public enum Messages : int {
            ScenarioStarted = 0,
            ScenarioEnded = 1,
            ScenarioNotFound = 2
        }

        /// <summary>
        /// Starts at 1 rather than 0; IncomingMessageRequestOperation uses Unknown as its starting
        /// value.
        /// </summary>
        private enum ScenarioStatus : int {
            Unknown = 1,
            Started = 2,
            Ended = 3
        }

        /// <summary>
        /// Each timer is identified by an explicit integer; AllTimers is a separate value of its
        /// own, not a combination of the others.
        /// </summary>
        private enum TimerName : int {
            TimerDeleteOldLogs = 1,
            TimerMasterDateTime = 2,
            TimerRestoreFromDB = 3,
            TimerWeeklyPlanning = 4,
            TimerDailyHistoryEMail = 6,
            TimerDataProcess = 7,
            AllTimers = 8
        }

        /// <summary>
        /// Records who sent an incoming message, its media, the requested operation, extra text and
        /// the instance GUID; the constructor does not set status, so it stays Unknown until
        /// assigned.
        /// </summary>
        private class IncomingMessageRequestOperation {
            public string messageSender = "";
            public MediaKind mediakind;
            public IncomingMessageRequestOperationKind operationRequired;
            public string otherInformations = "";
            public string instanceGUID = "";
            public ScenarioStatus status = ScenarioStatus.Unknown;
            public IncomingMessageRequestOperation(MediaKind Kind, string Sender, IncomingMessageRequestOperationKind Operation, string Info, string InstanceGUID) {

                this.mediakind = Kind;
                this.messageSender = Sender;
                this.operationRequired = Operation;
                this.otherInformations = Info;
                this.instanceGUID = InstanceGUID;
            }
        }
    }
}

namespace BIG.Calrara.Libraries.Classes {
    /// <summary>
    /// Handlers receive the data process id; EndedCalculatingOldDataProcess is raised from the
    /// CalculatingOldDataProcess setter with this.id.
    /// </summary>
    public delegate void DataProcessInitialElaborationEndedEventHandler(int DataProcessID);
    public delegate void EndedCalculatingOldDataProcessEventHandler(int DataProcessID);
    public delegate void OnNeedToExecCommandDelegate(string InstanceGUID, string Address, string Value);

    public delegate void OnNeedToWriteDelegate(string InstanceGUID, string Address, string Value);

    /// <summary>
    /// Each member's value equals its length in minutes, so casting to int gives 15, 30 or 60.
    /// </summary>
    public enum TimeForAction : int {
        fifteenMinutes = 15,
        thirtyMinutes = 30,
        sixtyMinutes = 60,
    }
    public partial class BIGDataProcess : BIGDataProcessDB {

        public event DataProcessInitialElaborationEndedEventHandler DataProcessInitialElaborationEnded;
        /// <summary>
        /// Raised only by the setter below, when a realtime process stops working through past
        /// windows.
        /// </summary>
        public event EndedCalculatingOldDataProcessEventHandler EndedCalculatingOldDataProcess;
        /// <summary>
        /// The event fires only on a change from true to false and only for Realtime processes.
        /// Setting false when the flag is already false, or setting it for any other kind, raises
        /// nothing.
        /// </summary>
        public bool CalculatingOldDataProcess {
            set {
                bool oldValue = this.calculatingOldDataProcess;
                this.calculatingOldDataProcess = value;
                if (!this.calculatingOldDataProcess && this.Kind == DataProcessKind.Realtime) {
                    if (this.calculatingOldDataProcess != oldValue) {
                        if (EndedCalculatingOldDataProcess != null) {
                            EndedCalculatingOldDataProcess(this.id);
                        }
                    }
                }
            }
            get {
                return this.calculatingOldDataProcess;
            }
        }
        /// <summary>
        /// Clears the stopping flag, starts the timer if CreateTimer has built one, and then
        /// decides whether the process is behind.
        /// </summary>
        public void Start() {

            this.stopping = false;
            if (this.internalTimer != null) {
                this.internalTimer.Start();
            }

            // Behind means the window after LastProcessedTimeStamp has already ended. Example:
            // Range 15 minutes, last 10:00, now 10:20 gives an end of 10:15, which is before now,
            // so the flag is true.
            this.CalculatingOldDataProcess = AddDateTime(this.LastProcessedTimeStamp) < DateTime.Now;
            this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name +
                " starting: LastProcessedTimeStamp=" + this.LastProcessedTimeStamp +
                ", nextProcessedTimeStamp=" + this.AddDateTime(this.LastProcessedTimeStamp) +
                ", CalculatingOldDataProcess=" + this.CalculatingOldDataProcess.ToString());
        }
        /// <summary>
        /// Setting stopping first keeps a tick that is already running from enabling the timer
        /// again in its finally block.
        /// </summary>
        public void Stop() {
            this.stopping = true;
            if (this.internalTimer != null) {
                this.internalTimer.Stop();
            }
        }
        /// <summary>
        /// Builds a disabled timer that first fires after FirstTimerInterval milliseconds; it only
        /// runs once Start or RefreshTimerInterval enables it.
        /// </summary>
        public void CreateTimer(int FirstTimerInterval) {

            /// use the first timer elapsed to stat .... after the timer interval has to be over when the next process has to be started
            this.internalTimer = new System.Timers.Timer();
            this.internalTimer.Enabled = false;
            this.internalTimer.Interval = FirstTimerInterval;
            // Each tick disables the timer when it begins and re-enables it at the end, so ticks
            // do not overlap even though the timer would otherwise keep repeating.
            this.internalTimer.Elapsed += BIGDataProcessTimerElapsed;

            //since the addrees is the : instance  + variable  we could have more than one data process that need their own var.
            // to be calculated on a same telegram to be arrived
            // this lock lock all data process calculation , not only the one that satisfy the OnAddress Changed (the updatecase since it comes from the same refresh)
            lockCalculateDataProcess = this.internalTimer; // we use the intenal timer because different data processes can lock each other by address
        }

        /// <summary>
        /// Returns the end of the window that begins at Start, Range units later. Example: Range 2
        /// with unit Hour turns 08:30 into 10:30, and Week multiplies Range by 7 days. A unit not
        /// listed returns DateTime.MaxValue, which the tick never reaches, so nothing is
        /// calculated.
        /// </summary>
        private DateTime AddDateTime(DateTime Start) {
            DateTime dt = DateTime.MaxValue;
            switch (this.RangeUM) {
                case R_UM.Minute:
                    dt = Start.AddMinutes(this.Range);
                    break;
                case R_UM.Hour:
                    dt = Start.AddHours(this.Range);
                    break;
                case R_UM.Day:
                    dt = Start.AddDays(this.Range);
                    break;
                case R_UM.Week:
                    dt = Start.AddDays(this.Range * 7);
                    break;
                case R_UM.Month:
                    dt = Start.AddMonths(this.Range);
                    break;
                case R_UM.Year:
                    dt = Start.AddYears(this.Range);
                    break;
                case R_UM.EveryDay:
                    // EveryDay ignores Range and picks the next Time-of-day strictly after Start,
                    // dropping seconds. Example: Time 06:00 with Start 05:30 gives 06:00 the same
                    // day; with Start exactly 06:00 it gives 06:00 the next day.
                    if (this.Time.TimeOfDay.TotalMilliseconds <= Start.TimeOfDay.TotalMilliseconds) {
                        dt = new DateTime(Start.AddDays(1).Year, Start.AddDays(1).Month, Start.AddDays(1).Day, this.Time.Hour, this.Time.Minute, 0);
                    }
                    else {
                        dt = new DateTime(Start.Year, Start.Month, Start.Day, this.Time.Hour, this.Time.Minute, 0);

                    }
                    break;
            }

            return dt;

        }
        /// <summary>
        /// Runs one aggregate query over the window from startDate up to endDate and returns the
        /// result as text with a dot as the decimal separator. It returns "" when there is no value
        /// and no earlier value to reuse, and passes any database exception on to the caller.
        /// </summary>
        private string CalculateBIGDataProcessInPeriod(DateTime startDate, DateTime endDate) {
            /// init value
            string fValue = "";
            SqlCommand command = new SqlCommand();
            this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " start calculating in [" + startDate + ", " + endDate + "]");
            try {

                // Defaults for a telegram source: rows of LOG_TELEGRAMS filtered by the
                // @InstanceGUID and @Address parameters, with STATE converted to float.
                string table = "LOG_TELEGRAMS";
                string valueColumn = "CONVERT(FLOAT,[STATE])"; //it was NUMERIC without CONVERT!
                string numericCheckColumn = "[STATE]";
                string orderByColumnStart = "LOG_DATETIME";
                string orderByColumnEnd = "LOG_DATETIME";
                string sqlWhere = "INSTANCEGUID=@InstanceGUID AND ADDRESS=@Address";
                string orderByColumn = "LOG_DATETIME";
                string sqlDifference = "MAX(CONVERT(FLOAT, TNEXT.[STATE])) - MAX(CONVERT(FLOAT, tPREV.[STATE]))";
                // A DataProcess source reads rows that another process, ID_Object, has stored.
                // Commas become dots before conversion, so "3,5" reads as 3.5, and a row counts
                // only if StartProcess >= start and EndProcess < end.
                if (this.ObjectKind == DataProcessObjectKind.DataProcess) {
                    table = "LOG_DATA_PROCESSED";
                    valueColumn = "CONVERT(FLOAT,REPLACE([VALUE],',','.'))";
                    numericCheckColumn = "REPLACE([VALUE],',','.')";
                    orderByColumnStart = "StartProcess";
                    orderByColumnEnd = "EndProcess";
                    sqlWhere = "ID_DataProcess=" + this.ID_Object;
                    orderByColumn = "ID";
                    sqlDifference = "MAX(CONVERT(FLOAT,REPLACE(tPrev.[VALUE],',','.'))) - MAX(CONVERT(FLOAT,REPLACE(tNext.[VALUE],',','.')))";
                }
                string function = "";
                // First, Last and Difference all map to TOP 1; First and Last differ only by the
                // ORDER BY added below, and Difference uses its own query instead.
                switch (this.ProcessFunction) {
                    case DataProcess_Function.Average:
                        function = "AVG(" + valueColumn + ")";
                        break;
                    case DataProcess_Function.Max:
                        function = "MAX(" + valueColumn + ")";
                        break;
                    case DataProcess_Function.Min:
                        function = "MIN(" + valueColumn + ")";
                        break;
                    case DataProcess_Function.Sum:
                        function = "SUM(" + valueColumn + ")";
                        break;
                    case DataProcess_Function.Range:
                        function = "(MAX(" + valueColumn + ") - MIN(" + valueColumn + "))";
                        break;
                    case DataProcess_Function.First:
                        function = "TOP 1 " + valueColumn;
                        break;
                    case DataProcess_Function.Last:
                        function = "TOP 1 " + valueColumn;
                        break;
                    case DataProcess_Function.Difference:
                        function = "TOP 1 " + valueColumn;
                        break;
                }
                command.Connection = this.connection;
                command.CommandTimeout = 60;
                command.CommandType = CommandType.Text;
                // Both parameters are added every time, and null becomes ""; the DataProcess
                // filter puts the id into the text and does not use them.
                command.Parameters.AddWithValue("@InstanceGUID", this.InstanceGUID ?? "");
                command.Parameters.AddWithValue("@Address", this.Address ?? "");
                // Opens the shared connection if needed; the timer tick closes it again in its
                // finally block.
                if (this.connection.State != ConnectionState.Open) {
                    this.connection.Open();
                }

                string tempString = "-";
                // Example for Sum over telegrams: SELECT SUM(CONVERT(FLOAT,[STATE])) AS FloatState
                // FROM [LOG_TELEGRAMS] WHERE ISNUMERIC([STATE])=1 AND INSTANCEGUID=@InstanceGUID
                // AND ADDRESS=@Address AND [LOG_DATETIME]>=start AND [LOG_DATETIME]<end. The
                // ISNUMERIC check keeps non-numeric states out of the conversion.
                if (this.ProcessFunction != DataProcess_Function.Difference) {
                    tempString = "SELECT " +
                        function +
                        " AS FloatState FROM [" + table +
                        "] WHERE ISNUMERIC(" + numericCheckColumn + ")=1 AND " +
                        sqlWhere + " AND [" + orderByColumnStart +
                        "]>=" + Conversion.DateTimeToSQL(startDate) +
                        " AND [" + orderByColumnEnd + "]<" + Conversion.DateTimeToSQL(endDate);
                    // TOP 1 with DESC gives the latest row in the window and ASC gives the
                    // earliest, ordered by LOG_DATETIME for telegrams or by ID for processed rows.
                    if (this.ProcessFunction == DataProcess_Function.Last) {
                        tempString += " ORDER BY " + orderByColumn + " DESC";
                    }
                    else if (this.ProcessFunction == DataProcess_Function.First) {
                        tempString += " ORDER BY " + orderByColumn + " ASC";
                    }
                }
                else {
                    // Difference for telegrams compares the newest state logged at or before
                    // endDate with the newest at or before startDate. Each subquery groups by
                    // state and takes the state whose latest time is newest. Example: 120 and 100
                    // give 20. With no row before startDate the LEFT JOIN yields NULL, which ends
                    // as "".
                    if (this.ObjectKind == DataProcessObjectKind.Telegram) {
                        tempString = @"SELECT ABS(" + sqlDifference + @")  FROM 
                                    (SELECT TOP 1 STATE, MAX(LOG_DATETIME) AS LOG_DATETIME, [ADDRESS] FROM LOG_TELEGRAMS 
                                        WHERE [INSTANCEGUID] = @InstanceGUID
                                            AND [ADDRESS] = @Address 
                                            AND LOG_DATETIME <= " + Conversion.DateTimeToSQL(endDate) + @"
                                            GROUP BY STATE, [ADDRESS] 
                                                             order by LOG_DATETIME desc) AS TNEXT 
                                     LEFT JOIN (SELECT TOP 1 STATE, MAX(LOG_DATETIME) AS LOG_dATETIME, [ADDRESS] FROM LOG_TELEGRAMS                                         WHERE[INSTANCEGUID] = @InstanceGUID
                                             AND[ADDRESS] = @Address 
                                             AND LOG_DATETIME<=" + Conversion.DateTimeToSQL(startDate) + @"
                                             GROUP BY STATE,[ADDRESS] 
                                                         order by LOG_DATETIME desc) AS TPREV ON TNEXT.ADDRESS = TPREV.ADDRESS";
                    }
                    else if (this.ObjectKind == DataProcessObjectKind.DataProcess) {
                        // Difference for a DataProcess source pairs rows of ID_Object that have
                        // this process's Range and Range_UM. tPrev holds rows starting at or
                        // before startDate and tNext rows starting before endDate, and the
                        // absolute difference of the two maxima is returned.
                        tempString = "SELECT ABS(" + sqlDifference +
                            ") FROM [LOG_DATA_PROCESSED] tPrev LEFT OUTER JOIN [LOG_DATA_PROCESSED] tNext" +
                            " ON tNext.[ID_DataProcess]=tPrev.[ID_DataProcess] AND " +
                            " tNext.[Range]=tPrev.[Range] AND tNext.[Range_UM]=tPrev.[Range_UM]  AND" +
                            " tNext.StartProcess<" + Conversion.DateTimeToSQL(endDate) +
                            " WHERE tPrev.ID_DataProcess=" + this.ID_Object.ToString() + " AND tPrev.Range=" + this.Range.ToString() +
                            " AND tPrev.Range_UM=" + ((int)this.RangeUM).ToString() + " AND tPrev.StartProcess<=" + Conversion.DateTimeToSQL(startDate) + ";";
                    }

                }
                if (tempString != "") {
                    this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " from " + startDate + " to " + endDate + " with query -> " + tempString);
                    command.CommandText = tempString;
                    double dRet = 0.0;

                    // ExecuteScalar returns null when there are no rows and DBNull when the
                    // aggregate is NULL. DBNull's ToString is "", so TryParse fails and fValue
                    // stays "". A number is rounded to 5 places, so 12.3456789 becomes 12.34568,
                    // and any culture comma is turned into a dot.
                    object ret = command.ExecuteScalar();
                    if (ret != null) {
                        if (double.TryParse(ret.ToString(), out dRet)) {
                            fValue = Math.Round(dRet, 5).ToString().Replace(",", ".");
                        }
                        else {
                            // A value that does not parse as a double is kept as text, with commas
                            // replaced.
                            fValue = ret.ToString().Replace(",", ".");
                        }
                    }
                    else {
                        fValue = "";
                    }
                }

                //empty value -- we could repeat elaboration or we could repeat the last one..
                if (fValue == "" && !this.RepeatElaborationWithoutValue) {
                    // With RepeatElaborationWithoutValue off, an empty window reuses the newest
                    // non-empty value stored for this process (this.ID, not ID_Object). TEMP rows
                    // are not excluded here, so a provisional value can be picked; the result is
                    // "" only when no earlier value exists.
                    command.CommandText = "SELECT TOP 1 [Value] FROM [LOG_DATA_PROCESSED] WHERE [ID_DataProcess]=" + this.ID + " AND ISNULL([Value],'')<>'' ORDER BY [StartProcess] DESC";
                    object ret = command.ExecuteScalar();
                    if (ret != null) {
                        fValue = ret.ToString();
                    }
                }
                this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " from " + startDate + " to " + endDate + " value -> " + fValue);
            }
            catch (Exception) {
                throw;
            }
            return fValue;

        }

        /// <summary>
        /// Limits recalculations. Example: with a limit of 5, last consideration at 10:00 and now
        /// 10:04 it returns false, and at 10:05 true. The tick resets
        /// lastAddressReceivedAndconsidered to the window start, so right after a window closes the
        /// wait is counted from that start.
        /// </summary>
        private bool ConsiderRealTimeAddress() {

            //we consider the value calculate it if there are at least MinuteLimitRealTimeAddress minutes from last calculation
            DateTime dtNow = DateTime.Now;

            // calculate time first 
            TimeSpan difffromLast = (dtNow - this.lastAddressReceivedAndconsidered);

            return (difffromLast.TotalMinutes >= this.MinuteLimitRealTimeAddress);

        }

        /// <summary>
        /// Keeps a provisional value for the open window, from LastProcessedTimeStamp to now. It
        /// does nothing while past windows are still being worked through, and it waits for the
        /// lock a tick may hold.
        /// </summary>
        public void OnAddressChanged() {
            SqlCommand command = new SqlCommand();
            this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " OnAddressChanged started...");
            try {
                if (!this.calculatingOldDataProcess) {

                    /// one by one only the calculations
                    lock (this.lockCalculateDataProcess) {
                        //from LastProcessedTimeStamp TO DateTime.Now

                        if (this.ConsiderRealTimeAddress()) {

                            // The reuse of the last value in CalculateBIGDataProcessInPeriod
                            // applies here too. The consideration time is reset even when the
                            // value is empty, so the next attempt waits the full limit again.
                            string calculatedValueFromLastProcessedTimeStampTOSysDateTime = this.CalculateBIGDataProcessInPeriod(this.LastProcessedTimeStamp, DateTime.Now);
                            this.lastAddressReceivedAndconsidered = DateTime.Now;
                            if (calculatedValueFromLastProcessedTimeStampTOSysDateTime != "") {

                                command.Connection = this.connection;
                                command.CommandTimeout = 60;
                                command.CommandType = CommandType.Text;

                                // Looks for the TEMP row of the current window. If no row exists,
                                // ExecuteScalar returns null and Convert.ToInt32 turns it into 0,
                                // which leads to the INSERT path.
                                command.CommandText = @"SELECT ISNULL(ID,0) FROM LOG_DATA_PROCESSED WHERE TEMP = 1 AND ID_DataProcess = " + this.ID + " AND StartProcess = " + Conversion.DateTimeToSQL(this.LastProcessedTimeStamp);
                                int idDataProcessed = Convert.ToInt32(command.ExecuteScalar());

                                // Updating keeps a single TEMP row per window and stretches its
                                // EndProcess to the current time.
                                if (idDataProcessed > 0) {
                                    //UPDATE 
                                    command.CommandText = @"UPDATE LOG_DATA_PROCESSED SET [Value] = '" + Conversion.StrToSQL(calculatedValueFromLastProcessedTimeStampTOSysDateTime)
                                        + "', [StartProcess]=" + Conversion.DateTimeToSQL(this.LastProcessedTimeStamp)
                                        + ", [EndProcess]=" + Conversion.DateTimeToSQL(DateTime.Now) + "  WHERE ID = " + idDataProcessed;
                                    command.ExecuteNonQuery();
                                }
                                else {
                                    //INSERT

                                    command.CommandText = @"INSERT INTO [LOG_DATA_PROCESSED] ([ID_DataProcess],[Name],[StartProcess],[EndProcess],[Value],[USERNAME],[TIMESTAMP],[Range],[Range_UM], [temp]) VALUES (" +
                                        this.ID + ",'" + Conversion.StrToSQL(this.Name) + "'," +
                                        Conversion.DateTimeToSQL(this.LastProcessedTimeStamp) + "," +
                                        Conversion.DateTimeToSQL(DateTime.Now) + ",'" +
                                        Conversion.StrToSQL(calculatedValueFromLastProcessedTimeStampTOSysDateTime) + "','System', GETDATE()," + this.Range + "," + ((int)this.RangeUM).ToString() + ", 1);";
                                    command.ExecuteNonQuery();
                                }

                                // The row inserted just above has temp = 1, so a realtime tick
                                // deletes it once it writes the final row for that window.
                                long updateCase = 0;
                                // Publishes "id|start timestamp|value" as a string on the reserved
                                // address of a fixed instance; updateCase is not read afterwards.
                                this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED",
                                    this.ID + "|" +
                                    BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.LastProcessedTimeStamp, false) + "|" + calculatedValueFromLastProcessedTimeStampTOSysDateTime, 0, "STRING", out updateCase);

                                // For the output variable, telegram rows of the second fixed
                                // instance are deleted when their ID is above the first row logged
                                // after the window start. That first row stays, and Refresh then
                                // writes the new value.
                                if (this.OutputVariable != "") {

                                    command.Parameters.AddWithValue("@OutputVariable", this.OutputVariable ?? "");
                                    command.CommandText = @"DELETE FROM [LOG_TELEGRAMS] WHERE ID > " +
                                        "(SELECT TOP 1 ID FROM LOG_TELEGRAMS WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND  ADDRESS = @OutputVariable AND LOG_DATETIME > " + Conversion.DateTimeToSQL(this.LastProcessedTimeStamp) + " ORDER BY ID) AND  INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND  ADDRESS = @OutputVariable";
                                    command.ExecuteNonQuery();
                                    this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " OnAddressChanged started: refresh " + this.OutputVariable + " with value+" + calculatedValueFromLastProcessedTimeStampTOSysDateTime + "| query=" + command.CommandText);

                                    this.bigSrv3.Refresh("22222222-2222-2222-2222-222222222222", this.OutputVariable,
                                      calculatedValueFromLastProcessedTimeStampTOSysDateTime, 0, "FLOAT", out updateCase);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Exceptions are only logged, so callers never see a failure from this method.
                this.bigLogger.Log(LogTags.EXCEPTION, this.GetType().Name, "OnAddressChanged", ex.Message);
            }
        }

        //timer action
        private void BIGDataProcessTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // Disabling the timer first means a slow window cannot start a second tick; the
            // finally block decides whether to enable it again.
            this.internalTimer.Enabled = false;

            /// calculate first the next one
            DateTime datetimeToCalculate = AddDateTime(this.LastProcessedTimeStamp);

            SqlCommand command = new SqlCommand();
            string valueValue = "";

            // this is for data processed.
            // if between the datetimeToCalculate + exceptionForFromSchedulingEventsFor now  elapse the we consider the calculation a simulation and we do not update the variable
            // send data log calculated in an output address
            int exceptionForFromSchedulingEventsFor = 2;
            // Grace minutes before a window may be closed: 2 for telegram sources, 15 for
            // DataProcess sources, and 0 for EveryDay whatever the source. Example: end 10:15 with
            // 2 grace minutes is calculated at 10:17 or later.
            if (this.ObjectKind == DataProcessObjectKind.DataProcess) {
                exceptionForFromSchedulingEventsFor = 15;
            }
            if (this.RangeUM == R_UM.EveryDay) {
                exceptionForFromSchedulingEventsFor = 0;
            }

            bool exceptionHappened = false;
            bool insterted = false;
            // Uses the same lock as OnAddressChanged, so a provisional update cannot run between
            // the delete and the insert below.
            lock (this.lockCalculateDataProcess) {
            try {
                // no dispose
                command.Connection = this.connection;
                command.CommandTimeout = 60;
                command.CommandType = CommandType.Text;
                DateTime dtNow = DateTime.Now;
                dtNow = dtNow.AddMinutes(exceptionForFromSchedulingEventsFor * -1);
                // Calculates only once the current time minus the grace minutes has reached the
                // window end; otherwise the tick just reschedules.
                if (dtNow.CompareTo(datetimeToCalculate) >= 0) {


                    valueValue = this.CalculateBIGDataProcessInPeriod(this.LastProcessedTimeStamp, datetimeToCalculate);
                    if (valueValue != "") {
                        // For realtime processes all TEMP rows of this process are removed before
                        // the final value is stored.
                        if (this.Kind == DataProcessKind.Realtime) {
                            command.CommandText = "DELETE FROM LOG_DATA_PROCESSED WHERE TEMP = 1 AND ID_DataProcess = " + this.ID;
                            this.bigLogger.Log(LogTags.TEST, command.CommandText);
                            command.ExecuteNonQuery();
                        }

                        // The final row has temp = 0 and spans LastProcessedTimeStamp to the
                        // window end; LastProcessedTimeStamp then moves to that end.
                        command.CommandText = @"INSERT INTO [LOG_DATA_PROCESSED] ([ID_DataProcess],[Name],[StartProcess],[EndProcess],[Value],[USERNAME],[TIMESTAMP],[Range],[Range_UM], [temp]) VALUES (" +
                            this.ID + ",'" + Conversion.StrToSQL(this.Name) + "'," +
                            Conversion.DateTimeToSQL(this.LastProcessedTimeStamp) + "," +
                            Conversion.DateTimeToSQL(datetimeToCalculate) + ",'" +
                            Conversion.StrToSQL(valueValue) + "','System', GETDATE()," + this.Range + "," + ((int)this.RangeUM).ToString() + ", 0);";
                        this.bigLogger.Log(LogTags.TEST, command.CommandText);
                        command.ExecuteNonQuery();

                        //finally update the dataprocess
                        this.LastProcessedTimeStamp = datetimeToCalculate;

                        // Publishing in the finally block happens only when this flag is set and
                        // no exception occurred.
                        insterted = true;

                    }
                    else if (valueValue == "" && !this.RepeatElaborationWithoutValue) {
                        // Reaching this line means no earlier value could be reused, and the empty
                        // window is skipped. With RepeatElaborationWithoutValue on, the timestamp
                        // stays put and the same window is tried again on the next tick.
                        this.LastProcessedTimeStamp = datetimeToCalculate;
                    }

                    // Restarts the throttle of OnAddressChanged from the new window start, or from
                    // the unchanged start when nothing moved.
                    this.lastAddressReceivedAndconsidered = this.LastProcessedTimeStamp;
                }
            }
            catch (Exception exc) {
                // If the exception came before the timestamp update, the same window is retried;
                // the failing SQL text goes into the log.
                exceptionHappened = true;
                this.bigLogger.Log(LogTags.EXCEPTION, this.GetType().Name, "BIGDataProcessTimerElapsed (command.CommandText = \"" + command.CommandText + "\")", exc.Message);
            }
            finally {

                // Treats the process as caught up once the window just handled became closable
                // (its end plus the grace minutes) less than 5 minutes ago. A window ending in the
                // future also counts, since the difference is then negative. Only this branch
                // clears CalculatingOldDataProcess and publishes the value through Refresh.
                if ((DateTime.Now - datetimeToCalculate).TotalMinutes < exceptionForFromSchedulingEventsFor + 5) {
                    // Setting the flag to false here can raise EndedCalculatingOldDataProcess if
                    // it was true before.
                    this.CalculatingOldDataProcess = false;
                    if (!exceptionHappened) {

                        if (insterted) {

                            long updateCase = 0;
                            this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DATA_PROCESSED",
                                this.ID + "|" + 
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.LastProcessedTimeStamp, false) + "|" + valueValue, 0, "STRING", out updateCase);

                            if (this.OutputVariable != "") {
                                // OldData processes write the output variable on the first fixed
                                // instance directly. Other kinds remove the later telegram rows
                                // first and then refresh on the second instance, as
                                // OnAddressChanged does.
                                if (this.Kind == DataProcessKind.OldData) {
                                    this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                        this.OutputVariable,
                                        valueValue, 0, "FLOAT", out updateCase);
                                }
                                else {
                                    // Only @OutputVariable is added to this command's parameters
                                    // on this branch, so the name is not added twice.
                                    command.Parameters.AddWithValue("@OutputVariable", this.OutputVariable ?? "");
                                    command.CommandText = @"DELETE FROM [LOG_TELEGRAMS] WHERE ID > " +
                                        "(SELECT TOP 1 ID FROM LOG_TELEGRAMS WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND  ADDRESS = @OutputVariable " +
                                        "AND LOG_DATETIME > " + Conversion.DateTimeToSQL(this.LastProcessedTimeStamp) +
                                        " ORDER BY ID) " +
                                        "AND  INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND ADDRESS = @OutputVariable";
                                    this.bigLogger.Log(LogTags.TEST, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " remove previous in log_telegrams" + command.CommandText);
                                    command.ExecuteNonQuery();
                                    this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " BIGDataProcessTimerElapsed started: refresh " + this.OutputVariable + " with value+" + valueValue);

                                    this.bigSrv3.Refresh("22222222-2222-2222-2222-222222222222", this.OutputVariable,
                                        valueValue, 0, "FLOAT", out updateCase);

                                }

                            }
                        }
                    }
                    // Aligns the next tick with the next minute boundary. Example: at second 42
                    // the interval is 18000 ms, and at second 0 it is 60000 ms.
                    this.internalTimer.Interval = ((60 - DateTime.Now.Second) * 1000);
                }
                else {
                    /// update bigDataProcess to CalculatingOldDataProcess state
                    this.CalculatingOldDataProcess = true;
                    // While behind, a realtime process does not refresh live values; it logs each
                    // value as a telegram row stamped with the new LastProcessedTimeStamp. The
                    // INSERT ... SELECT adds one row per ADDRESSES row that also joins TREENODES
                    // and GATEWAYS, so an address with no tree node or gateway adds none.
                    if (this.OutputVariable != "" && !exceptionHappened && insterted && this.Kind == DataProcessKind.Realtime) {
                        command.Parameters.AddWithValue("@Value", valueValue ?? "");
                        command.Parameters.AddWithValue("@OutputVariable", this.OutputVariable ?? "");
                        command.CommandText = @"INSERT INTO [LOG_TELEGRAMS] ([ADDRESS]
                                              ,[DESCRIPTION_ADDRESS]
                                              ,[INSTANCEGUID]
                                              ,[DESCRIPTION_GATEWAY]
                                              ,[STATE]
                                              ,[LOG_DATETIME]
                                              ,[UPDATECASE]
                                              ,[DESCRIPTION_ADDRESS_FULL]                                              
                                              ,[ID_DEVICE_KIND]
                                              ,[USERNAME]
                                              ,[TIMESTAMP]
                                              ,[ManualInserted]
                                              ,[IDUSER])  
                                            SELECT ADDRESSES.ADDRESS, ADDRESSES.NAME, ADDRESSES.INSTANCEGUID, GATEWAYS.[DESCRIPTION],
                                            @Value, " + Conversion.DateTimeToSQL(this.LastProcessedTimeStamp) + @", 1, TREENODES.[FULL_NAME], ADDRESSES.ID_DEVICE_KIND, 'OMNIA', GETDATE(), 0, -1 FROM ADDRESSES
                                            INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID
                                            INNER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = ADDRESSES.INSTANCEGUID
                                            WHERE ADDRESSES.ADDRESS = @OutputVariable";
                        this.bigLogger.Log(LogTags.TEXT, "BIGDataProcessTimerElapsed: dataprocess " + this.Name + " BIGDataProcessTimerElapsed: insert old calculated value:" + command.CommandText);
                        command.ExecuteNonQuery();
                    }

                    // Still behind, so fire again after 100 ms. Old windows are then processed
                    // back to back until the caught-up check above succeeds.
                    this.internalTimer.Interval = 100;
                }


                // Stop sets stopping, so a tick finishing after Stop leaves the timer off.
                if (!this.stopping) {
                    this.internalTimer.Enabled = true;
                }
                // Closes the connection after every tick; CalculateBIGDataProcessInPeriod opens it
                // again when needed, while OnAddressChanged leaves it open.
                if (this.connection != null) {
                    if (this.connection.State != ConnectionState.Closed) {
                        this.connection.Close();
                    }
                }
            }
            }

        }
        /// <summary>
        /// Reschedules the timer to fire exactly when the current window ends, without the grace
        /// minutes. Example: end 10:15 with 2 grace minutes fires at 10:15. That tick calculates
        /// nothing, counts as caught up, and polls each minute until 10:17.
        /// </summary>
        public void RefreshTimerInterval() {


            /// calculate first the next one
            this.internalTimer.Enabled = false;
            DateTime datetimeToCalculate = AddDateTime(this.LastProcessedTimeStamp);



            if (DateTime.Now.CompareTo(datetimeToCalculate) < 0) {
                // The interval is capped at int.MaxValue milliseconds, about 24.8 days, which is
                // the largest interval System.Timers.Timer accepts.
                this.internalTimer.Interval = Math.Min((datetimeToCalculate - DateTime.Now).TotalMilliseconds, int.MaxValue);
            }
            else {
                //it will be activate in 1 second!
                this.internalTimer.Interval = 1000;
            }

            // The timer is left disabled after Stop, as at the end of a tick.
            if (!this.stopping) {
                this.internalTimer.Enabled = true;
            }
        }
    }
}

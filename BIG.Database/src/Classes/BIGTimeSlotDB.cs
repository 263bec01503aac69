/*
 * Holds one time-slot definition and writes it to the TIME_SLOTS table. The definition has an
 * optional hourly grid (BIG24TimeSlotDB) and up to eight day-and-time windows (BIG1TimeSlotDB).
 * IsCurrentStateChanged and IsDateTimeInTimeSlot both test a moment against the windows and the
 * grid by weekday and time, in opposite order. Only IsCurrentStateChanged keeps its result, in
 * currentState and lastState, between calls. SaveChanges first saves the grid and every window so
 * their IDs can be written into this row's ID_24TIMESLOT and ID_1TIMESLOT_1..8 columns, then
 * inserts or updates the row depending on whether iID is -1. The previous_* fields hold a snapshot
 * so trace notes can list what changed since the last save.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach this class only
    /// through IBIGTimeSlotDB.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.ComVisible(true)]
    public class BIGTimeSlotDB : BIG.Database.Classes.BIGAbstractClassDB, IBIGTimeSlotDB
    {
        #region "Getter/Setter"

        private string name = "";
        /// <summary>
        /// Every assignment passes through DelphiValueToString, so the stored text may differ from
        /// what the caller passed.
        /// </summary>
        public String Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string instanceGUID = "";
        /// <summary>
        /// Converted through DelphiValueToString on every assignment, like Name.
        /// </summary>
        public String InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        private BIG.Static.Enum.TimeSlotKind kind;
        /// <summary>
        /// Saved as its integer value in the KIND column.
        /// </summary>
        public BIG.Static.Enum.TimeSlotKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private bool isDefault = false;
        /// <summary>
        /// Saved into IS_DEFAULT as the text of bool.ToString(), that is 'True' or 'False'.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
            }
        }

        /// <summary>
        /// Optional hourly grid; when it is null, SaveChanges writes NULL to ID_24TIMESLOT and the
        /// grid checks are skipped.
        /// </summary>
        private BIG24TimeSlotDB timeSlot24 = null;
        public BIG24TimeSlotDB TimeSlot24
        {
            get { return timeSlot24; }
            set
            {
                // Replacing the grid resets lastState to tssUnknown, so the next
                // IsCurrentStateChanged compares against no earlier state.
                timeSlot24 = value; lastState = BIG.Static.Enum.TimeSlotState.tssUnknown;
            }
        }

        /// <summary>
        /// At most eight windows, matching the eight ID_1TIMESLOT_n columns; list position decides
        /// which column each window's ID is saved in.
        /// </summary>
        private List<BIG1TimeSlotDB> timeSlots_1 = new List<BIG1TimeSlotDB>();
        public List<BIG1TimeSlotDB> TimeSlots1
        {
            get { return timeSlots_1; }
            // Replacing the list resets lastState in the same way as the TimeSlot24 setter.
            set { timeSlots_1 = value; lastState = BIG.Static.Enum.TimeSlotState.tssUnknown; }
        }

        /// <summary>
        /// Returns null instead of throwing when the list is null or Index is at or past Count.
        /// </summary>
        public BIG1TimeSlotDB GetTimeSlots1(int Index)
        {
            if ((timeSlots_1 != null) && (Index < timeSlots_1.Count))
                return timeSlots_1[Index];
            else
                return null;
        }

        /// <summary>
        /// A null list counts as empty.
        /// </summary>
        public int TimeSlots1Count()
        {
            if (timeSlots_1 != null)
                return timeSlots_1.Count;
            else
                return 0;
        }

        /// <summary>
        /// Builds an empty grid that shares this object's logger, connection string and trace flag.
        /// It assigns the field directly, so lastState keeps its value.
        /// </summary>
        public bool CreateNewTimeSlot24()
        {
            timeSlot24 = new BIG24TimeSlotDB(ref bigLogger, connectionString, traceActive);
            return true;
        }

        /// <summary>
        /// Adds a blank window that shares this object's logger and settings. It returns false and
        /// adds nothing when eight windows already exist; a null list is recreated and takes the
        /// first window.
        /// </summary>
        public bool AddNewTimeSlot1()
        {
            bool result = true;
            if (timeSlots_1 != null)
            {
                if (timeSlots_1.Count < 8)
                    timeSlots_1.Add(new BIG1TimeSlotDB(ref bigLogger, connectionString, traceActive));
                else result = false;
            }
            else
            {
                timeSlots_1 = new List<BIG1TimeSlotDB>();
                timeSlots_1.Add(new BIG1TimeSlotDB(ref bigLogger, connectionString, traceActive));
            }
            return result;
        }

        /// <summary>
        /// Same eight-window limit as AddNewTimeSlot1, but stores the caller's window object as
        /// passed.
        /// </summary>
        public bool AddTimeSlot1(BIG.Database.Classes.BIG1TimeSlotDB TimeSlot1)
        {
            bool result = true;
            if (timeSlots_1 != null)
            {
                if (timeSlots_1.Count < 8)
                    timeSlots_1.Add(TimeSlot1);
                else result = false;
            }
            else
            {
                timeSlots_1 = new List<BIG1TimeSlotDB>();
                timeSlots_1.Add(TimeSlot1);
            }
            return result;
        }

        /// <summary>
        /// Removes windows whose ID equals TimeSlotID and returns true in every case, including no
        /// match or a null list.
        /// </summary>
        public bool RemoveTimeSlot1(int TimeSlotID)
        {
            bool result = true;
            if (timeSlots_1 != null)
            {
                for (int i = 0; i < timeSlots_1.Count; i++)
                {
                    if (timeSlots_1[i].ID == TimeSlotID)
                        timeSlots_1.RemoveAt(i);
                }
            }
            return result;
        }

        /// <summary>
        /// State left by the previous IsCurrentStateChanged call. It is tssUnknown after
        /// construction or after the grid or window list is replaced.
        /// </summary>
        private BIG.Static.Enum.TimeSlotState lastState = BIG.Static.Enum.TimeSlotState.tssUnknown;
        private BIG.Static.Enum.TimeSlotState currentState;
        /// <summary>
        /// Every IsCurrentStateChanged call overwrites this, so a value set here lasts only until
        /// the next check.
        /// </summary>
        public BIG.Static.Enum.TimeSlotState CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        /// <summary>
        /// Checks against the local clock.
        /// </summary>
        public bool IsCurrentStateChanged()
        {
            return IsCurrentStateChanged(DateTime.Now);
        }

        /// <summary>
        /// Starts from tssNotFilled and becomes tssFilled if a window covers TimeStamp or, failing
        /// that, the grid does. The state is then copied to lastState for the next call.
        /// </summary>
        public bool IsCurrentStateChanged(DateTime TimeStamp)
        {
            currentState = BIG.Static.Enum.TimeSlotState.tssNotFilled;

            if ((timeSlots_1 != null) && (timeSlots_1.Count > 0))
            {
                for (int i = 0; i < timeSlots_1.Count; i++)
                {
                    bool slotTest = false;
                    // Only windows active on TimeStamp's weekday are tested further.
                    switch (TimeStamp.DayOfWeek)
                    {
                        case DayOfWeek.Monday: if (timeSlots_1[i].ActiveOnMonday) slotTest = true;
                            break;
                        case DayOfWeek.Tuesday: if (timeSlots_1[i].ActiveOnTuesday) slotTest = true;
                            break;
                        case DayOfWeek.Wednesday: if (timeSlots_1[i].ActiveOnWednesday) slotTest = true;
                            break;
                        case DayOfWeek.Thursday: if (timeSlots_1[i].ActiveOnThursday) slotTest = true;
                            break;
                        case DayOfWeek.Friday: if (timeSlots_1[i].ActiveOnFriday) slotTest = true;
                            break;
                        case DayOfWeek.Saturday: if (timeSlots_1[i].ActiveOnSaturday) slotTest = true;
                            break;
                        case DayOfWeek.Sunday: if (timeSlots_1[i].ActiveOnSunday) slotTest = true;
                            break;
                    }
                    if (slotTest)
                    {
                        // Whole-hour shortcut: a window from 08:30 to 17:15 covers 12:40 because 8
                        // < 12 < 17, without looking at minutes.
                        if (timeSlots_1[i].StartTime.Hour < TimeStamp.Hour)
                        {
                            if (TimeStamp.Hour < timeSlots_1[i].EndTime.Hour)
                            {
                                currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                                break;
                            }
                        }
                        // Minute-of-day test, inclusive at both ends, which handles times in the
                        // start or end hour. For the same window, 08:45 gives start 510, end 1035
                        // and now 525, so the slot is filled; seconds are ignored.
                        int startTime = timeSlots_1[i].StartTime.Hour * 60 + timeSlots_1[i].StartTime.Minute;
                        int endTime = timeSlots_1[i].EndTime.Hour * 60 + timeSlots_1[i].EndTime.Minute;
                        int now = TimeStamp.Hour * 60 + TimeStamp.Minute;

                        if ((startTime <= now) && (now <= endTime))
                        {
                            currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                        }
                    }
                    // Stops at the first window that covers TimeStamp.
                    if (currentState == BIG.Static.Enum.TimeSlotState.tssFilled)
                        break;
                }
            }

            // The grid is consulted only when no window matched.
            if ((currentState == BIG.Static.Enum.TimeSlotState.tssNotFilled) && (timeSlot24 != null))
            {
                bool slotTest = false;
                switch (TimeStamp.DayOfWeek)
                {
                    case DayOfWeek.Monday: if (timeSlot24.ActiveOnMonday) slotTest = true;
                        break;
                    case DayOfWeek.Tuesday: if (timeSlot24.ActiveOnTuesday) slotTest = true;
                        break;
                    case DayOfWeek.Wednesday: if (timeSlot24.ActiveOnWednesday) slotTest = true;
                        break;
                    case DayOfWeek.Thursday: if (timeSlot24.ActiveOnThursday) slotTest = true;
                        break;
                    case DayOfWeek.Friday: if (timeSlot24.ActiveOnFriday) slotTest = true;
                        break;
                    case DayOfWeek.Saturday: if (timeSlot24.ActiveOnSaturday) slotTest = true;
                        break;
                    case DayOfWeek.Sunday: if (timeSlot24.ActiveOnSunday) slotTest = true;
                        break;
                }
                if (slotTest)
                {
                    // Only the strip for TimeStamp's hour matters: on an active Tuesday at 14:20,
                    // the slot is filled when TimeStrip14 is set.
                    if ((timeSlot24.TimeStrip0) && (TimeStamp.Hour == 0)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip1) && (TimeStamp.Hour == 1)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip2) && (TimeStamp.Hour == 2)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip3) && (TimeStamp.Hour == 3)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip4) && (TimeStamp.Hour == 4)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip5) && (TimeStamp.Hour == 5)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip6) && (TimeStamp.Hour == 6)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip7) && (TimeStamp.Hour == 7)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip8) && (TimeStamp.Hour == 8)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip9) && (TimeStamp.Hour == 9)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip10) && (TimeStamp.Hour == 10)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip11) && (TimeStamp.Hour == 11)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip12) && (TimeStamp.Hour == 12)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip13) && (TimeStamp.Hour == 13)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip14) && (TimeStamp.Hour == 14)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip15) && (TimeStamp.Hour == 15)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip16) && (TimeStamp.Hour == 16)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip17) && (TimeStamp.Hour == 17)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip18) && (TimeStamp.Hour == 18)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip19) && (TimeStamp.Hour == 19)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip20) && (TimeStamp.Hour == 20)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip21) && (TimeStamp.Hour == 21)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip22) && (TimeStamp.Hour == 22)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                    else if ((timeSlot24.TimeStrip23) && (TimeStamp.Hour == 23)) currentState = BIG.Static.Enum.TimeSlotState.tssFilled;
                }
            }

            bool resultToReturn = currentState == lastState;
            // Kept for the next call to compare against.
            lastState = currentState;

            return resultToReturn;
        }


        /// <summary>
        /// Tests dt against the grid first and, only if that fails, the windows. Unlike
        /// IsCurrentStateChanged, it leaves currentState and lastState untouched.
        /// </summary>
        public bool IsDateTimeInTimeSlot(DateTime dt)
        {
            bool slotTest = false;
            bool timeSlotTest = false;

            if (timeSlot24 != null)
            {
                // The grid's weekday flag for dt decides whether its hour strips are read at all.
                switch (dt.DayOfWeek)
                {
                    case DayOfWeek.Sunday: slotTest = timeSlot24.ActiveOnSunday;
                        break;
                    case DayOfWeek.Monday: slotTest = timeSlot24.ActiveOnMonday;
                        break;
                    case DayOfWeek.Tuesday: slotTest = timeSlot24.ActiveOnTuesday;
                        break;
                    case DayOfWeek.Wednesday: slotTest = timeSlot24.ActiveOnWednesday;
                        break;
                    case DayOfWeek.Thursday: slotTest = timeSlot24.ActiveOnThursday;
                        break;
                    case DayOfWeek.Friday: slotTest = timeSlot24.ActiveOnFriday;
                        break;
                    case DayOfWeek.Saturday: slotTest = timeSlot24.ActiveOnSaturday;
                        break;
                }
                if (slotTest)
                {
                    // dt.Hour ranges from 0 to 23, so exactly one strip is read.
                    switch (dt.Hour)
                    {
                        case 0: timeSlotTest = TimeSlot24.TimeStrip0;
                            break;
                        case 1: timeSlotTest = TimeSlot24.TimeStrip1;
                            break;
                        case 2: timeSlotTest = TimeSlot24.TimeStrip2;
                            break;
                        case 3: timeSlotTest = TimeSlot24.TimeStrip3;
                            break;
                        case 4: timeSlotTest = TimeSlot24.TimeStrip4;
                            break;
                        case 5: timeSlotTest = TimeSlot24.TimeStrip5;
                            break;
                        case 6: timeSlotTest = TimeSlot24.TimeStrip6;
                            break;
                        case 7: timeSlotTest = TimeSlot24.TimeStrip7;
                            break;
                        case 8: timeSlotTest = TimeSlot24.TimeStrip8;
                            break;
                        case 9: timeSlotTest = TimeSlot24.TimeStrip9;
                            break;
                        case 10: timeSlotTest = TimeSlot24.TimeStrip10;
                            break;
                        case 11: timeSlotTest = TimeSlot24.TimeStrip11;
                            break;
                        case 12: timeSlotTest = TimeSlot24.TimeStrip12;
                            break;
                        case 13: timeSlotTest = TimeSlot24.TimeStrip13;
                            break;
                        case 14: timeSlotTest = TimeSlot24.TimeStrip14;
                            break;
                        case 15: timeSlotTest = TimeSlot24.TimeStrip15;
                            break;
                        case 16: timeSlotTest = TimeSlot24.TimeStrip16;
                            break;
                        case 17: timeSlotTest = TimeSlot24.TimeStrip17;
                            break;
                        case 18: timeSlotTest = TimeSlot24.TimeStrip18;
                            break;
                        case 19: timeSlotTest = TimeSlot24.TimeStrip19;
                            break;
                        case 20: timeSlotTest = TimeSlot24.TimeStrip20;
                            break;
                        case 21: timeSlotTest = TimeSlot24.TimeStrip21;
                            break;
                        case 22: timeSlotTest = TimeSlot24.TimeStrip22;
                            break;
                        case 23: timeSlotTest = TimeSlot24.TimeStrip23;
                            break;
                    }
                }
            }

            // The window loop overwrites slotTest and timeSlotTest from the grid, so the result
            // comes from the last window examined. It runs only when the grid did not match.
            if (!(slotTest && timeSlotTest) && (TimeSlots1Count() > 0))
            {
                BIG1TimeSlotDB timeSlot1 = null;
                for (int i = 0; i < TimeSlots1Count(); i++)
                {
                    timeSlot1 = GetTimeSlots1(i);
                    if (timeSlot1 != null)
                    {
                        switch (dt.DayOfWeek)
                        {
                            case DayOfWeek.Sunday: slotTest = timeSlot1.ActiveOnSunday;
                                break;
                            case DayOfWeek.Monday: slotTest = timeSlot1.ActiveOnMonday;
                                break;
                            case DayOfWeek.Tuesday: slotTest = timeSlot1.ActiveOnTuesday;
                                break;
                            case DayOfWeek.Wednesday: slotTest = timeSlot1.ActiveOnWednesday;
                                break;
                            case DayOfWeek.Thursday: slotTest = timeSlot1.ActiveOnThursday;
                                break;
                            case DayOfWeek.Friday: slotTest = timeSlot1.ActiveOnFriday;
                                break;
                            case DayOfWeek.Saturday: slotTest = timeSlot1.ActiveOnSaturday;
                                break;
                        }
                        if (slotTest)
                        {
                            // Compares the full TimeOfDay, seconds included, inclusive at both
                            // ends: for a window from 08:00 to 12:00, 12:00:00 is inside and
                            // 12:00:01 is not.
                            timeSlotTest = ((dt.TimeOfDay >= timeSlot1.StartTime.TimeOfDay) && (dt.TimeOfDay <= timeSlot1.EndTime.TimeOfDay));
                            if (timeSlotTest) break;
                        }
                    }
                }
            }

            // With no grid and no windows, both flags stay false and the result is false.
            return slotTest && timeSlotTest;
        }


        #endregion


        #region "Constructors/Destructors"

        /// <summary>
        /// Leaves connection settings to the base class defaults.
        /// </summary>
        public BIGTimeSlotDB() : base() { }
        public BIGTimeSlotDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }
        /// <summary>
        /// The logger is passed by ref to the base class; the child constructors later reuse it
        /// through bigLogger.
        /// </summary>
        public BIGTimeSlotDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive) { }

        #endregion


        #region "For TraceNotes"

        /// <summary>
        /// Snapshot refreshed by UpdatePreviousValues and compared against the live fields in
        /// GetSaveChangesTraceNotes.
        /// </summary>
        private BIG.Static.Enum.TimeSlotKind previous_kind;
        private bool previous_isDefault = false;
        private string previous_name = "";
        private string previous_instanceGUID = "";
        private BIG.Static.Enum.TimeSlotState previous_lastState;
        private BIG.Static.Enum.TimeSlotState previous_currentState;

        #endregion

        #region "BIGAbstractClassDB"

        /// <summary>
        /// SaveChanges calls this after writing, so later trace notes list only changes made since
        /// then.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_instanceGUID = instanceGUID;
            previous_kind = kind;
            previous_isDefault = isDefault;
            previous_lastState = lastState;
            previous_currentState = currentState;
        }

        /// <summary>
        /// Lists only fields that differ from the last snapshot.
        /// </summary>
        protected override String GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// When bTraceAll is true, every field is listed, as the insert and delete traces do. An
        /// exception is logged and the note built so far is returned.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            String traceNote = "";
            try
            {
                if ((bTraceAll) || (previous_name != name))
                {
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref traceNote);
                }

                if ((bTraceAll) || (previous_instanceGUID != instanceGUID))
                {
                    AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref traceNote);
                }

                if ((bTraceAll) || (previous_kind != kind))
                {
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref traceNote);
                }

                if ((bTraceAll) || (previous_isDefault != isDefault))
                {
                    AddDifferenceToTraceNote("IS_DEFAULT", previous_isDefault, isDefault, ref traceNote);
                }
            }
            catch (Exception excThrown)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", excThrown.Message);
            }
            return traceNote;
        }

        /// <summary>
        /// Classification and table name that the base class uses when it writes trace records.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.txpConfiguration;
            traceSection = BIG.Static.Enum.BlackBox.Section.txpTimeSlot_not_categorized;
            traceCategory = BIG.Static.Enum.BlackBox.Category.txpNotSet;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.txpEmpty;
            traceTableName = "TIME_SLOTS";
        }

        /// <summary>
        /// The slot name is used as the trace keyword.
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// Saves the grid and each window first because their database IDs go into this row; a
        /// child failure stops the save and returns false with that child's ExceptionMessage.
        /// Exceptions are logged and returned in ExceptionMessage with a false result, and the
        /// connection is closed in finally.
        /// </summary>
        public override bool SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            bool resultValue = true;
            SqlConnection connection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                connection.ConnectionString = connectionString;
                SqlCommand comm = new SqlCommand();
                comm.Connection = connection;
                comm.CommandType = CommandType.Text;
                connection.Open();

                // An iID of -1 marks a row not yet in the database, so it is inserted; any other
                // value updates the existing row.
                if (iID == -1)
                {
                    String tid_Field = "";
                    // tid_Field collects nine values in column order: the grid ID or NULL, then
                    // each window ID.
                    if (timeSlot24 == null) tid_Field = "NULL";
                    else
                    {
                        // A failed grid save skips the windows and the insert and returns false.
                        resultValue = timeSlot24.SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
                        tid_Field = timeSlot24.ID.ToString();
                    }

                    if (resultValue)
                    {
                        for (int i = 0; i < timeSlots_1.Count; i++)
                        {
                            resultValue = timeSlots_1[i].SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
                            // The ID is appended before the failure check, but a failure still
                            // ends the method without running the insert.
                            tid_Field += ", " + timeSlots_1[i].ID.ToString();

                            if (!resultValue)
                                break;
                        }

                        if (resultValue)
                        {
                            // Pads to eight window columns: no grid and windows with IDs 5 and 7
                            // give 'NULL, 5, 7, NULL, NULL, NULL, NULL, NULL, NULL'.
                            for (int i = timeSlots_1.Count; i < 8; i++)
                            {
                                tid_Field += ", NULL";
                            }

                            // KIND and IS_DEFAULT are written into the SQL text, while name, GUID
                            // and user go in as parameters. The trailing SELECT SCOPE_IDENTITY()
                            // returns the new row's ID from the same batch.
                            comm.CommandText = "SET NOCOUNT ON; " +
                                               "INSERT INTO TIME_SLOTS" +
                                                     " (NAME, INSTANCEGUID, KIND, IS_DEFAULT, " +
                                                     "ID_24TIMESLOT, ID_1TIMESLOT_1, ID_1TIMESLOT_2, ID_1TIMESLOT_3, ID_1TIMESLOT_4, ID_1TIMESLOT_5, ID_1TIMESLOT_6, ID_1TIMESLOT_7, ID_1TIMESLOT_8, " +
                                                     "USERNAME,TIMESTAMP) " +
                                               "VALUES(@NAME, @INSTANCEGUID, " + Convert.ToInt32(kind).ToString() + ", '" + isDefault.ToString() + "', " +
                                                        tid_Field + ", @USERNAME, GETDATE()) " +
                                               "SELECT SCOPE_IDENTITY() AS ANAID;";
                            comm.Parameters.AddWithValue("@NAME", name ?? "");
                            comm.Parameters.AddWithValue("@INSTANCEGUID", instanceGUID ?? "");
                            comm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                            // The identity value returned by ExecuteScalar becomes this object's
                            // ID.
                            iID = Convert.ToInt32(comm.ExecuteScalar());
                            // The insert trace lists every field because no earlier row exists to
                            // differ from.
                            if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.tacInsert, comm.CommandText,
                                                                            "New record ID = " + iID.ToString() +
                                                                            " " + GetSaveChangesTraceNotes(true));
                            // Reads back the TIMESTAMP that GETDATE set on the server, converted
                            // with the culture from ITCultureInfo.
                            comm.CommandText = "SELECT TIMESTAMP FROM TIME_SLOTS WHERE ID = " + iID.ToString();
                            timeStamp = Convert.ToDateTime(comm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            resultValue = true;
                        }
                    }
                }
                else
                {
                    // The same nine values as the insert, but as 'column = value' pairs. For
                    // example, grid 3 and one window 9 give 'ID_24TIMESLOT = 3, ID_1TIMESLOT_1 =
                    // 9, ID_1TIMESLOT_2 = NULL', and so on up to ID_1TIMESLOT_8.
                    String tid_Field = "";
                    if (timeSlot24 == null)
                        tid_Field = "ID_24TIMESLOT = NULL";
                    else
                    {
                        resultValue = timeSlot24.SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
                        tid_Field = "ID_24TIMESLOT = " + timeSlot24.ID.ToString();
                    }

                    if (resultValue)
                    {
                        for (int i = 0; i < timeSlots_1.Count; i++)
                        {
                            resultValue = timeSlots_1[i].SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
                            // Here the loop stops before appending the failed window's ID.
                            if (!resultValue)
                                break;
                            String field = "ID_1TIMESLOT_" + (i + 1).ToString() + " = ";
                            tid_Field += ", " + field + timeSlots_1[i].ID.ToString();
                        }

                        if (resultValue)
                        {
                            // Sets the columns past the list's end to NULL, so windows no longer
                            // in the list are unlinked from the row.
                            for (int i = timeSlots_1.Count; i < 8; i++)
                            {
                                String field = "ID_1TIMESLOT_" + (i + 1).ToString() + " = ";
                                tid_Field += ", " + field + "NULL";
                            }

                            comm.CommandText = "UPDATE TIME_SLOTS" +
                                               " SET NAME=@NAME, "
                                                       + "INSTANCEGUID=@INSTANCEGUID, "
                                                       + "KIND=" + Convert.ToInt32(kind).ToString() + ", "
                                                       + "IS_DEFAULT='" + isDefault.ToString() + "', "
                                                       + tid_Field + ", "
                                                       + "USERNAME=@USERNAME, TIMESTAMP = GETDATE() " +
                                               "WHERE ID=" + ID.ToString() + ";";
                            comm.Parameters.AddWithValue("@NAME", name ?? "");
                            comm.Parameters.AddWithValue("@INSTANCEGUID", instanceGUID ?? "");
                            comm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                            // Succeeds only when at least one row matched the ID.
                            resultValue = comm.ExecuteNonQuery() > 0;
                            // This trace lists only fields changed since the last snapshot, which
                            // is why UpdatePreviousValues runs after it.
                            if (traceActive) SaveTrace(CurrentUsernameEdit,
                                                       BIG.Static.Enum.BlackBox.Action.tacModify,
                                                       comm.CommandText,
                                                       GetSaveChangesTraceNotes());

                            // The timestamp and editor are refreshed only after a successful
                            // update.
                            if (resultValue)
                            {
                                comm.CommandText = "SELECT TIMESTAMP FROM TIME_SLOTS WHERE ID = " + iID.ToString();
                                timeStamp = Convert.ToDateTime(comm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                                usernameEdit = CurrentUsernameEdit;
                                resultValue = true;
                            }
                        }
                    }
                }
                // Runs after either branch, whether or not the save succeeded, but an exception
                // skips it.
                UpdatePreviousValues();
            }
            catch (Exception excThrown)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", excThrown.Message);
                ExceptionMessage = excThrown.Message;
                resultValue = false;
            }
            finally
            {
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                    connection.Close();
            }

            return resultValue;
        }

        /// <summary>
        /// Deletes the grid and each saved window (ID &gt; 0) through their own Delete and ignores
        /// those results. It then deletes the link rows in MAC_GROUPS_TIME_SLOTS and the TIME_SLOTS
        /// row, and returns false after logging any exception.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            SqlConnection connection = new SqlConnection();
            try
            {
                connection.ConnectionString = connectionString;
                SqlCommand comm = new SqlCommand();
                comm.Connection = connection;
                comm.CommandType = CommandType.Text;
                connection.Open();

                if ((timeSlot24 != null) && (timeSlot24.ID > 0))
                {
                    timeSlot24.Delete(CurrentUsernameEdit);
                }
                for (int i = 0; i < timeSlots_1.Count; i++)
                {
                    if ((timeSlots_1[i] != null) && (timeSlots_1[i].ID > 0))
                        timeSlots_1[i].Delete(CurrentUsernameEdit);
                }
                comm.CommandText = "DELETE FROM MAC_GROUPS_TIME_SLOTS WHERE ID_TIME_SLOT=" + iID.ToString();
                comm.ExecuteNonQuery();
                comm.CommandText = "DELETE FROM TIME_SLOTS WHERE ID=" + iID.ToString();
                comm.ExecuteNonQuery();

                // Called with this slot's ID only after its rows have been deleted.
                SharedFunctions.RefreshMACTimeSlotDeviceRelations(-1, iID, -1, true, connectionString, "");

                // CommandText now holds the TIME_SLOTS delete, so that statement is the one
                // traced.
                if (traceActive) SaveTrace(CurrentUsernameEdit,
                                           BIG.Static.Enum.BlackBox.Action.tacDelete,
                                           comm.CommandText,
                                           "Removed record ID = " + iID.ToString() +
                                           " " + GetSaveChangesTraceNotes(true));
                // Resetting iID makes a later SaveChanges insert a new row.
                iID = -1;
                result = true;
            }
            catch (Exception excThrown)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", excThrown.Message);
                result = false;
            }
            finally
            {
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                    connection.Close();
            }
            return result;
        }
        #endregion
    }
}

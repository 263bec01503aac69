/*
 * Holds one recurring calendar serie in memory, stores it in or removes it from the
 * CALENDARS_SERIES table, and expands it into the concrete days it falls on within a date range.
 * Property setters change only in-memory fields. SaveChanges compares those fields with the
 * previous_ snapshot: it inserts when fi is -1, updates only when something differs, traces when
 * tracing is on, and then refreshes the snapshot through UpdatePreviousValues. GetDaysByRange
 * walks the serie one repetition at a time through GetNextRepetitionDate and wraps each in-range
 * date in a BIGCalendarDay that points back to the serie. BIGCalendarDay compares and hashes days
 * by year, month and day only.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)] [ComVisible(true)]
    public class BIGCalendarSerieDB : BIGAbstractClassDB, IBIGCalendarSerieDB
    {
        #region Variables
        /// <summary>
        /// SaveChanges writes each of these fields to a CALENDARS_SERIES column, with the seven
        /// weekday flags packed into the single REPEAT_WEEK_DAYS column.
        /// </summary>
        private string name = "";
        private int idCalendar = 0;
        /// <summary>
        /// Defaults to today's date with no time part, while repeatEndDate below also keeps the
        /// current time of day.
        /// </summary>
        private DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        private BIG.Static.Enum.CalendarSerieRepeatKind repeatKind = BIG.Static.Enum.CalendarSerieRepeatKind.DAY;
        /// <summary>
        /// Step size for the chosen repeatKind: the number of days, weeks, months or years between
        /// repetitions, where 1 means every one.
        /// </summary>
        private int repeatEvery = 1;
        private BIG.Static.Enum.CalendarSerieRepeatEndKind repeatEndKind = BIG.Static.Enum.CalendarSerieRepeatEndKind.NEVER;
        /// <summary>
        /// Read only when repeatEndKind is FIXED_TIMES; GetDaysByRange then yields at most this
        /// many repetitions, counted from startDate and not from the requested range.
        /// </summary>
        private int repeatEndTimes = 0;
        /// <summary>
        /// Read only when repeatEndKind is SPECIFIC_DATE; no repetition after this moment is
        /// produced.
        /// </summary>
        private DateTime repeatEndDate = DateTime.Now;
        /// <summary>
        /// The weekday flags matter only for the WEEK repeat kind, through IsDayOfWeekActive and
        /// the Monday check in GetNextRepetitionDate.
        /// </summary>
        private bool repeatWeekDay_Monday = false;
        private bool repeatWeekDay_Tuesday = false;
        private bool repeatWeekDay_Wednesday = false;
        private bool repeatWeekDay_Thursday = false;
        private bool repeatWeekDay_Friday = false;
        private bool repeatWeekDay_Saturday = false;
        private bool repeatWeekDay_Sunday = false;
        /// <summary>
        /// SAME_DAY adds whole months to the last date; any other value repeats startDate's weekday
        /// and seven-day block of the month.
        /// </summary>
        private BIG.Static.Enum.CalendarSerieMonthRepeatKind monthRepeatKind = BIG.Static.Enum.CalendarSerieMonthRepeatKind.SAME_DAY;
        /// <summary>
        /// Snapshot of every field above, taken by UpdatePreviousValues. GetSaveChangesTraceNotes
        /// diffs against it to decide whether SaveChanges issues an UPDATE at all, so until the
        /// first snapshot these defaults are the baseline.
        /// </summary>
        private string previous_name = "";
        private int previous_idCalendar = 0;
        private DateTime previous_startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        private BIG.Static.Enum.CalendarSerieRepeatKind previous_repeatKind = BIG.Static.Enum.CalendarSerieRepeatKind.DAY;
        private int previous_repeatEvery = 1;
        private BIG.Static.Enum.CalendarSerieRepeatEndKind previous_repeatEndKind = BIG.Static.Enum.CalendarSerieRepeatEndKind.NEVER;
        private int previous_repeatEndTimes = 0;
        private DateTime previous_repeatEndDate = DateTime.Now;
        private bool previousRepeatWeekDay_Monday = false;
        private bool previousRepeatWeekDay_Tuesday = false;
        private bool previousRepeatWeekDay_Wednesday = false;
        private bool previousRepeatWeekDay_Thursday = false;
        private bool previousRepeatWeekDay_Friday = false;
        private bool previousRepeatWeekDay_Saturday = false;
        private bool previousRepeatWeekDay_Sunday = false;
        private BIG.Static.Enum.CalendarSerieMonthRepeatKind previous_monthRepeatKind = BIG.Static.Enum.CalendarSerieMonthRepeatKind.SAME_DAY;
        #endregion


        #region CONSTRUCTOR
        /// <summary>
        /// Constructor a Calendario Serie
        /// </summary>
        public BIGCalendarSerieDB() { }
        /// <summary>
        /// Hands the connection string and trace flag to the base class; SaveChanges and Delete
        /// open their connections with connectionString.
        /// </summary>
        public BIGCalendarSerieDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        // Added on 05/12/2022 if there is a Logger present, pass it to this object
        public BIGCalendarSerieDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Written unchanged to ID_CALENDAR by SaveChanges.
        /// </summary>
        public int IDCalendar
        {
            get { return idCalendar; }
            set { idCalendar = value; }
        }
        public string Name
        {
            get { return name; }
            // Stores the result of Conversion.DelphiValueToString rather than the raw assigned
            // value.
            set { name = Conversion.DelphiValueToString(value); }
        }
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        public string StartDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(startDate, false); }
            // The string must be in the format read by GetDateTimeWelbeRiaFormat; the getter
            // writes it back in the matching format without time.
            set { startDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); }
        }
        public BIG.Static.Enum.CalendarSerieRepeatKind RepeatKind
        {
            get { return repeatKind; }
            set { repeatKind = value; }
        }
        public int RepeatEvery
        {
            get { return repeatEvery; }
            // Any int is accepted; for DAY or YEAR a value of 0 or below gives a next date that
            // does not advance, so GetDaysByRange stops after the start date.
            set { repeatEvery = value; }
        }
        public BIG.Static.Enum.CalendarSerieRepeatEndKind RepeatEndKind
        {
            get { return repeatEndKind; }
            set { repeatEndKind = value; }
        }
        public int RepeatEndTimes
        {
            get { return repeatEndTimes; }
            set { repeatEndTimes = value; }
        }
        public DateTime RepeatEndDate
        {
            get { return repeatEndDate; }
            set { repeatEndDate = value; }
        }
        /// <summary>
        /// Uses the same string conversion pair as StartDateAsString, applied to repeatEndDate.
        /// </summary>
        public string RepeatEndDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(repeatEndDate, false); }
            set { repeatEndDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); }
        }
        public bool RepeatWeekDay_Monday
        {
            get { return repeatWeekDay_Monday; }
            set { repeatWeekDay_Monday = value; }
        }
        public bool RepeatWeekDay_Tuesday
        {
            get { return repeatWeekDay_Tuesday; }
            set { repeatWeekDay_Tuesday = value; }
        }
        public bool RepeatWeekDay_Wednesday
        {
            get { return repeatWeekDay_Wednesday; }
            set { repeatWeekDay_Wednesday = value; }
        }
        public bool RepeatWeekDay_Thursday
        {
            get { return repeatWeekDay_Thursday; }
            set { repeatWeekDay_Thursday = value; }
        }
        public bool RepeatWeekDay_Friday
        {
            get { return repeatWeekDay_Friday; }
            set { repeatWeekDay_Friday = value; }
        }
        public bool RepeatWeekDay_Saturday
        {
            get { return repeatWeekDay_Saturday; }
            set { repeatWeekDay_Saturday = value; }
        }
        public bool RepeatWeekDay_Sunday
        {
            get { return repeatWeekDay_Sunday; }
            set { repeatWeekDay_Sunday = value; }
        }
        public BIG.Static.Enum.CalendarSerieMonthRepeatKind MonthRepeatKind
        {
            get { return monthRepeatKind; }
            set { monthRepeatKind = value; }
        }
        #endregion

        #region CLASS FUNCTIONS
        /// <summary>
        /// Copies every current field into its previous_ counterpart. SaveChanges calls it after a
        /// successful insert or update, so the next save writes only when something has changed
        /// again; calling it right after assigning loaded values makes those values the baseline.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_idCalendar = idCalendar;
            previous_startDate = startDate;
            previous_repeatKind = repeatKind;
            previous_repeatEvery = repeatEvery;
            previous_repeatEndKind = repeatEndKind;
            previous_repeatEndTimes = repeatEndTimes;
            previous_repeatEndDate = repeatEndDate;
            previous_monthRepeatKind = monthRepeatKind;
            previousRepeatWeekDay_Monday = repeatWeekDay_Monday;
            previousRepeatWeekDay_Tuesday = repeatWeekDay_Tuesday;
            previousRepeatWeekDay_Wednesday = repeatWeekDay_Wednesday;
            previousRepeatWeekDay_Thursday = repeatWeekDay_Thursday;
            previousRepeatWeekDay_Friday = repeatWeekDay_Friday;
            previousRepeatWeekDay_Saturday = repeatWeekDay_Saturday;
            previousRepeatWeekDay_Sunday = repeatWeekDay_Sunday;
        }
        /// <summary>
        /// The override traces only the fields that changed; the overload below with true lists
        /// every field.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Appends one entry through AddDifferenceToTraceNote for each field whose value differs
        /// from the snapshot, or for every field when bTraceAll is true. An empty result means
        /// nothing changed, which SaveChanges treats as no update needed. Example: if only name
        /// went from "A" to "B", the result holds just the NAME entry.
        /// </summary>
        protected string GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            string returnValue = "";

            try
            {
                if (bTraceAll || previous_name != name)
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref returnValue);
                if (bTraceAll || previous_idCalendar != idCalendar)
                    AddDifferenceToTraceNote("ID_CALENDAR", previous_idCalendar, idCalendar, ref returnValue);
                if (bTraceAll || previous_startDate != startDate)
                    AddDifferenceToTraceNote("START_DATE", previous_startDate, startDate, ref returnValue);
                if (bTraceAll || previous_repeatKind != repeatKind)
                    AddDifferenceToTraceNote("REPEAT_KIND", previous_repeatKind, repeatKind, ref returnValue);
                if (bTraceAll || previous_repeatEvery != repeatEvery)
                    AddDifferenceToTraceNote("REPEAT_EVERY", previous_repeatEvery, repeatEvery, ref returnValue);
                if (bTraceAll || previous_repeatEndKind != repeatEndKind)
                    AddDifferenceToTraceNote("REPEAT_END_KIND", previous_repeatEndKind, repeatEndKind, ref returnValue);
                if (bTraceAll || previous_repeatEndTimes != repeatEndTimes)
                    AddDifferenceToTraceNote("REPEAT_END_TIMES", previous_repeatEndTimes, repeatEndTimes, ref returnValue);
                if (bTraceAll || previous_repeatEndDate != repeatEndDate)
                    AddDifferenceToTraceNote("REPEAT_END_DATE", previous_repeatEndDate, repeatEndDate, ref returnValue);
                if (bTraceAll || previous_monthRepeatKind != monthRepeatKind)
                    AddDifferenceToTraceNote("REPEAT_MONTH_KIND", previous_monthRepeatKind, monthRepeatKind, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Monday != repeatWeekDay_Monday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Monday)", previousRepeatWeekDay_Monday, repeatWeekDay_Monday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Tuesday != repeatWeekDay_Tuesday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Tuesday)", previousRepeatWeekDay_Tuesday, repeatWeekDay_Tuesday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Wednesday != repeatWeekDay_Wednesday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Wednesday)", previousRepeatWeekDay_Wednesday, repeatWeekDay_Wednesday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Thursday != repeatWeekDay_Thursday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Thursday)", previousRepeatWeekDay_Thursday, repeatWeekDay_Thursday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Friday != repeatWeekDay_Friday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Friday)", previousRepeatWeekDay_Friday, repeatWeekDay_Friday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Saturday != repeatWeekDay_Saturday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Saturday)", previousRepeatWeekDay_Saturday, repeatWeekDay_Saturday, ref returnValue);
                if (bTraceAll || previousRepeatWeekDay_Sunday != repeatWeekDay_Sunday)
                    AddDifferenceToTraceNote("REPEAT_WEEK_DAYS (Sunday)", previousRepeatWeekDay_Sunday, repeatWeekDay_Sunday, ref returnValue);
            }
            catch (Exception exc)
            {
                // On an exception the notes gathered so far are still returned, after logging
                // through bigLogger when one is set.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
            }

            return returnValue;
        }
        /// <summary>
        /// Sets the area, section and categories under which SaveTrace files the records of this
        /// class.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Settings;
            traceSection = BIG.Static.Enum.BlackBox.Section.Calendars;
            traceCategory = BIG.Static.Enum.BlackBox.Category.CalendarsSeries;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "CALENDARS_SERIES";
        }
        /// <summary>
        /// Trace records for a serie are keyed by its name.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return name;
        }
        /// <summary>
        /// Appends the numeric value of Day to WeekDays when Active, putting a "|" before it unless
        /// the string is still empty. Called once per weekday in Monday-to-Sunday order, so with
        /// Monday and Friday active the result is their two enum values joined by one "|", and with
        /// no active day it stays an empty string.
        /// </summary>
        private void AddDay(BIG.Static.Enum.DayOfWeek Day, bool Active, ref string WeekDays)
        {
            if (Active)
            {
                if (WeekDays.Length > 0)
                    WeekDays += "|";
                WeekDays += ((int)Day).ToString();
            }
        }
        /// <summary>
        /// Returns true on success, or false with ExceptionMessage filled when any step throws. The
        /// INSERT runs when fi is -1. Otherwise the UPDATE runs only when the trace notes show a
        /// change, and a save with no changes returns true without touching the database. Each path
        /// that completes without an exception refreshes the snapshot afterwards.
        /// </summary>
        public override Boolean SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            Boolean bReturnValue = false;
            SqlConnection myConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                myConn.ConnectionString = connectionString;
                SqlCommand myComm = new SqlCommand();
                myComm.Connection = myConn;
                myComm.CommandType = System.Data.CommandType.Text;
                // The editing user's name is the only value sent as a SQL parameter; null becomes
                // an empty string.
                myComm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                myConn.Open();

                // The weekday flags are flattened into one "|"-separated string for
                // REPEAT_WEEK_DAYS.
                string weekDays = "";
                AddDay(BIG.Static.Enum.DayOfWeek.MONDAY, repeatWeekDay_Monday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.TUESDAY, repeatWeekDay_Tuesday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.WEDNESDAY, repeatWeekDay_Wednesday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.THURSDAY, repeatWeekDay_Thursday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.FRIDAY, repeatWeekDay_Friday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.SATURDAY, repeatWeekDay_Saturday, ref weekDays);
                AddDay(BIG.Static.Enum.DayOfWeek.SUNDAY, repeatWeekDay_Sunday, ref weekDays);

                if (fi == -1)
                {
                    // SET NOCOUNT ON suppresses the row-count message of the INSERT, and SELECT
                    // SCOPE_IDENTITY() returns the identity value generated by this insert, which
                    // ExecuteScalar reads from the first column of the first row.
                    myComm.CommandText = "SET NOCOUNT ON; INSERT INTO CALENDARS_SERIES(ID_CALENDAR,NAME,START_DATE,REPEAT_KIND,REPEAT_EVERY,REPEAT_END_KIND,REPEAT_END_TIMES,REPEAT_END_DATE,REPEAT_WEEK_DAYS,REPEAT_MONTH_KIND,USERNAME,[TIMESTAMP])VALUES(" + idCalendar.ToString() +
                        ",'" + Conversion.StrToSQL(name) + "'," + Conversion.DateTimeToSQL(startDate) + "," + ((int)repeatKind).ToString() + "," + repeatEvery.ToString() + "," +
                        ((int)repeatEndKind).ToString() + "," + repeatEndTimes.ToString() + "," + Conversion.DateTimeToSQL(repeatEndDate) + ",'" + weekDays + "'," + ((int)monthRepeatKind).ToString() + ",@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The new identity is stored in fi, so a second SaveChanges on the same object
                    // takes the update path instead of inserting again.
                    fi = Convert.ToInt32(myComm.ExecuteScalar());
                    bReturnValue = true;
                    // The insert trace passes true so it records every field value, not only the
                    // differences from the snapshot.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.New, myComm.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // Computed before the UPDATE because the diff against the snapshot decides
                    // whether to write at all; the same text is reused as the trace note.
                    string sTraceNotes = GetSaveChangesTraceNotes();
                    if (sTraceNotes.Length > 0)
                    {
                        myComm.CommandText = "UPDATE CALENDARS_SERIES SET ID_CALENDAR=" + idCalendar.ToString() + ", NAME='" + Conversion.StrToSQL(name) + "', START_DATE=" + Conversion.DateTimeToSQL(startDate) +
                            ",REPEAT_KIND=" + ((int)repeatKind).ToString() + ",REPEAT_EVERY=" + repeatEvery.ToString() + ",REPEAT_END_KIND=" + ((int)repeatEndKind).ToString() + ",REPEAT_END_TIMES=" + repeatEndTimes.ToString() +
                            ",REPEAT_END_DATE=" + Conversion.DateTimeToSQL(repeatEndDate) + ",REPEAT_WEEK_DAYS='" + weekDays + "', REPEAT_MONTH_KIND=" + ((int)monthRepeatKind).ToString() +
                            ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // True only if the WHERE matched at least one row; a missing row gives
                        // false without an exception, and the snapshot is still refreshed
                        // afterwards.
                        bReturnValue = (myComm.ExecuteNonQuery() > 0);
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Modified, myComm.CommandText, sTraceNotes);
                    }
                    else
                        bReturnValue = true;
                }
                // Update the previous values
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                // Any failure, including a failed open, is logged when bigLogger is set and
                // returned through ExceptionMessage. UpdatePreviousValues is skipped, so the
                // unsaved values still count as changes on the next save.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", exc.Message);
                ExceptionMessage = exc.Message;
                bReturnValue = false;
            }
            finally
            {
                // The connection is closed here on every path, including after an exception.
                if (myConn != null)
                    if (myConn.State != System.Data.ConnectionState.Closed) myConn.Close();
            }

            return bReturnValue;
        }
        /// <summary>
        /// Removes the serie's rows from CALENDARS_SERIES_EXCLUDED_DAYS and then the serie row
        /// itself, both keyed by fi, over one open connection. On any exception it logs and returns
        /// false, with no message passed back to the caller.
        /// </summary>
        public override Boolean Delete(string CurrentUsernameEdit)
        {
            Boolean bReturnValue = false;
            SqlConnection myConn = new SqlConnection();
            try
            {
                myConn.ConnectionString = connectionString;
                SqlCommand myComm = new SqlCommand();
                myComm.Connection = myConn;
                myComm.CommandType = System.Data.CommandType.Text;
                myConn.Open();

                // The excluded-day rows go first, so none are left referring to the serie once its
                // row is gone.
                myComm.CommandText = "DELETE FROM CALENDARS_SERIES_EXCLUDED_DAYS WHERE ID_CALENDAR_SERIE=" + fi.ToString();
                myComm.ExecuteNonQuery();
                myComm.CommandText = "DELETE FROM CALENDARS_SERIES WHERE ID=" + fi.ToString();
                myComm.ExecuteNonQuery();
                // The trace records the text of the second DELETE plus all current field values.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, myComm.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Resetting to -1 means a later SaveChanges on this object inserts it as a new
                // record.
                fi = -1;
                bReturnValue = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", exc.Message);
                bReturnValue = false;
            }
            finally
            {
                if (myConn != null)
                    if (myConn.State != System.Data.ConnectionState.Closed) myConn.Close();
            }
            return bReturnValue;
        }
        /// <summary>
        /// Returns a Boolean variable, true if the provided DayOfWeek is active
        /// </summary>
        /// <param name="DayOfWeek"></param>
        /// <returns></returns>
        private Boolean IsDayOfWeekActive(System.DayOfWeek DayOfWeek)
        {
            Boolean returnValue = false;

            try
            {
                // Maps each System.DayOfWeek value to its flag; unlike AddDay, this works with the
                // framework enum and not the BIG.Static one.
                switch (DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        returnValue = repeatWeekDay_Monday;
                        break;
                    case DayOfWeek.Tuesday:
                        returnValue = repeatWeekDay_Tuesday;
                        break;
                    case DayOfWeek.Wednesday:
                        returnValue = repeatWeekDay_Wednesday;
                        break;
                    case DayOfWeek.Thursday:
                        returnValue = repeatWeekDay_Thursday;
                        break;
                    case DayOfWeek.Friday:
                        returnValue = repeatWeekDay_Friday;
                        break;
                    case DayOfWeek.Saturday:
                        returnValue = repeatWeekDay_Saturday;
                        break;
                    case DayOfWeek.Sunday:
                        returnValue = repeatWeekDay_Sunday;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "IsDayOfWeekActive", exc.Message);
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Splits the month into fixed seven-day blocks counted from the 1st: days 1–7 give 1, 8–14
        /// give 2, 15–21 give 3, 22–28 give 4 and 29–31 give 5. Example: the 23rd gives 4, whatever
        /// its weekday.
        /// </summary>
        private int WeekOfMonthByDate(DateTime Date)
        {
            if (Date.Day <= 7)
                return 1;
            else if (Date.Day > 7 && Date.Day <= 14)
                return 2;
            else if (Date.Day > 14 && Date.Day <= 21)
                return 3;
            else if (Date.Day > 21 && Date.Day <= 28)
                return 4;
            else if (Date.Day > 28)
                return 5;
            else
                return 0;
        }
        /// <summary>
        /// Lists every day number in the month that falls on DayOfWeek (four or five of them) and
        /// picks the WeekNumber-th one. If the month has fewer such days, it takes the last one
        /// instead, so WeekNumber 5 in a month with only four Tuesdays returns the fourth Tuesday.
        /// WeekNumber must be at least 1, as WeekOfMonthByDate gives for any valid date.
        /// </summary>
        private DateTime GetDateByWeekAndDayOfWeek(int Month, int Year, int WeekNumber, System.DayOfWeek DayOfWeek)
        {
            List<int> Days = new List<int>();

            for (int i = 1; i <= DateTime.DaysInMonth(Year, Month); i++)
            {
                DateTime day = new DateTime(Year, Month, i);
                if (day.DayOfWeek == DayOfWeek)
                    Days.Add(i);
            }

            if (Days.Count > WeekNumber)
                return new DateTime(Year, Month, Days[WeekNumber - 1]);
            else
                return new DateTime(Year, Month, Days[Days.Count - 1]);
        }
        /// <summary>
        /// Returns startDate's date when ExecutionLoop is 0, and otherwise the repetition after
        /// LastExecutionDay according to repeatKind. ExecutionLoop is incremented on every call, so
        /// afterwards it equals the number of dates produced so far. An unhandled repeatKind
        /// returns startDate again, which stops GetDaysByRange because the date does not advance.
        /// </summary>
        private DateTime GetNextRepetitionDate(DateTime LastExecutionDay, ref int ExecutionLoop)
        {
            DateTime returnValue = new DateTime(startDate.Year, startDate.Month, startDate.Day);

            if (ExecutionLoop > 0)
            {
                switch (repeatKind)
                {
                    case BIG.Static.Enum.CalendarSerieRepeatKind.DAY:
                        // DAY steps repeatEvery days from the last date; for example, every 3 days
                        // from the 10th gives the 13th.
                        returnValue = LastExecutionDay.AddDays(repeatEvery);
                        break;
                    case BIG.Static.Enum.CalendarSerieRepeatKind.WEEK:
                        //Verifico se ci sono date prima del Lunedì corrente
                        DateTime tmpDate = LastExecutionDay.AddDays(1);
                        Boolean dayFound = false;
                        // First scans the rest of the current Monday-to-Sunday week for another
                        // active weekday, starting the day after the last date and stopping at the
                        // next Monday.
                        while (tmpDate.DayOfWeek != DayOfWeek.Monday)
                        {
                            if (IsDayOfWeekActive(tmpDate.DayOfWeek))
                            {
                                returnValue = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day);
                                dayFound = true;
                                break;
                            }

                            tmpDate = tmpDate.AddDays(1);
                        }

                        // No later day in this week is active, so tmpDate is now the next Monday,
                        // and (repeatEvery - 1) weeks are skipped to reach the next repeating
                        // week. Example: with repeatEvery 2, Monday and Wednesday active and the
                        // last date a Wednesday, Thursday to Sunday are inactive, the next Monday
                        // plus 7 days is the Monday after, and because Monday is active that is
                        // the result.
                        if (!dayFound)
                        {
                            tmpDate = tmpDate.AddDays((repeatEvery - 1) * 7);

                            if (repeatWeekDay_Monday)
                                returnValue = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day);
                            else
                            {
                                // Monday is inactive, so the target week is scanned from Tuesday
                                // to Sunday for its first active day. If no flag is set at all,
                                // returnValue stays startDate and the caller stops on the date
                                // that does not advance.
                                tmpDate = tmpDate.AddDays(1);
                                while (tmpDate.DayOfWeek != DayOfWeek.Monday)
                                {
                                    if (IsDayOfWeekActive(tmpDate.DayOfWeek))
                                    {
                                        returnValue = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day);
                                        dayFound = true;
                                        break;
                                    }

                                    tmpDate = tmpDate.AddDays(1);
                                }
                            }
                        }
                        break;
                    case BIG.Static.Enum.CalendarSerieRepeatKind.MONTH:
                        if (monthRepeatKind == BIG.Static.Enum.CalendarSerieMonthRepeatKind.SAME_DAY)
                        {
                            // SAME_DAY: AddMonths keeps the day number but clamps it to the
                            // month's last day, and later steps build on the clamped date. A serie
                            // starting on the 31st therefore continues on the 30th once it has
                            // passed through a 30-day month.
                            returnValue = LastExecutionDay.AddMonths(repeatEvery);
                        }
                        else
                        {
                            // Only the month and year of the date repeatEvery months ahead are
                            // kept; the day is recomputed from startDate's seven-day block and
                            // weekday. Example: a serie starting on a Thursday the 23rd falls in
                            // block 4, so it repeats on the fourth Thursday of each target month.
                            tmpDate = LastExecutionDay.AddMonths(repeatEvery);
                            returnValue = GetDateByWeekAndDayOfWeek(tmpDate.Month, tmpDate.Year, WeekOfMonthByDate(startDate), startDate.DayOfWeek);
                        }
                        break;
                    case BIG.Static.Enum.CalendarSerieRepeatKind.YEAR:
                        // YEAR adds repeatEvery years, and AddYears turns 29 February into 28
                        // February in a non-leap year.
                        returnValue = LastExecutionDay.AddYears(repeatEvery);
                        break;
                    default:
                        break;
                }
            }
            ExecutionLoop++;

            return returnValue;
        }
        /// <summary>
        /// Expands the serie into BIGCalendarDay entries for the dates between FromDate and ToDate
        /// inclusive, in increasing order. Repetitions are always counted from startDate, so for
        /// FIXED_TIMES the ones before FromDate still use up the count. The list is empty when the
        /// serie starts after ToDate or ended by date before FromDate.
        /// </summary>
        public List<BIGCalendarDay> GetDaysByRange(DateTime FromDate, DateTime ToDate)
        {
            List<BIGCalendarDay> returnValue = new List<BIGCalendarDay>();
            // Counts repetitions that did not count toward a FIXED_TIMES total; each one lets the
            // loop run one step further, so the serie still yields repeatEndTimes real dates.
            short excludedCount = 0;

            if (startDate.CompareTo(ToDate) <= 0)
            {
                // A SPECIFIC_DATE serie that ended before the range yields nothing; the other end
                // kinds skip this check.
                if (repeatEndKind != BIG.Static.Enum.CalendarSerieRepeatEndKind.SPECIFIC_DATE || repeatEndDate.CompareTo(FromDate) >= 0)
                {
                    int ExecutionLoop = 0;
                    // The first call returns startDate and sets ExecutionLoop to 1.
                    DateTime tmpDate = GetNextRepetitionDate(startDate, ref ExecutionLoop);

                    // For FIXED_TIMES the loop stops once ExecutionLoop passes repeatEndTimes plus
                    // any excluded start. Example: with repeatEndTimes 3 and no exclusion, the
                    // dates at loops 1, 2 and 3 are handled, and the next call raises
                    // ExecutionLoop to 4 and ends the loop.
                    while (repeatEndKind != BIG.Static.Enum.CalendarSerieRepeatEndKind.FIXED_TIMES || ExecutionLoop <= (repeatEndTimes + excludedCount))
                    {
                        // For SPECIFIC_DATE, the first date after repeatEndDate ends the walk
                        // through the else break below.
                        if (repeatEndKind != BIG.Static.Enum.CalendarSerieRepeatEndKind.SPECIFIC_DATE || tmpDate.CompareTo(repeatEndDate) <= 0)
                        {
                            if (tmpDate.CompareTo(FromDate) >= 0 && tmpDate.CompareTo(ToDate) <= 0)
                            {
                                // In WEEK mode startDate is emitted only if its weekday is active,
                                // while later WEEK dates come from the weekday scan and are always
                                // active days. An inactive start is counted as excluded, whether
                                // inside or outside the range, so FIXED_TIMES still gives the full
                                // number of active days.
                                if (ExecutionLoop > 1 || repeatKind != BIG.Static.Enum.CalendarSerieRepeatKind.WEEK || IsDayOfWeekActive(tmpDate.DayOfWeek))
                                {
                                    // Each entry is a new object marked as included and as coming
                                    // from a serie, with this serie in its Series list.
                                    BIGCalendarDay myDay = new BIGCalendarDay();
                                    myDay.Day = tmpDate.Day;
                                    myDay.Month = tmpDate.Month;
                                    myDay.Year = tmpDate.Year;

                                    myDay.FromSerie = true;
                                    myDay.FromSingleDay = false;

                                    myDay.Included = true;

                                    myDay.Series.Add(this);
                                    returnValue.Add(myDay);
                                }
                                else if (repeatEndKind == BIG.Static.Enum.CalendarSerieRepeatEndKind.FIXED_TIMES)
                                    excludedCount++;
                            }
                            else if (ExecutionLoop == 1 && repeatKind == BIG.Static.Enum.CalendarSerieRepeatKind.WEEK && repeatEndKind == BIG.Static.Enum.CalendarSerieRepeatEndKind.FIXED_TIMES && !IsDayOfWeekActive(tmpDate.DayOfWeek))
                                excludedCount++;
                            // Dates only ever grow, so once past ToDate nothing further can land
                            // in the range. This break, and the one below for a date that does not
                            // advance, are the only exits for NEVER-ending series and for
                            // FIXED_TIMES counts beyond the range.
                            if (tmpDate.CompareTo(ToDate) > 0)
                                break;

                            // Passing the current date as LastExecutionDay makes each step
                            // relative to the previous repetition and not to startDate; the
                            // non-SAME_DAY month kind still takes its weekday position from
                            // startDate.
                            DateTime nextDate = GetNextRepetitionDate(tmpDate, ref ExecutionLoop);
                            if (nextDate.CompareTo(tmpDate) <= 0)
                                break;
                            tmpDate = nextDate;
                        }
                        else
                            break;
                    }
                }
            }

            return returnValue;
        }
        #endregion
    }

    /// <summary>
    /// Exposed to COM like the serie class, through IBIGCalendarDay, and implements IComparable so
    /// a list of days can be sorted by date.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)] [ComVisible(true)]
    public class BIGCalendarDay : IBIGCalendarDay, IComparable
    {
        #region Variables
        /// <summary>
        /// Day, month and year start at 0, which is not a valid date; CompareTo builds a DateTime
        /// from them and throws ArgumentOutOfRangeException until all three hold a real date.
        /// </summary>
        private int day = 0;
        private int month = 0;
        private int year = 0;
        /// <summary>
        /// Holds references to the series that produced this day; GetDaysByRange adds the
        /// generating serie object itself.
        /// </summary>
        private List<BIGCalendarSerieDB> series = new List<BIGCalendarSerieDB>();
        private Boolean included = false;
        private Boolean fromSerie = false;
        private Boolean fromSingleDay = false;
        #endregion
        public BIGCalendarDay()
        {
        }
        /// <summary>
        /// Orders by calendar date only, ignoring Series and the flags. Null or an object of any
        /// other type throws ArgumentException, because the as-cast yields null for both.
        /// </summary>
        public int CompareTo(object obj)
        {
            BIGCalendarDay thisDay = obj as BIGCalendarDay;
            if (thisDay != null)
            {
                DateTime thisDate = new DateTime(Year, Month, Day);
                DateTime compareDate = new DateTime(thisDay.Year, thisDay.Month, thisDay.Day);
                return thisDate.CompareTo(compareDate);
            }
            else
                throw new ArgumentException("Object is not a BIGCalendarDay");
        }
        /// <summary>
        /// Treats days as equal by year, month and day only, so two entries for the same date from
        /// different series match in hash-based collections.
        /// </summary>
        public class Comparer : IEqualityComparer<BIGCalendarDay>
        {
            public bool Equals(BIGCalendarDay CalendarDayX, BIGCalendarDay CalendarDayY)
            {
                //Check whether the compared objects reference the same data.
                if (Object.ReferenceEquals(CalendarDayX, CalendarDayY))
                    return true;

                //Check whether any of the compared objects is null.
                if (Object.ReferenceEquals(CalendarDayX, null) || Object.ReferenceEquals(CalendarDayY, null))
                    return false;

                //Check whether the Calendar Days properties are equal.
                return CalendarDayX.Day == CalendarDayY.Day && CalendarDayX.Month == CalendarDayY.Month && CalendarDayX.Year == CalendarDayY.Year;
            }

            /// <summary>
            /// XORs the three values, so swapped day and month in the same year, such as the 3rd of
            /// month 5 and the 5th of month 3, hash alike and are then told apart by Equals. Null
            /// hashes to 0.
            /// </summary>
            public int GetHashCode(BIGCalendarDay CalendarDay)
            {
                //Check whether the object is null
                if (Object.ReferenceEquals(CalendarDay, null)) return 0;

                // Get hash code for the day field.
                int hashCalendarDay = CalendarDay.Day.GetHashCode();

                // Get hash code for the month field    
                int hashDayMonth = CalendarDay.Month.GetHashCode();

                //Get hash code for the year field.
                int hashDayYear = CalendarDay.Year.GetHashCode();

                //Calculate the hash code for the day.
                return hashCalendarDay ^ hashDayMonth ^ hashDayYear;
            }
        }

        #region PROPERTIES
        public int Day
        {
            get { return day; }
            set { day = value; }
        }
        public int Month
        {
            get { return month; }
            set { month = value; }
        }
        public int Year
        {
            get { return year; }
            set { year = value; }
        }
        public Boolean FromSerie
        {
            get { return fromSerie; }
            set { fromSerie = value; }
        }
        public Boolean FromSingleDay
        {
            get { return fromSingleDay; }
            set { fromSingleDay = value; }
        }
        public Boolean Included
        {
            get { return included; }
            set { included = value; }
        }
        /// <summary>
        /// The setter replaces the list reference and may set it to null, which SeriesCount and
        /// GetSerie both guard against.
        /// </summary>
        public List<BIGCalendarSerieDB> Series
        {
            get { return series; }
            set { series = value; }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Returns 0 instead of throwing when Series was set to null.
        /// </summary>
        public int SeriesCount()
        {
            if (series != null)
                return series.Count;
            else
                return 0;
        }
        /// <summary>
        /// Returns null when Series is null or Index is past the end; only the upper bound is
        /// checked, so Index must not be negative.
        /// </summary>
        public BIGCalendarSerieDB GetSerie(int Index)
        {
            if (series != null && Index < series.Count)
                return series[Index];
            else
                return null;
        }
        #endregion
    }
}

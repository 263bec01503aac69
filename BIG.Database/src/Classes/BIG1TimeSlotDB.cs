/*
 * Persists one row of the 1_TIME_SLOTS table: two start/end time pairs, seven weekday flags, an
 * all-days flag, start and end days and a Positive flag. SaveChanges inserts when fi is -1;
 * otherwise it updates, but only if GetSaveChangesTraceNotes finds a field that differs from the
 * previous_ snapshot. UpdatePreviousValues then refreshes that snapshot. Save and Delete both also
 * touch TIME_SLOTS rows whose ID_1TIMESLOT_1 to ID_1TIMESLOT_8 columns equal fi. DayOfWeek is
 * aliased to BIG.Static.Enum.DayOfWeek, so START_DAY and END_DAY hold that enum's integers, not
 * System.DayOfWeek's.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using DayOfWeek = BIG.Static.Enum.DayOfWeek;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach
    /// these members only through IBIG1TimeSlotDB. COM creation also depends on the public
    /// parameterless constructor below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIG1TimeSlotDB : BIGAbstractClassDB, IBIG1TimeSlotDB
    {
        #region VARIABILI_LOCALI

        /// <summary>
        /// Saved to START_DAY as the integer cast of the aliased enum. The default is that enum's
        /// zero value, which matches the default of previous_startDay.
        /// </summary>
        private DayOfWeek startDay;
        private DayOfWeek endDay;
        /// <summary>
        /// Saved to ALL_DAYS as a bit. Nothing in this class ties it to the seven activeDay flags;
        /// each is stored independently.
        /// </summary>
        private bool allDays;
        /// <summary>
        /// Through the ActiveOn properties, activeDay0 to activeDay6 map to Monday through Sunday
        /// and are written to ACTIVE_DAY_0 to ACTIVE_DAY_6. For example, ActiveOnSunday = true sets
        /// activeDay6, and the saved row gets GetBitFromBoolean(true) in ACTIVE_DAY_6.
        /// </summary>
        private bool activeDay0;
        private bool activeDay1;
        private bool activeDay2;
        private bool activeDay3;
        private bool activeDay4;
        private bool activeDay5;
        private bool activeDay6;
        /// <summary>
        /// DateTime.MinValue is the starting value. It is passed to Conversion.DateTimeToSQL like
        /// any other value when saving, and it equals the matching previous_ default, so an
        /// untouched time produces no trace difference.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MinValue;
        /// <summary>
        /// Defaults to true, as does previous_positive, so a new object shows no POSITIVE
        /// difference until the flag is changed.
        /// </summary>
        private bool positive = true;
        /// <summary>
        /// Second time window, saved in START_TIME2 and END_TIME2 and traced separately from the
        /// first pair.
        /// </summary>
        private DateTime startTime2 = DateTime.MinValue;
        private DateTime endTime2 = DateTime.MinValue;

        //private variabili locali per storicizzare le modifiche

        private DayOfWeek previous_startDay;
        /// <summary>
        /// Each previous_ field mirrors one persisted field and holds its value as of the last
        /// UpdatePreviousValues call. Their defaults equal the live fields' defaults, so a freshly
        /// built object compares as unchanged.
        /// </summary>
        private DayOfWeek previous_endDay;
        private bool previous_allDays;
        private DateTime previous_startTime = DateTime.MinValue;
        private DateTime previous_endTime = DateTime.MinValue;
        private bool previous_activeDay0;
        private bool previous_activeDay1;
        private bool previous_activeDay2;
        private bool previous_activeDay3;
        private bool previous_activeDay4;
        private bool previous_activeDay5;
        private bool previous_activeDay6;
        private bool previous_positive = true;
        private DateTime previous_startTime2 = DateTime.MinValue;
        private DateTime previous_endTime2 = DateTime.MinValue;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Leaves connection and trace settings to the base class's parameterless constructor.
        /// </summary>
        public BIG1TimeSlotDB()
        {

        }

        public BIG1TimeSlotDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Like the previous constructor, but also passes a Logger by reference to the base
        /// constructor. The methods below log exceptions through bigLogger and skip logging when it
        /// is null.
        /// </summary>
        public BIG1TimeSlotDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        #endregion

        #region PROPERTIES

        public DayOfWeek StartDay
        {
            get { return startDay; }
            set { startDay = value; }
        }

        public DayOfWeek EndDay
        {
            get { return endDay; }
            set { endDay = value; }
        }

        /// <summary>
        /// The getter formats startTime with GetTimeStampWelbeRiaFormat, passing false as the
        /// second argument. The setter first runs the value through Conversion.DelphiValueToString,
        /// then parses the result with GetDateTimeWelbeRiaFormat, so it writes the same startTime
        /// field that StartTime exposes.
        /// </summary>
        public string StartTimeAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(startTime, false); }
            set { startTime = (BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value))); }
        }

        /// <summary>
        /// Same conversions as StartTimeAsString, applied to endTime. There are no string accessors
        /// for the second pair; StartTime2 and EndTime2 are set only as DateTime.
        /// </summary>
        public string EndTimeAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(endTime, false); }
            set { endTime = (BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value))); }
        }

        public bool AllDays
        {
            get { return allDays; }
            set { allDays = value; }
        }

        /// <summary>
        /// Neither this setter nor EndTime's checks order against the other time; values are stored
        /// exactly as given.
        /// </summary>
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public DateTime StartTime2
        {
            get { return startTime2; }
            set { startTime2 = value; }
        }

        public DateTime EndTime2
        {
            get { return endTime2; }
            set { endTime2 = value; }
        }

        /// <summary>
        /// Monday is index 0 in the activeDay fields and in the ACTIVE_DAY_n columns, and the order
        /// continues to Sunday at index 6.
        /// </summary>
        public bool ActiveOnMonday
        {
            get { return activeDay0; }
            set { activeDay0 = value; }
        }

        public bool ActiveOnTuesday
        {
            get { return activeDay1; }
            set { activeDay1 = value; }
        }

        public bool ActiveOnWednesday
        {
            get { return activeDay2; }
            set { activeDay2 = value; }
        }

        public bool ActiveOnThursday
        {
            get { return activeDay3; }
            set { activeDay3 = value; }
        }

        public bool ActiveOnFriday
        {
            get { return activeDay4; }
            set { activeDay4 = value; }
        }

        public bool ActiveOnSaturday
        {
            get { return activeDay5; }
            set { activeDay5 = value; }
        }

        public bool ActiveOnSunday
        {
            get { return activeDay6; }
            set { activeDay6 = value; }
        }

        /// <summary>
        /// Stored in POSITIVE as a bit; no code in this class reads it to change behaviour.
        /// </summary>
        public bool Positive
        {
            get { return positive; }
            set { positive = value; }
        }

        #endregion

        #region OVERRIDE_METHODS

        /// <summary>
        /// Copies every persisted field into its previous_ twin. SaveChanges calls this after a
        /// save in which no command threw, so the next diff reports only edits made since then.
        /// Being public, it also lets a caller align the snapshot after filling fields by other
        /// means; otherwise the first update treats every value that differs from the defaults as
        /// an edit.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_startDay = startDay;
            previous_endDay = endDay;
            previous_allDays = allDays;
            previous_startTime = startTime;
            previous_endTime = endTime;
            previous_activeDay0 = activeDay0;
            previous_activeDay1 = activeDay1;
            previous_activeDay2 = activeDay2;
            previous_activeDay3 = activeDay3;
            previous_activeDay4 = activeDay4;
            previous_activeDay5 = activeDay5;
            previous_activeDay6 = activeDay6;
            previous_positive = positive;
            previous_startTime2 = startTime2;
            previous_endTime2 = endTime2;
        }

        /// <summary>
        /// Base-class hook. It reports only changed fields by delegating with TraceAll false.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Calls AddDifferenceToTraceNote once for each field whose current value differs from its
        /// previous_ twin, or for every field when TraceAll is true. An empty result means no
        /// difference was found, and SaveChanges uses that to skip the UPDATE. Times are compared
        /// as DateTime values but written in GetTimeStampWelbeRiaFormat form.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool TraceAll)
        {
            // Starts empty and is appended to by reference in a fixed order: START_TIME, END_TIME,
            // ACTIVE_DAY_0 to 6, ALL_DAYS, START_DAY, END_DAY, POSITIVE, START_TIME2, END_TIME2.
            string localSaveChangesTraceNotes = "";

            try
            {
                // Storicizzazioni modifiche
                
                if (TraceAll || previous_startTime != startTime)
                {
                    // Example: if previous_startTime is 08:00 and startTime is 09:00, they differ,
                    // so one START_TIME entry is added with both formatted values. Equal values
                    // add nothing unless TraceAll is set.
                    AddDifferenceToTraceNote("START_TIME", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(previous_startTime, false), BIG.Static.BIG.GetTimeStampWelbeRiaFormat(startTime, false), ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_endTime != endTime)
                {
                    AddDifferenceToTraceNote("END_TIME", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(previous_endTime, false), BIG.Static.BIG.GetTimeStampWelbeRiaFormat(endTime, false), ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay0 != activeDay0)
                {
                    // Boolean and enum fields are passed to AddDifferenceToTraceNote as raw values
                    // rather than formatted strings.
                    AddDifferenceToTraceNote("ACTIVE_DAY_0", previous_activeDay0, activeDay0, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay1 != activeDay1)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_1", previous_activeDay1, activeDay1, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay2 != activeDay2)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_2", previous_activeDay2, activeDay2, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay3 != activeDay3)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_3", previous_activeDay3, activeDay3, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay4 != activeDay4)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_4", previous_activeDay4, activeDay4, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay5 != activeDay5)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_5", previous_activeDay5, activeDay5, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_activeDay6 != activeDay6)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_6", previous_activeDay6, activeDay6, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_allDays != allDays)
                {
                    AddDifferenceToTraceNote("ALL_DAYS", previous_allDays, allDays, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_startDay != startDay)
                {
                    AddDifferenceToTraceNote("START_DAY", previous_startDay, startDay, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_endDay != endDay)
                {
                    AddDifferenceToTraceNote("END_DAY", previous_endDay, endDay, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_positive != positive)
                {
                    AddDifferenceToTraceNote("POSITIVE", previous_positive, positive, ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_startTime2 != startTime2)
                {
                    AddDifferenceToTraceNote("START_TIME2", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(previous_startTime2, false), BIG.Static.BIG.GetTimeStampWelbeRiaFormat(startTime2, false), ref localSaveChangesTraceNotes);
                }

                if (TraceAll || previous_endTime2 != endTime2)
                {
                    AddDifferenceToTraceNote("END_TIME2", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(previous_endTime2, false), BIG.Static.BIG.GetTimeStampWelbeRiaFormat(endTime2, false), ref localSaveChangesTraceNotes);
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged, when a logger exists, and then swallowed, so the caller
                // gets whatever notes were built before the failure.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
                }
            }

            return localSaveChangesTraceNotes;
        }

        /// <summary>
        /// Sets the trace classification fields: DATABASE area, CONFIG_PARAM_SETTINGS section, and
        /// NONE for category and subcategory.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.DATABASE;
            traceSection = BIG.Static.Enum.BlackBox.Section.CONFIG_PARAM_SETTINGS;
            traceCategory = BIG.Static.Enum.BlackBox.Category.NONE;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NONE;

            // fj receives the same literal that the SQL below uses as the table name.
            fj = "1_TIME_SLOTS";
        }

        /// <summary>
        /// Writes the current field values to 1_TIME_SLOTS and returns true on success. On any
        /// exception it logs, copies the message into ExceptionMessage and returns false. One
        /// connection is opened, reused for every command, and closed in finally whatever the
        /// outcome.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool localOut = false;
            var localConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                localConn.ConnectionString = connectionString;

                var localComm = new SqlCommand();

                localComm.Connection = localConn;
                localComm.CommandType = CommandType.Text;
                // AddWithValue with a plain null leaves the parameter without a value, so the
                // coalesce binds an empty string instead and @USERNAME is always defined.
                localComm.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");

                localConn.Open();

                // fi equal to -1 selects the INSERT branch. Any other value is used as the ID in
                // the UPDATE's WHERE clause.
                if (fi == -1) //Se nuovo record (la chiave esterna è -1) effettuo insert...
                {
                    // Values are placed in the text through Conversion helpers, booleans as bits
                    // and days as enum integers; only the username is a parameter. SET NOCOUNT ON
                    // drops the insert's row-count message. SCOPE_IDENTITY() returns the identity
                    // generated in this scope, which ExecuteScalar reads as the first column of
                    // the first row.
                    localComm.CommandText = "SET NOCOUNT ON; " +
                                            "INSERT INTO [1_TIME_SLOTS](START_TIME,END_TIME,START_TIME2,END_TIME2,ACTIVE_DAY_0,ACTIVE_DAY_1,ACTIVE_DAY_2,ACTIVE_DAY_3,ACTIVE_DAY_4,ACTIVE_DAY_5,ACTIVE_DAY_6,POSITIVE,ALL_DAYS,START_DAY,END_DAY, USERNAME, TIMESTAMP)" +
                                            "VALUES(" +
                                            Conversion.DateTimeToSQL(startTime) + ", " +
                                            Conversion.DateTimeToSQL(endTime) + "," +
                                            Conversion.DateTimeToSQL(startTime2) + ", " +
                                            Conversion.DateTimeToSQL(endTime2) + "," +
                                            Conversion.GetBitFromBoolean(activeDay0).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay1).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay2).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay3).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay4).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay5).ToString() + "," +
                                            Conversion.GetBitFromBoolean(activeDay6).ToString() + "," +
                                            Conversion.GetBitFromBoolean(positive).ToString() + "," +
                                            Conversion.GetBitFromBoolean(allDays).ToString() + "," +
                                            ((int)startDay).ToString() + "," +
                                            ((int)endDay).ToString() + "," +
                                            "@USERNAME,GETDATE())" +
                                            "SELECT SCOPE_IDENTITY() AS ANAID;";

                    // Convert.ToInt32 turns the numeric SCOPE_IDENTITY result into an int. fi is
                    // assigned before the trace call, so the trace text shows the new value.
                    fi = Convert.ToInt32(localComm.ExecuteScalar());

                    localOut = true;

                    if (traceActive)
                    {
                        // Insert traces log every field by passing TraceAll true, because the row
                        // has no earlier state to compare against.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, localComm.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else // Altrimenti update
                {
                    // One call provides both change detection and trace text. The same string is
                    // reused for SaveTrace, so the logged differences match what triggered the
                    // UPDATE.
                    string localTraceChanges = GetSaveChangesTraceNotes();

                    if (localTraceChanges.Length > 0)
                    {

                        // Every column is rewritten, not only the changed ones. USERNAME and
                        // TIMESTAMP are refreshed, and the WHERE clause targets the row whose ID
                        // equals fi.
                        localComm.CommandText = "UPDATE [1_TIME_SLOTS] SET START_TIME=" + Conversion.DateTimeToSQL(startTime) + ", " +
                                                                                "END_TIME=" + Conversion.DateTimeToSQL(endTime) + ", " +
                                                                                "START_TIME2=" + Conversion.DateTimeToSQL(startTime2) + ", " +
                                                                                "END_TIME2=" + Conversion.DateTimeToSQL(endTime2) + ", " +
                                                                                "ACTIVE_DAY_0 = " + Conversion.GetBitFromBoolean(activeDay0).ToString() + ", " +
                                                                                "ACTIVE_DAY_1 = " + Conversion.GetBitFromBoolean(activeDay1).ToString() + ", " +
                                                                                "ACTIVE_DAY_2 = " + Conversion.GetBitFromBoolean(activeDay2).ToString() + ", " +
                                                                                "ACTIVE_DAY_3 = " + Conversion.GetBitFromBoolean(activeDay3).ToString() + ", " +
                                                                                "ACTIVE_DAY_4 = " + Conversion.GetBitFromBoolean(activeDay4).ToString() + ", " +
                                                                                "ACTIVE_DAY_5 = " + Conversion.GetBitFromBoolean(activeDay5).ToString() + ", " +
                                                                                "ACTIVE_DAY_6 = " + Conversion.GetBitFromBoolean(activeDay6).ToString() + ", " +
                                                                                "POSITIVE = " + Conversion.GetBitFromBoolean(positive).ToString() + ", " +
                                                                                "ALL_DAYS = " + Conversion.GetBitFromBoolean(allDays).ToString() + ", " +
                                                                                "START_DAY = " + ((int)startDay).ToString() + ", " +
                                                                                "END_DAY = " + ((int)endDay).ToString() + ", " +
                                                                                "USERNAME=@USERNAME, " +
                                                                                "TIMESTAMP = GETDATE()  " +
                                                "WHERE ID=" + fi + ";";

                        // True only if at least one row matched. If no row has that ID, the result
                        // is false but nothing throws, so the TIME_SLOTS update and
                        // UpdatePreviousValues still run.
                        localOut = localComm.ExecuteNonQuery() > 0;

                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, localComm.CommandText, localTraceChanges);
                        }
                        }
                    else
                    {
                        // Nothing changed, so 1_TIME_SLOTS is not touched. The method still
                        // reports success and falls through to the TIME_SLOTS timestamp update
                        // below.
                        localOut = true;
                    }
                }


                // Runs after both branches, even when no field changed. Every TIME_SLOTS row that
                // references fi in any of its eight ID_1TIMESLOT columns gets a new TIMESTAMP and
                // USERNAME. Its affected-row count is ignored, so zero matches do not change the
                // result.
                localComm.CommandText = "update [TIME_SLOTS] set [TIMESTAMP] = GETDATE(), USERNAME=@USERNAME where " +
                                        "ID_1TIMESLOT_1 =" + fi + " OR " +
                                        "ID_1TIMESLOT_2 =" + fi + " OR " +
                                        "ID_1TIMESLOT_3 =" + fi + " OR " +
                                        "ID_1TIMESLOT_4 =" + fi + " OR " +
                                        "ID_1TIMESLOT_5 =" + fi + " OR " +
                                        "ID_1TIMESLOT_6 =" + fi + " OR " +
                                        "ID_1TIMESLOT_7 =" + fi + " OR " +
                                        "ID_1TIMESLOT_8 =" + fi;

                localComm.ExecuteNonQuery();

                // Reached only when no command threw, so after an exception the snapshot keeps its
                // old values and the next save sees the same differences. If the TIME_SLOTS update
                // throws after an INSERT, the new row exists and fi holds its ID, yet the method
                // returns false.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", exc.Message);
                }

                ExceptionMessage = exc.Message;
                localOut = false;
            }
            finally
            {
                // The state check covers failures before Open, when the connection was never
                // opened.
                if (localConn != null && localConn.State != System.Data.ConnectionState.Closed)
                {
                    localConn.Close();
                }
            }

            return localOut;
        }

        /// <summary>
        /// Clears every TIME_SLOTS column that points at this row, deletes the row from
        /// 1_TIME_SLOTS, then sets fi back to -1 so a later SaveChanges on the same object inserts
        /// a new row. Errors are logged and return false; unlike SaveChanges, there is no out
        /// parameter for the exception message.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool localOut = false;
            var localConn = new SqlConnection();

            try
            {
                localConn.ConnectionString = connectionString;

                var localComm = new SqlCommand();

                localComm.Connection = localConn;
                localComm.CommandType = CommandType.Text;

                localConn.Open();


                // The eight reference columns are cleared one statement each before the DELETE, so
                // no TIME_SLOTS row is left holding an ID that no longer exists in 1_TIME_SLOTS.
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_1 = null where ID_1TIMESLOT_1 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_2 = null where ID_1TIMESLOT_2 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_3 = null where ID_1TIMESLOT_3 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_4 = null where ID_1TIMESLOT_4 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_5 = null where ID_1TIMESLOT_5 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_6 = null where ID_1TIMESLOT_6 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_7 = null where ID_1TIMESLOT_7 =" + fi;
                localComm.ExecuteNonQuery();
                localComm.CommandText = "update [TIME_SLOTS] set ID_1TIMESLOT_8 = null where ID_1TIMESLOT_8 =" + fi;
                localComm.ExecuteNonQuery();

                // The DELETE's affected count is not checked, so a missing row still ends in true.
                localComm.CommandText = "DELETE FROM [1_TIME_SLOTS] WHERE ID=" + fi;
                localComm.ExecuteNonQuery();

                if (traceActive)
                {
                    // Traced before fi is reset, so the message carries the removed ID. TraceAll
                    // true records every field value of the deleted row, and CommandText at this
                    // point holds the DELETE statement.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, localComm.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                }
               
                fi = -1;
                
                localOut = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "Delete", exc.Message);
                }

                // On failure fi keeps its value, because the reset to -1 comes only after every
                // command has run.
                localOut = false;
            }
            finally
            {
                if (localConn != null && localConn.State != System.Data.ConnectionState.Closed)
                {
                    localConn.Close();
                }
            }

            return localOut;
        }

        #endregion
    }
}

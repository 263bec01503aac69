/*
 * Holds one row of the 24_TIME_SLOTS table as seven day flags and twenty-four strip flags, and
 * writes it back with SaveChanges or removes it with Delete. Each flag has a previous_ twin:
 * UpdatePreviousValues copies the current flags into the twins, and GetSaveChangesTraceNotes
 * compares the two sets to build a note of what differs. SaveChanges inserts when fi is -1.
 * Otherwise it sends an UPDATE only if that note is non-empty, then stamps the linked TIME_SLOTS
 * rows and refreshes the snapshot. Delete removes the row and sets fi back to -1, so a later
 * SaveChanges takes the insert path. Trace records through SaveTrace are written only when
 * traceActive is set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach the object only
    /// through the interfaces it implements, such as IBIG24TimeSlotDB.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIG24TimeSlotDB : BIGAbstractClassDB, IBIG24TimeSlotDB
    {
        /// <summary>
        /// Day flags indexed 0 to 6. The properties below map index 0 to Monday through index 6 to
        /// Sunday, and each index is saved to the ACTIVE_DAY column with the same number, so
        /// ACTIVE_DAY_0 holds the Monday flag.
        /// </summary>
        private bool activeDay0;
        private bool activeDay1;
        private bool activeDay2;
        private bool activeDay3;
        private bool activeDay4;
        private bool activeDay5;
        private bool activeDay6;

        /// <summary>
        /// Twenty-four strip flags, saved to the TIME_STRIP column with the same index. Like the
        /// day flags, they start false until a setter changes them.
        /// </summary>
        private bool timeStrip0;        
        private bool timeStrip1;
        private bool timeStrip2;
        private bool timeStrip3;
        private bool timeStrip4;
        private bool timeStrip5;
        private bool timeStrip6;
        private bool timeStrip7;
        private bool timeStrip8;
        private bool timeStrip9;
        private bool timeStrip10;
        private bool timeStrip11;
        private bool timeStrip12;
        private bool timeStrip13;
        private bool timeStrip14;
        private bool timeStrip15;
        private bool timeStrip16;
        private bool timeStrip17;
        private bool timeStrip18;
        private bool timeStrip19;
        private bool timeStrip20;
        private bool timeStrip21;
        private bool timeStrip22;
        private bool timeStrip23;

        /// <summary>
        /// Snapshot of the day flags as of the last UpdatePreviousValues call, the only code in
        /// this class that writes them. The trace notes and the update decision in SaveChanges both
        /// compare against these.
        /// </summary>
        private bool previous_activeDay0;
        private bool previous_activeDay1;
        private bool previous_activeDay2;
        private bool previous_activeDay3;
        private bool previous_activeDay4;
        private bool previous_activeDay5;
        private bool previous_activeDay6;

        /// <summary>
        /// Snapshot of the strip flags, kept the same way. A strip whose current value differs from
        /// its snapshot is enough to make SaveChanges send an UPDATE.
        /// </summary>
        private bool previous_timeStrip0;
        private bool previous_timeStrip1;
        private bool previous_timeStrip2;
        private bool previous_timeStrip3;
        private bool previous_timeStrip4;
        private bool previous_timeStrip5;
        private bool previous_timeStrip6;
        private bool previous_timeStrip7;
        private bool previous_timeStrip8;
        private bool previous_timeStrip9;
        private bool previous_timeStrip10;
        private bool previous_timeStrip11;
        private bool previous_timeStrip12;
        private bool previous_timeStrip13;
        private bool previous_timeStrip14;
        private bool previous_timeStrip15;
        private bool previous_timeStrip16;
        private bool previous_timeStrip17;
        private bool previous_timeStrip18;
        private bool previous_timeStrip19;
        private bool previous_timeStrip20;
        private bool previous_timeStrip21;
        private bool previous_timeStrip22;
        private bool previous_timeStrip23;

        /// <summary>
        /// Setters change only the current field and leave the snapshot as it was until
        /// UpdatePreviousValues runs, which is how the next save detects the change.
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

        /// <summary>
        /// Sunday is the last index, 6, so the table's ACTIVE_DAY_6 column carries this flag.
        /// </summary>
        public bool ActiveOnSunday
        {
            get { return activeDay6; }
            set { activeDay6 = value; }
        }

        /// <summary>
        /// Strip properties are plain pass-throughs with no range check or tie to the day flags, so
        /// any combination of the 31 flags can be saved.
        /// </summary>
        public bool TimeStrip0
        {
            get { return timeStrip0; }
            set { timeStrip0 = value; }
        }

        public bool TimeStrip1
        {
            get { return timeStrip1; }
            set { timeStrip1 = value; }
        }
        public bool TimeStrip2
        {
            get { return timeStrip2; }
            set { timeStrip2 = value; }
        }
        public bool TimeStrip3
        {
            get { return timeStrip3; }
            set { timeStrip3 = value; }
        }
        public bool TimeStrip4
        {
            get { return timeStrip4; }
            set { timeStrip4 = value; }
        }
        public bool TimeStrip5
        {
            get { return timeStrip5; }
            set { timeStrip5 = value; }
        }
        public bool TimeStrip6
        {
            get { return timeStrip6; }
            set { timeStrip6 = value; }
        }
        public bool TimeStrip7
        {
            get { return timeStrip7; }
            set { timeStrip7 = value; }
        }

        public bool TimeStrip8
        {
            get { return timeStrip8; }
            set { timeStrip8 = value; }
        }

        public bool TimeStrip9
        {
            get { return timeStrip9; }
            set { timeStrip9 = value; }
        }

        public bool TimeStrip10
        {
            get { return timeStrip10; }
            set { timeStrip10 = value; }
        }

        public bool TimeStrip11
        {
            get { return timeStrip11; }
            set { timeStrip11 = value; }
        }

        public bool TimeStrip12
        {
            get { return timeStrip12; }
            set { timeStrip12 = value; }
        }

        public bool TimeStrip13
        {
            get { return timeStrip13; }
            set { timeStrip13 = value; }
        }

        public bool TimeStrip14
        {
            get { return timeStrip14; }
            set { timeStrip14 = value; }
        }

        public bool TimeStrip15
        {
            get { return timeStrip15; }
            set { timeStrip15 = value; }
        }

        public bool TimeStrip16
        {
            get { return timeStrip16; }
            set { timeStrip16 = value; }
        }

        public bool TimeStrip17
        {
            get { return timeStrip17; }
            set { timeStrip17 = value; }
        }

        public bool TimeStrip18
        {
            get { return timeStrip18; }
            set { timeStrip18 = value; }
        }

        public bool TimeStrip19
        {
            get { return timeStrip19; }
            set { timeStrip19 = value; }
        }

        public bool TimeStrip20
        {
            get { return timeStrip20; }
            set { timeStrip20 = value; }
        }

        public bool TimeStrip21
        {
            get { return timeStrip21; }
            set { timeStrip21 = value; }
        }

        public bool TimeStrip22
        {
            get { return timeStrip22; }
            set { timeStrip22 = value; }
        }

        public bool TimeStrip23
        {
            get { return timeStrip23; }
            set { timeStrip23 = value; }
        }

        /// <summary>
        /// All three constructors only forward their arguments unchanged to the base class. No
        /// field of this class is set here, so every flag and snapshot starts false.
        /// </summary>
        public BIG24TimeSlotDB() : base() { }
        public BIG24TimeSlotDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }
        public BIG24TimeSlotDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }

        /// <summary>
        /// Copies all 31 current flags into their previous_ twins, after which
        /// GetSaveChangesTraceNotes(false) finds no difference until a flag changes again.
        /// SaveChanges calls this only after its statements succeed, so after an exception the
        /// pending differences remain for the next attempt.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_activeDay0 = this.activeDay0;
            this.previous_activeDay1 = this.activeDay1;
            this.previous_activeDay2 = this.activeDay2;
            this.previous_activeDay3 = this.activeDay3;
            this.previous_activeDay4 = this.activeDay4;
            this.previous_activeDay5 = this.activeDay5;
            this.previous_activeDay6 = this.activeDay6;

            this.previous_timeStrip0 = this.timeStrip0;
            this.previous_timeStrip1 = this.timeStrip1;
            this.previous_timeStrip2 = this.timeStrip2;
            this.previous_timeStrip3 = this.timeStrip3;
            this.previous_timeStrip4 = this.timeStrip4;
            this.previous_timeStrip5 = this.timeStrip5;
            this.previous_timeStrip6 = this.timeStrip6;
            this.previous_timeStrip7 = this.timeStrip7;
            this.previous_timeStrip8 = this.timeStrip8;
            this.previous_timeStrip9 = this.timeStrip9;
            this.previous_timeStrip10 = this.timeStrip10;
            this.previous_timeStrip11 = this.timeStrip11;
            this.previous_timeStrip12 = this.timeStrip12;
            this.previous_timeStrip13 = this.timeStrip13;
            this.previous_timeStrip14 = this.timeStrip14;
            this.previous_timeStrip15 = this.timeStrip15;
            this.previous_timeStrip16 = this.timeStrip16;
            this.previous_timeStrip17 = this.timeStrip17;
            this.previous_timeStrip18 = this.timeStrip18;
            this.previous_timeStrip19 = this.timeStrip19;
            this.previous_timeStrip20 = this.timeStrip20;
            this.previous_timeStrip21 = this.timeStrip21;
            this.previous_timeStrip22 = this.timeStrip22;
            this.previous_timeStrip23 = this.timeStrip23;
        }

        /// <summary>
        /// Change-only form: passing false limits the note to flags that differ from the snapshot.
        /// SaveChanges uses this result both as the trace note and as the test for whether an
        /// UPDATE is needed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Checks days 0 to 6, then strips 0 to 23, in that fixed order. For each selected field it
        /// hands the column name, old value and new value to AddDifferenceToTraceNote, which
        /// receives sNotes by ref. With bTraceAll true, all 31 fields are passed whether or not
        /// they changed, as after an insert in SaveChanges and before removal in Delete. Example:
        /// if only timeStrip5 went from false to true since the last snapshot and bTraceAll is
        /// false, only the TIME_STRIP_5 call is made.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Starts empty. With bTraceAll false, it can only become non-empty through a call for
            // a field whose value differs from its snapshot, and SaveChanges relies on that.
            string sNotes = "";

            try
            {                
                // Names passed here are the table's column names, matching those in the INSERT and
                // UPDATE text.
                if (bTraceAll || this.previous_activeDay0 != this.activeDay0)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_0", this.previous_activeDay0, this.activeDay0, ref sNotes);
                }                
                if (bTraceAll || this.previous_activeDay1 != this.activeDay1)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_1", this.previous_activeDay1, this.activeDay1, ref sNotes);
                }
                if (bTraceAll || this.previous_activeDay2 != this.activeDay2)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_2", this.previous_activeDay2, this.activeDay2, ref sNotes);
                }
                if (bTraceAll || this.previous_activeDay3 != this.activeDay3)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_3", this.previous_activeDay3, this.activeDay3, ref sNotes);
                }                
                if (bTraceAll || this.previous_activeDay4 != this.activeDay4)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_4", this.previous_activeDay4, this.activeDay4, ref sNotes);
                }   
                if (bTraceAll || this.previous_activeDay5 != this.activeDay5)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_5", this.previous_activeDay5, this.activeDay5, ref sNotes);
                }
                if (bTraceAll || this.previous_activeDay6 != this.activeDay6)
                {
                    AddDifferenceToTraceNote("ACTIVE_DAY_6", this.previous_activeDay6, this.activeDay6, ref sNotes);
                }

                // Strip checks come after the day checks, so in the note every day entry precedes
                // every strip entry.
                if (bTraceAll || this.previous_timeStrip0 != this.timeStrip0)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_0", this.previous_timeStrip0, this.timeStrip0, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip1 != this.timeStrip1)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_1", this.previous_timeStrip1, this.timeStrip1, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip2 != this.timeStrip2)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_2", this.previous_timeStrip2, this.timeStrip2, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip3 != this.timeStrip3)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_3", this.previous_timeStrip3, this.timeStrip3, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip4 != this.timeStrip4)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_4", this.previous_timeStrip4, this.timeStrip4, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip5 != this.timeStrip5)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_5", this.previous_timeStrip5, this.timeStrip5, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip6 != this.timeStrip6)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_6", this.previous_timeStrip6, this.timeStrip6, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip7 != this.timeStrip7)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_7", this.previous_timeStrip7, this.timeStrip7, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip8 != this.timeStrip8)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_8", this.previous_timeStrip8, this.timeStrip8, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip9 != this.timeStrip9)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_9", this.previous_timeStrip9, this.timeStrip9, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip10 != this.timeStrip10)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_10", this.previous_timeStrip10, this.timeStrip10, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip11 != this.timeStrip11)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_11", this.previous_timeStrip11, this.timeStrip11, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip12 != this.timeStrip12)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_12", this.previous_timeStrip12, this.timeStrip12, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip13 != this.timeStrip13)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_13", this.previous_timeStrip13, this.timeStrip13, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip14 != this.timeStrip14)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_14", this.previous_timeStrip14, this.timeStrip14, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip15 != this.timeStrip15)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_15", this.previous_timeStrip15, this.timeStrip15, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip16 != this.timeStrip16)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_16", this.previous_timeStrip16, this.timeStrip16, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip17 != this.timeStrip17)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_17", this.previous_timeStrip17, this.timeStrip17, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip18 != this.timeStrip18)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_18", this.previous_timeStrip18, this.timeStrip18, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip19 != this.timeStrip19)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_19", this.previous_timeStrip19, this.timeStrip19, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip20 != this.timeStrip20)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_20", this.previous_timeStrip20, this.timeStrip20, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip21 != this.timeStrip21)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_21", this.previous_timeStrip21, this.timeStrip21, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip22 != this.timeStrip22)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_22", this.previous_timeStrip22, this.timeStrip22, ref sNotes);
                }
                if (bTraceAll || this.previous_timeStrip23 != this.timeStrip23)
                {
                    AddDifferenceToTraceNote("TIME_STRIP_23", this.previous_timeStrip23, this.timeStrip23, ref sNotes);
                }
            }
            catch (Exception e)
            {
                // Logging happens only when bigLogger is set; otherwise the exception is
                // dropped. On failure the notes gathered so far are returned, so the list can be
                // partial.
                if (bigLogger != null)
                {
                    // The class name and the current method's name, taken by reflection, go to the
                    // log along with the message.
                    bigLogger.Log(99, GetType().Name, MethodInfo.GetCurrentMethod().Name, e.Message);
                }
            }

            return sNotes;
        }
        /// <summary>
        /// Sets the area, section, category and subcategory values used for this class's trace
        /// records. fj receives the same text that SaveChanges and Delete use as the table name.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.FLEET_MANAGE;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.FLEET_COUNTRY;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.NONE;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NONE;
            this.fj = "24_TIME_SLOTS";
        }

        /// <summary>
        /// Opens one connection for all statements, picks insert or update from fi, then runs a
        /// second statement on TIME_SLOTS and refreshes the snapshot. Returns true when the insert
        /// ran, when the UPDATE reported at least one row, or when nothing needed updating. Any
        /// exception returns false, puts its message in ExceptionMessage and leaves the snapshot
        /// unchanged, and the finally block closes the connection.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bSaveSuccessful = false;
            // Created outside the try so the finally block can reach it whichever step fails.
            SqlConnection SQLConn = new SqlConnection();
            // Assigned up front because an out parameter must be set on every path; only the catch
            // replaces it.
            ExceptionMessage = "";

            try
            {
                SQLConn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = SQLConn;
                cmd.CommandType = CommandType.Text;
                // The user name is the only value sent as a parameter, and a null name is stored
                // as an empty string. This one command object also runs the TIME_SLOTS statement,
                // so that statement reuses the same parameter.
                cmd.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");

                SQLConn.Open();

                // fi equal to -1 selects the insert path. Delete sets it to -1, so a deleted
                // object saved again is inserted as a new row.
                if (this.fi == -1)  // insert
                {
                    // Column and value order must match: 7 day flags, 24 strip flags, then the
                    // user name and server time. SET NOCOUNT ON keeps the insert's row count out
                    // of the batch. SELECT SCOPE_IDENTITY() returns the identity this insert
                    // created in the current scope, which is the single scalar read below. Each
                    // flag goes into the SQL text as the string form of what
                    // Conversion.GetBitFromBoolean returns.
                    cmd.CommandText = "SET NOCOUNT ON; " + 
                        "INSERT INTO [24_TIME_SLOTS]" +
                        "(ACTIVE_DAY_0,ACTIVE_DAY_1,ACTIVE_DAY_2,ACTIVE_DAY_3,ACTIVE_DAY_4,ACTIVE_DAY_5,ACTIVE_DAY_6,TIME_STRIP_0,TIME_STRIP_1,TIME_STRIP_2,TIME_STRIP_3,TIME_STRIP_4,TIME_STRIP_5,TIME_STRIP_6,TIME_STRIP_7,TIME_STRIP_8,TIME_STRIP_9,TIME_STRIP_10,TIME_STRIP_11,TIME_STRIP_12,TIME_STRIP_13,TIME_STRIP_14,TIME_STRIP_15,TIME_STRIP_16,TIME_STRIP_17,TIME_STRIP_18,TIME_STRIP_19,TIME_STRIP_20,TIME_STRIP_21,TIME_STRIP_22,TIME_STRIP_23,USERNAME,[TIMESTAMP])" +
                        "VALUES(" +
                        Conversion.GetBitFromBoolean(this.activeDay0).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay1).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay2).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay3).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay4).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay5).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.activeDay6).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip0).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip1).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip2).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip3).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip4).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip5).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip6).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip7).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip8).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip9).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip10).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip11).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip12).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip13).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip14).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip15).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip16).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip17).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip18).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip19).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip20).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip21).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip22).ToString() + "," +
                        Conversion.GetBitFromBoolean(this.timeStrip23).ToString() + "," +
                        "@Username, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    // fi takes the new identity before tracing, so the trace reports it. Later
                    // saves then take the update path with WHERE ID set to this value.
                    this.fi = Convert.ToInt32(cmd.ExecuteScalar());

                    if (this.traceActive)
                    {
                        // After an insert the note lists all 31 fields (bTraceAll true), because
                        // there is no earlier row to compare against.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + this.fi + " " + GetSaveChangesTraceNotes(true));
                    }

                    bSaveSuccessful = true;
                }
                else // update
                {
                    // Computed before the UPDATE is built, and the same text serves as the trace
                    // note and the gate. If no flag differs from the snapshot, no UPDATE is sent
                    // and the result is still true.
                    string notes = GetSaveChangesTraceNotes();

                    if (notes.Length > 0)
                    {
                        // Every column is rewritten, not only the changed ones, and USERNAME and
                        // TIMESTAMP are refreshed each time.
                        cmd.CommandText = "UPDATE [24_TIME_SLOTS] SET " +
                            "ACTIVE_DAY_0 = " + Conversion.GetBitFromBoolean(this.activeDay0).ToString() + "," +
                            "ACTIVE_DAY_1 = " + Conversion.GetBitFromBoolean(this.activeDay1).ToString() + "," +
                            "ACTIVE_DAY_2 = " + Conversion.GetBitFromBoolean(this.activeDay2).ToString() + "," +
                            "ACTIVE_DAY_3 = " + Conversion.GetBitFromBoolean(this.activeDay3).ToString() + "," +
                            "ACTIVE_DAY_4 = " + Conversion.GetBitFromBoolean(this.activeDay4).ToString() + "," +
                            "ACTIVE_DAY_5 = " + Conversion.GetBitFromBoolean(this.activeDay5).ToString() + "," +
                            "ACTIVE_DAY_6 = " + Conversion.GetBitFromBoolean(this.activeDay6).ToString() + "," +

                            "TIME_STRIP_0 = " + Conversion.GetBitFromBoolean(this.timeStrip0).ToString() + "," +
                            "TIME_STRIP_1 = " + Conversion.GetBitFromBoolean(this.timeStrip1).ToString() + "," +
                            "TIME_STRIP_2 = " + Conversion.GetBitFromBoolean(this.timeStrip2).ToString() + "," +
                            "TIME_STRIP_3 = " + Conversion.GetBitFromBoolean(this.timeStrip3).ToString() + "," +
                            "TIME_STRIP_4 = " + Conversion.GetBitFromBoolean(this.timeStrip4).ToString() + "," +
                            "TIME_STRIP_5 = " + Conversion.GetBitFromBoolean(this.timeStrip5).ToString() + "," +
                            "TIME_STRIP_6 = " + Conversion.GetBitFromBoolean(this.timeStrip6).ToString() + "," +
                            "TIME_STRIP_7 = " + Conversion.GetBitFromBoolean(this.timeStrip7).ToString() + "," +
                            "TIME_STRIP_8 = " + Conversion.GetBitFromBoolean(this.timeStrip8).ToString() + "," +
                            "TIME_STRIP_9 = " + Conversion.GetBitFromBoolean(this.timeStrip9).ToString() + "," +
                            "TIME_STRIP_10 = " + Conversion.GetBitFromBoolean(this.timeStrip10).ToString() + "," +
                            "TIME_STRIP_11 = " + Conversion.GetBitFromBoolean(this.timeStrip11).ToString() + "," +
                            "TIME_STRIP_12 = " + Conversion.GetBitFromBoolean(this.timeStrip12).ToString() + "," +
                            "TIME_STRIP_13 = " + Conversion.GetBitFromBoolean(this.timeStrip13).ToString() + "," +
                            "TIME_STRIP_14 = " + Conversion.GetBitFromBoolean(this.timeStrip14).ToString() + "," +
                            "TIME_STRIP_15 = " + Conversion.GetBitFromBoolean(this.timeStrip15).ToString() + "," +
                            "TIME_STRIP_16 = " + Conversion.GetBitFromBoolean(this.timeStrip16).ToString() + "," +
                            "TIME_STRIP_17 = " + Conversion.GetBitFromBoolean(this.timeStrip17).ToString() + "," +
                            "TIME_STRIP_18 = " + Conversion.GetBitFromBoolean(this.timeStrip18).ToString() + "," +
                            "TIME_STRIP_19 = " + Conversion.GetBitFromBoolean(this.timeStrip19).ToString() + "," +
                            "TIME_STRIP_20 = " + Conversion.GetBitFromBoolean(this.timeStrip20).ToString() + "," +
                            "TIME_STRIP_21 = " + Conversion.GetBitFromBoolean(this.timeStrip21).ToString() + "," +
                            "TIME_STRIP_22 = " + Conversion.GetBitFromBoolean(this.timeStrip22).ToString() + "," +
                            "TIME_STRIP_23 = " + Conversion.GetBitFromBoolean(this.timeStrip23).ToString() + "," +
                            "USERNAME = @Username," +
                            "[TIMESTAMP] = GETDATE() " +
                            "WHERE ID=" + this.fi.ToString() + ";";

                        // Zero affected rows, as when no row has this ID, gives false. Execution
                        // still continues to the TIME_SLOTS statement and the snapshot refresh
                        // below.
                        bSaveSuccessful = (cmd.ExecuteNonQuery() > 0);

                        if (this.traceActive)
                        {
                            // Only the changed fields are traced, taken from the note computed
                            // before the UPDATE.
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, notes);
                        }
                    }
                    else
                        bSaveSuccessful = true;
                }

                // Runs after both branches, including the one where nothing changed, and stamps
                // TIMESTAMP and USERNAME on TIME_SLOTS rows whose ID_24TIMESLOT equals fi. Its row
                // count is ignored, so finding no matching row is not treated as an error.
                cmd.CommandText = "update [TIME_SLOTS] set [TIMESTAMP] = GETDATE(), USERNAME=@Username where [ID_24TIMESLOT] = " + this.fi.ToString();
                cmd.ExecuteNonQuery();

                // Taken last, only after every statement has succeeded, so the next call compares
                // against what was just written.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message);
                }

                // The caller gets the message even when bigLogger is null and nothing is logged.
                ExceptionMessage = ex.Message;
                bSaveSuccessful = false;
            }
            finally
            {
                if (SQLConn != null)
                {
                    // Closes only a connection that is not already closed. If opening never
                    // happened, for example because assigning the connection string threw, there
                    // is nothing to close.
                    if (SQLConn.State != ConnectionState.Closed)
                        SQLConn.Close();
                }
            }

            return bSaveSuccessful;
        }

        /// <summary>
        /// Deletes the row whose ID equals fi, traces it with all 31 current field values, then
        /// sets fi to -1. The row count is not checked, so a delete that matches no row still
        /// returns true. Only an exception gives false, and unlike SaveChanges no message is handed
        /// back. The flags, their snapshot and the TIME_SLOTS rows are left as they were.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bDeleteSuccessful = false;
            SqlConnection SQLConn = new SqlConnection();

            try
            {
                SQLConn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = SQLConn;
                cmd.CommandType = CommandType.Text;

                SQLConn.Open();

                cmd.CommandText = "DELETE FROM [24_TIME_SLOTS] WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // Written before fi is reset, so the trace records the removed ID rather than
                    // -1.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.REMOVE, cmd.CommandText, "Removed record ID = " + this.fi + " " + GetSaveChangesTraceNotes(true));
                }
                // Resetting to -1 makes the next SaveChanges take the insert path, which creates a
                // new row from the flags this object still holds.
                this.fi = -1;
                bDeleteSuccessful = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, MethodInfo.GetCurrentMethod().Name, ex.Message);
                }

                bDeleteSuccessful = false;
            }
            finally
            {
                // Same close-if-open cleanup as in SaveChanges, run whether the delete succeeded
                // or threw.
                if (SQLConn != null)
                {
                    if (SQLConn.State != ConnectionState.Closed)
                        SQLConn.Close();
                }
            }

            return bDeleteSuccessful;
        }
    }
}

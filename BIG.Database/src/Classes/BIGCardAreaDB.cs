/*
 * Holds one CARD_AREA row, whose columns hold card, time slot, area and calendar IDs plus
 * validity, lock and kind values, and writes it back with an insert-or-update flow keyed on fi.
 * Both insert and update let the server set TIMESTAMP with GETDATE() and then read it back into
 * timeStamp. The next update carries a timestamp condition, so the row changes only if its stored
 * timestamp still matches. GetSaveChangesTraceNotes compares the current values with the snapshot
 * from UpdatePreviousValues, and its bTraceAll overload lists every tracked field for the insert
 * and delete traces. After a successful save the snapshot and usernameEdit are refreshed; failures
 * are logged and return false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{

    /// <summary>
    /// Class as object to manage CARD_AREA &amp; DB table's records
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGCardAreaDB: BIGAbstractClassDB, IBIGCardAreaDB
    {
        #region "Private globals and constants"

        /// <summary>
        /// Values written if never set: card 0, time slot 1, area 0, calendar -1.
        /// </summary>
        private Int32 idCard = 0;
        private Int32 idTimeSlot = 1;
        private Int32 idArea = 0;
        /// <summary>
        /// isValid and kind are enums written as their integer values; until set they hold the
        /// enum's zero value.
        /// </summary>
        private Static.Enum.CardAreaValidKind isValid;
        private Int32 idCalendar = -1;
        /// <summary>
        /// calendarIsDefault follows the IDCalendar setter but can also be set on its own.
        /// </summary>
        private bool calendarIsDefault = true;
        private Boolean locked = false;
        /// <summary>
        /// reservationState, timeslotKind, timeslotIsDefault and calendarIsDefault are neither in
        /// the snapshot nor in the SQL, so changing only them leaves the trace notes empty and no
        /// UPDATE runs.
        /// </summary>
        private Static.Enum.ReservationState reservationState = Static.Enum.ReservationState.NotValued;
        private Static.Enum.TimeSlotKind timeslotKind;
        private bool timeslotIsDefault = false;

        /// <summary>
        /// The snapshot defaults equal the current-value defaults, so a fresh object shows no
        /// differences until a tracked field changes.
        /// </summary>
        private Int32 previous_idCard = 0;
        private Int32 previous_idTimeSlot = 1;
        private Int32 previous_idArea = 0;
        private Static.Enum.CardAreaValidKind previous_isValid;
        private Int32 previous_idCalendar = -1;
        private Boolean previous_locked = false;
        private Static.Enum.CardEnvironmentKind kind;
        private Static.Enum.CardEnvironmentKind previous_kind;
        #endregion

        #region "Constructors and destructors"

        public BIGCardAreaDB() : base()
        {
        }

        //*********************** New Instance Management
        public BIGCardAreaDB(String DBConnectionString, Boolean TraceActive) : base(DBConnectionString, TraceActive) { }

        public BIGCardAreaDB(ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        

        #endregion

        #region "Properties"

        public Int32 IDCard
        {
            get { return idCard; }
            set { idCard = value; }
        }

        public Int32 IDTimeSlot
        {
            get { return idTimeSlot; }
            set { idTimeSlot= value; }
        }

        public Int32 IDArea
        {
            get { return idArea; }
            set { idArea = value; }
        }

        public Static.Enum.CardAreaValidKind IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        public Boolean Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        public Static.Enum.TimeSlotKind TimeSlotKind
        {
            get { return timeslotKind; }
            set { timeslotKind = value; }
        }

        public bool TimeSlotIsDefault
        {
            get { return timeslotIsDefault; }
            set { timeslotIsDefault = value; }
        }

        public Static.Enum.CardEnvironmentKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public Static.Enum.ReservationState ReservationState
        {
            get { return reservationState; }
            set { reservationState = value; }
        }

        public int IDCalendar
        {
            get { return idCalendar; }
            // -1 marks the calendar as default: IDCalendar = 5 sets CalendarIsDefault to false,
            // and IDCalendar = -1 sets it back to true.
            set
            {
                idCalendar = value;
                calendarIsDefault = (idCalendar == -1);
            }
        }

        public bool CalendarIsDefault
        {
            get { return calendarIsDefault; }
            // A direct set is not checked against idCalendar and is overwritten by the next
            // IDCalendar assignment.
            set { calendarIsDefault = value; }
        }
        #endregion

        #region "Internal management"

        /// <summary>
        /// Updates previous_ variables with current to see differences
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Only the seven fields that GetSaveChangesTraceNotes compares are copied.
            previous_idCard = idCard;
            previous_idTimeSlot = idTimeSlot;
            previous_idArea = idArea;
            previous_isValid = isValid;
            previous_locked = locked;
            previous_kind = kind;
            previous_idCalendar = idCalendar;
        }

        /// <summary>
        /// Compares previous_ with current variables to generate a list of differences
        /// </summary>
        protected override String GetSaveChangesTraceNotes()
        {
            // The override reports differences only.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true every tracked field is added, changed or not, which gives the insert
        /// and delete traces the whole row. Example: a fresh object with idArea set to 7 yields
        /// only ID_AREA 0 to 7 when false is passed, and all seven fields when true is passed.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            String TraceNotes = "";

            try
            {
                if ((bTraceAll) || (previous_idCard != idCard)) { AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref TraceNotes); }

                if ((bTraceAll) || (previous_idTimeSlot != idTimeSlot)) { AddDifferenceToTraceNote("ID_TIMESLOT", previous_idTimeSlot, idTimeSlot, ref TraceNotes); }

                if ((bTraceAll) || (previous_idArea != idArea)) { AddDifferenceToTraceNote("ID_AREA", previous_idArea, idArea, ref TraceNotes); }

                if ((bTraceAll) || (previous_isValid != isValid)) { AddDifferenceToTraceNote("VALID", previous_isValid, isValid, ref TraceNotes); }

                if ((bTraceAll) || (previous_locked != locked)) { AddDifferenceToTraceNote("LOCKED", previous_locked, locked, ref TraceNotes); }
                if ((bTraceAll) || (previous_kind != kind)) { AddDifferenceToTraceNote("KIND", previous_kind, kind, ref TraceNotes); }

                if ((bTraceAll) || (previous_idCalendar != idCalendar)) { AddDifferenceToTraceNote("ID_CALENDAR", previous_idCalendar, idCalendar, ref TraceNotes); }

            }
            catch (Exception exc)
            {
                // An exception while building notes is logged and the notes built so far are
                // returned; on the update path an empty result skips the UPDATE.
                if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", exc.Message); }
            }
            return TraceNotes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Area.CardEdit;
            traceSection = Section.CardEdit_CardAreas;
            traceCategory = Category.CardEdit_CardAreaUpdate;
            traceSubCategory = SubCategory.CardEdit_NOT_SPECIFIC;
            dbTableName = "CARD_AREA";
        }

        #endregion

        #region "SaveChanges & Delete"

        /// <summary>
        /// Main interface to Save DB record data
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <param name="ExceptionMessage"></param>
        /// <returns></returns>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean SaveChange = false;
            SqlConnection cnn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cnn.ConnectionString = connectionString;
                SqlCommand cmdTmp = new SqlCommand();
                cmdTmp.Connection = cnn;
                cmdTmp.CommandType = CommandType.Text;
                cnn.Open();


                if (fi == -1)  //Insert
                {
                    // VALID and LOCKED are written as quoted strings, isValid as its integer and
                    // locked through bool.ToString(), so true becomes 'True'. SCOPE_IDENTITY()
                    // follows the INSERT in the same batch, and SET NOCOUNT ON keeps ExecuteScalar
                    // on its result.
                    cmdTmp.CommandText = "SET NOCOUNT ON; INSERT INTO CARD_AREA(ID_CARD,ID_TIMESLOT,ID_AREA,VALID,LOCKED,USERNAME,TIMESTAMP, KIND, ID_CALENDAR)VALUES(" +
                                        idCard.ToString() + "," + idTimeSlot.ToString() + "," + idArea.ToString() + ",'" + ((int)isValid).ToString() + "','" + locked.ToString() + "'," +
                                        "@USERNAME,GETDATE(), " + ((int)kind).ToString() + ", " + idCalendar.ToString() + ")SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmdTmp.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    // The decimal identity becomes the new key in fi before the trace text uses
                    // it.
                    fi = Convert.ToInt32(cmdTmp.ExecuteScalar());
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, Action.Insert, cmdTmp.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // The server-set TIMESTAMP is read back and converted with the culture from
                    // Static.BIG.ITCultureInfo(), so a later update's timestamp condition compares
                    // against the stored value.
                    cmdTmp.CommandText = "SELECT TIMESTAMP FROM CARD_AREA WHERE ID=" + fi.ToString();
                    timeStamp = Convert.ToDateTime(cmdTmp.ExecuteScalar(), Static.BIG.ITCultureInfo());
                    // usernameEdit is set to the editing user only after the write succeeded.
                    usernameEdit = CurrentUsernameEdit;
                    SaveChange = true;
                }
                else
                {
                    //Update
                    String TraceNotes = GetSaveChangesTraceNotes();

                    if (TraceNotes.Length > 0)
                    {
                        // The condition is built from TimeStamp; when timeStamp is
                        // DateTime.MinValue it becomes TIMESTAMP IS NULL instead.
                        String textTimeStamp = "TIMESTAMP=" + Static.Conversion.DateTimeToSQL(TimeStamp);
                        if (timeStamp == DateTime.MinValue) { textTimeStamp = "TIMESTAMP IS NULL"; }

                        // Every column is rewritten and TIMESTAMP is set to GETDATE() again. If
                        // another save changed the stored timestamp since it was read, zero rows
                        // match and SaveChange is false, leaving the snapshot and timeStamp as
                        // they were.
                        cmdTmp.CommandText = "UPDATE CARD_AREA SET ID_CARD=" + idCard.ToString() + ", ID_TIMESLOT=" + idTimeSlot.ToString() + ", ID_AREA=" + idArea.ToString() +
                                             ", VALID='" + ((int)isValid).ToString() + "', LOCKED='" + locked.ToString() + "', USERNAME=@USERNAME,TIMESTAMP=GETDATE(), KIND = " +
                                             ((int)kind).ToString() + ", ID_CALENDAR = " + idCalendar.ToString() + 
                                             " WHERE " + textTimeStamp + " AND ID=" + fi.ToString() + ";";
                        cmdTmp.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        SaveChange = (cmdTmp.ExecuteNonQuery() > 0);

                        if (traceActive)
                        {
                            // The trace is written even when zero rows matched.
                            SaveTrace(CurrentUsernameEdit, Action.Update, cmdTmp.CommandText, TraceNotes);
                        }

                        if (SaveChange)
                        {
                            // Reading the new timestamp lets the following update match the row
                            // this one just wrote.
                            cmdTmp.CommandText = "SELECT TIMESTAMP FROM CARD_AREA WHERE ID=" + fi.ToString();
                            timeStamp = Convert.ToDateTime(cmdTmp.ExecuteScalar(), Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            SaveChange = true;
                        }
                    }
                    else
                    {
                        // No differences: nothing is written and true is returned.
                        SaveChange = true;
                    }
                }

                //Update previous value to enable new check. 
                if (SaveChange) { UpdatePreviousValues(); }

            }
            catch (Exception exc)
            {
                // Code 99 and the method name go to the logger; the message goes back through
                // ExceptionMessage.
                if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "SaveChanges", exc.Message); }
                ExceptionMessage = exc.Message;
                SaveChange = false;
            }
            finally
            {
                if (cnn != null)
                {
                    // Closed whenever its state is not Closed, including after an exception.
                    if (cnn.State != 0) { cnn.Close(); }
                }
            }

            return SaveChange;
        }

        /// <summary>
        /// Main interface to Delete DB record
        /// </summary>
        public override Boolean Delete(String CurrentUsernameEdit)
        {
            Boolean Result = false;
            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = connectionString;
                SqlCommand cmdTmp = new SqlCommand();
                cmdTmp.Connection = cnn;
                cmdTmp.CommandType = CommandType.Text;
                cnn.Open();

                // The affected-row count is not checked, so a missing row still gives true.
                cmdTmp.CommandText = "DELETE FROM CARD_AREA WHERE ID=" + fi.ToString();
                cmdTmp.ExecuteNonQuery();

                if (traceActive)
                {
                    // The full field list is traced, so the deleted row's values remain in the
                    // trace notes.
                    SaveTrace(CurrentUsernameEdit, Action.Delete, cmdTmp.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // fi returns to -1, so a later SaveChanges inserts the current values as a new
                // row.
                fi = -1;
                Result = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "Delete", exc.Message); }
                Result = false;
            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State != 0) { cnn.Close(); }
                }
            }

            return Result;
        }
        #endregion
    }
}

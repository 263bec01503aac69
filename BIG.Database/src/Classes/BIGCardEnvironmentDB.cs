using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class BIGCardEnvironmentDB
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCardEnvironmentDB : BIGAbstractClassDB, IBIGCardEnvironmentDB
    {
        /// <summary>
        /// The big srv3
        /// </summary>
        public BIGServer bigsrv3;
        /// <summary>
        /// The identifier card
        /// </summary>
        private int idCard;
        /// <summary>
        /// The identifier time slot
        /// </summary>
        private int idTimeSlot = 1;
        /// <summary>
        /// The identifier calendar
        /// </summary>
        private int idCalendar = -1;
        /// <summary>
        /// The calendar is default
        /// </summary>
        private bool calendarIsDefault = true;
        /// <summary>
        /// The identifier time slot2
        /// </summary>
        private int idTimeSlot2 = 1;
        /// <summary>
        /// The identifier environment
        /// </summary>
        private int idEnvironment;
        /// <summary>
        /// The is valid
        /// </summary>
        private bool isValid;
        /// <summary>
        /// The locked
        /// </summary>
        private bool locked;
        /// <summary>
        /// The timeslot kind
        /// </summary>
        private TimeSlotKind timeslotKind;
        /// <summary>
        /// The timeslot is default
        /// </summary>
        private bool timeslotIsDefault;
        /// <summary>
        /// The kind
        /// </summary>
        private CardEnvironmentKind kind;

        /// <summary>
        /// The previous identifier card
        /// </summary>
        private int previous_idCard;
        /// <summary>
        /// The previous identifier time slot
        /// </summary>
        private int previous_idTimeSlot = 1;
        /// <summary>
        /// The previous identifier calendar
        /// </summary>
        private int previous_idCalendar = -1;
        /// <summary>
        /// The previous identifier time slot2
        /// </summary>
        private int previous_idTimeSlot2 = 1;
        /// <summary>
        /// The previous identifier environment
        /// </summary>
        private int previous_idEnvironment;
        /// <summary>
        /// The previous is valid
        /// </summary>
        private bool previous_isValid;
        /// <summary>
        /// The previous locked
        /// </summary>
        private bool previous_locked;
        /// <summary>
        /// The previous kind
        /// </summary>
        private CardEnvironmentKind previous_kind;
        /// <summary>
        /// The reservation state
        /// </summary>
        private ReservationState reservationState = ReservationState.CheckedIn;

        /// <summary>
        /// Gets or sets the identifier card.
        /// </summary>
        /// <value>The identifier card.</value>
        public int IDCard { get { return idCard; } set { idCard = value; } }
        /// <summary>
        /// Gets or sets the identifier time slot.
        /// </summary>
        /// <value>The identifier time slot.</value>
        public int IDTimeSlot { get { return idTimeSlot; } set { idTimeSlot = value; } }

        /// <summary>
        /// Gets or sets the identifier time slot2.
        /// </summary>
        /// <value>The identifier time slot2.</value>
        public int IDTimeSlot2 { get { return idTimeSlot2; } set { idTimeSlot2 = value; } }
        /// <summary>
        /// Gets or sets the identifier environment.
        /// </summary>
        /// <value>The identifier environment.</value>
        public int IDEnvironment { get { return idEnvironment; } set { idEnvironment = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get { return isValid; } set { isValid = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BIGCardEnvironmentDB" /> is locked.
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool Locked { get { return locked; } set { locked = value; } }
        /// <summary>
        /// Gets or sets the kind of the timeslot.
        /// </summary>
        /// <value>The kind of the timeslot.</value>
        public TimeSlotKind TimeSlotKind { get { return timeslotKind; } set { timeslotKind = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether [timeslot is default].
        /// </summary>
        /// <value><c>true</c> if [timeslot is default]; otherwise, <c>false</c>.</value>
        public bool TimeSlotIsDefault { get { return timeslotIsDefault; } set { timeslotIsDefault = value; } }
        /// <summary>
        /// Gets or sets the kind.
        /// </summary>
        /// <value>The kind.</value>
        public CardEnvironmentKind Kind { get { return kind; } set { kind = value; } }
        /// <summary>
        /// Gets or sets the state of the reservation.
        /// </summary>
        /// <value>The state of the reservation.</value>
        public ReservationState ReservationState { get { return reservationState; } set { reservationState = value; } }
        /// <summary>
        /// Gets or sets the identifier calendar.
        /// </summary>
        /// <value>The identifier calendar.</value>
        public int IDCalendar { get { return idCalendar; } set { idCalendar = value; calendarIsDefault = (idCalendar == -1); } }

        /// <summary>
        /// Gets or sets a value indicating whether [calendar is default].
        /// </summary>
        /// <value><c>true</c> if [calendar is default]; otherwise, <c>false</c>.</value>
        public bool CalendarIsDefault { get { return calendarIsDefault; } set { calendarIsDefault = value; } }

        /// <summary>
        /// The check user
        /// </summary>
        public bool CheckUser = true;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BIGCardEnvironmentDB" /> class.
        /// </summary>
        public BIGCardEnvironmentDB() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGCardEnvironmentDB" /> class.
        /// </summary>
        /// <param name="DBConnectionString">The database connection string.</param>
        /// <param name="TraceActive">if set to <c>true</c> [trace active].</param>
        public BIGCardEnvironmentDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGCardEnvironmentDB" /> class.
        /// </summary>
        /// <param name="BIGLogger">The big logger.</param>
        /// <param name="DBConnectionString">The database connection string.</param>
        /// <param name="TraceActive">if set to <c>true</c> [trace active].</param>
        public BIGCardEnvironmentDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Updates the previous values.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // The snapshot does not cover timeslotKind, timeslotIsDefault, calendarIsDefault or
            // reservationState. Changes to those alone leave the trace note empty, and then no
            // update is made.
            previous_idCard = idCard;
            previous_idTimeSlot = idTimeSlot;
            previous_idEnvironment = idEnvironment;
            previous_isValid = isValid;
            previous_locked = locked;
            previous_kind = kind;
            previous_idCalendar = idCalendar;
            previous_idTimeSlot2 = idTimeSlot2;
        }

        /// <summary>
        /// Gets the save changes trace notes for the modified values only.
        /// </summary>
        /// <returns>a string containing changed values</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Gets the save changes trace notes.
        /// </summary>
        /// <param name="bTraceAll">if set to <c>true</c> [b trace all].</param>
        /// <returns>a string containing changed values</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // With bTraceAll every compared field is written, for inserts and deletes. Otherwise
            // only fields that differ from the snapshot are listed, and an empty result skips the
            // UPDATE.
            string theDifferences = "";

            try
            {
                if (bTraceAll || previous_idCard != idCard)
                    AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref theDifferences);
                if (bTraceAll || previous_idTimeSlot != idTimeSlot)
                    AddDifferenceToTraceNote("ID_TIMESLOT", previous_idTimeSlot, idTimeSlot, ref theDifferences);
                if (bTraceAll || previous_idEnvironment != idEnvironment)
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref theDifferences);
                if (bTraceAll || previous_isValid != isValid)
                    AddDifferenceToTraceNote("VALID", previous_isValid, isValid, ref theDifferences);
                if (bTraceAll || previous_locked != locked)
                    AddDifferenceToTraceNote("LOCKED", previous_locked, locked, ref theDifferences);
                if (bTraceAll || previous_kind != kind)
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref theDifferences);
                if (bTraceAll || previous_idCalendar != idCalendar)
                    AddDifferenceToTraceNote("ID_CALENDAR", previous_idCalendar, idCalendar, ref theDifferences);
                if (bTraceAll || previous_idTimeSlot2 != idTimeSlot2)
                    AddDifferenceToTraceNote("ID_TIMESLOT_2", previous_idTimeSlot2, idTimeSlot2, ref theDifferences);
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed. A partial or empty note is returned, and an
                // empty note leads SaveChanges to skip the update.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return theDifferences;
        }

        /// <summary>
        /// Sets the trace details.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.BA_DATABASE;
            traceSection = BlackBox.Section.BS_TABELLA_CARDS_ENVIRONMENT;
            traceCategory = BlackBox.Category.BC_CARDS;
            traceSubCategory = BlackBox.SubCategory.BSU_NONE;
            // Table name used for trace entries. It has to match the table that SaveChanges writes
            // to.
            fj = "CARD_ENVIRONMENT";
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <param name="BIGServer3">The big server3.</param>
        /// <returns><b>true</b> if changes succesfully saved, <b>false</b> otherwise.</returns>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, BIGServer BIGServer3)
        {
            // The server is stored on the instance, so it is also used for later saves made
            // through the shorter overload.
            bigsrv3 = BIGServer3;
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Saves the changes and updates the user permissions of the card's customer.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <returns><b>true</b> if changes succesfully saved, <b>false</b> otherwise.</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Saves the row and then recomputes the access rights of the card's customer. That
            // second step runs even when no field changed.
            bool toReturn = false;
            SqlConnection sqlConn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                // Only the username is passed as a parameter. Every other value is put into the
                // SQL text directly, and VALID and LOCKED are stored as the text 'True' or
                // 'False'.
                sqlComm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                sqlConn.Open();

                // fi == -1 marks a row that has not been inserted yet. The insert replaces it with
                // the new identity returned by SCOPE_IDENTITY. Unlike the reservation, idCalendar
                // -1 is stored as -1 and not as NULL.
                if (fi == -1) // si tratta di un inserimento totalmente nuovo
                {
                    //                                         ID_CARD ,  ID_TIMESLOT , ID_TIMESLOT_2 , ID_ENVIRONMENT ,     VALID      ,     LOCKED     , USERNAME , TIMESTAMP,KIND
                    sqlComm.CommandText = "SET NOCOUNT ON; INSERT INTO Card_Environment(ID_CARD,ID_TIMESLOT, ID_TIMESLOT_2,ID_ENVIRONMENT,VALID,LOCKED,USERNAME,TIMESTAMP, KIND, ID_CALENDAR)VALUES(" + idCard + "," + idTimeSlot + "," + idTimeSlot2 + "," + idEnvironment + ",'" + isValid + "','" + locked + "',@USERNAME,GETDATE(), " + ((int)kind).ToString() + ", " + idCalendar.ToString() + ")SELECT SCOPE_IDENTITY() AS ANAID;";

                    fi = Convert.ToInt32(sqlComm.ExecuteScalar());

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_NEW_RECORD, sqlComm.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

                    // The server-set timestamp is read back so the next update's concurrency check
                    // can match it.
                    sqlComm.CommandText = "SELECT TIMESTAMP FROM Card_Environment WHERE ID=" + fi;
                    timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;

                    toReturn = true;
                }
                else // update del record
                {
                    string traceNote = GetSaveChangesTraceNotes();

                    // An empty note means nothing differs from the snapshot. The update is
                    // skipped, but the permission refresh below still runs.
                    if (traceNote.Length > 0)
                    {
                        // Optimistic concurrency: the row is matched on the timestamp last read. A
                        // concurrent change leaves 0 rows affected and a false result.
                        string lastTimeStamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(TimeStamp);

                        // prima operazione nulla in TRACE_EDIT va soddisfatto il caso   
                        //WHERE BK_A_ID=1 AND BK_A_TIMESTAMP IS NULL 
                        if (timeStamp == DateTime.MinValue)
                        {
                            // A record that was never stamped is matched with IS NULL, because "=
                            // value" never matches NULL.
                            lastTimeStamp = "TIMESTAMP IS NULL";
                        }

                        #region UPDATE DELLA TABELLA

                        // Unlike the reservation, TIMESTAMP is set with GETDATE(). So it must be
                        // reread after a successful update, or the next save's check would fail.
                        sqlComm.CommandText = "UPDATE Card_Environment SET ID_CARD=" + idCard + ", ID_TIMESLOT=" + idTimeSlot + ", ID_TIMESLOT_2=" + idTimeSlot2 + ",ID_ENVIRONMENT=" + idEnvironment + ", VALID='" + isValid + "', LOCKED='" + locked + "', USERNAME=@USERNAME,TIMESTAMP=GETDATE(), KIND = " + ((int)kind).ToString() + ", ID_CALENDAR = " + idCalendar.ToString() + " WHERE " + lastTimeStamp + " AND ID=" + fi + ";";

                        toReturn = (sqlComm.ExecuteNonQuery() > 0);

                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_MODIFY_RECORD, sqlComm.CommandText, traceNote);

                        #endregion UPDATE DELLA TABELLA

                        if (toReturn)
                        {
                            sqlComm.CommandText = "SELECT TIMESTAMP FROM Card_Environment WHERE ID=" + fi;
                            timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;

                            toReturn = true;
                        }
                    }
                    else
                        toReturn = true;
                }

                //                                             ID_CARD
                sqlComm.CommandText = @"SELECT ID_CUSTOMER FROM CARDS WHERE ID=" + idCard;
                // The cast needs CARDS to hold a row for idCard with a non-null int ID_CUSTOMER. A
                // missing card makes ExecuteScalar return null, the cast throws, and the method
                // returns false even though the row above was already saved.
                int idCustomer = (int)sqlComm.ExecuteScalar();

                string username = "";
                string updateUserMessage;

                // When CheckUser is false, the permission update is skipped and the else branch
                // still notifies the server. In that case username stays "". A failed permission
                // update is only logged and does not change the return value.
                if (CheckUser && !AccessControl.UpdateUserOnChangeCustomerStaff(connectionString, idCustomer, out updateUserMessage, out username))
                {
                    if (bigLogger != null)
                        bigLogger.Log(99, GetType().Name, "UpdateUserOnChangeCustomerStaff", updateUserMessage);
                }
                else if (bigsrv3 != null)
                {
                    long commandID;
                    bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_USER_PERMISSION_CHANGED", username, 0, "STRING", out commandID);
                }

                if (toReturn) UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                // This covers exceptions raised after the row was written. The card row may be
                // saved while the method still returns false.
                toReturn = false;
            }
            finally
            {
                // The connection is closed on every path, including when Open itself failed.
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                    sqlConn.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Deletes from the database all the information about this card environment.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <returns><b>true</b> if card environment succesfully deleted, <b>false</b> otherwise.</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection sqlConn = new SqlConnection();

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;

                sqlConn.Open();

                // Only this row is removed. The control server is not notified and customer
                // permissions are not recomputed here.
                sqlComm.CommandText = "DELETE FROM CARD_ENVIRONMENT WHERE ID=" + fi;
                sqlComm.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_DELETE_RECORD, sqlComm.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

                // fi is reset to -1, so a later SaveChanges on this instance inserts a new row
                // instead of updating the deleted one.
                fi = -1;

                bRet = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                bRet = false;
            }
            finally
            {
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                    sqlConn.Close();
            }

            return bRet;
        }
    }


}

using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data;

using BIG.Static;
using BIG.Shared.Classes;
using System.Runtime.InteropServices;
using BIG.Static.Enum;
using BIGServer3;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class SelraLio
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SelraLio : BIGAbstractClassDB, ISelraLio
    {

        /// <summary>
        /// BIG. Server3 server
        /// </summary>
        public BIGServer bigsrv3;

        /// <summary>
        /// The identifier customer
        /// </summary>
        private int idCustomer = -1;
        /// <summary>
        /// The identifier environment
        /// </summary>
        private int idEnvironment = -1;
        /// <summary>
        /// The identifier suite reservation
        /// </summary>
        private int idSuiteReservation = -1;
        /// <summary>
        /// The date arrival
        /// </summary>
        private DateTime dateArrival = DateTime.MinValue;
        /// <summary>
        /// The date departure
        /// </summary>
        private DateTime dateDeparture = DateTime.MinValue;
        /// <summary>
        /// The state
        /// </summary>
        private ReservationState state = ReservationState.Expected;
        /// <summary>
        /// The n room
        /// </summary>
        private string nRoom = "";
        /// <summary>
        /// The allday
        /// </summary>
        private bool allday = false;
        /// <summary>
        /// The reservation code
        /// </summary>
        private string reservationCode = "";

        /// <summary>
        /// Identifiers of the preconditioning logics tied to this reservation. Delete treats a
        /// value above zero as a logic to retire; -1 means none.
        /// </summary>
        private int idBigLogicPreconditioning = -1;
        private int idBigLogicPreconditioningEnd = -1;

        /// <summary>
        /// Snapshot of the last saved or loaded values. GetSaveChangesTraceNotes compares against
        /// it, and an update is only written when some field differs from it.
        /// </summary>
        private int previous_idCustomer = -1;
        private int previous_idEnvironment = -1;
        private int previous_idSuiteReservation = -1;
        private DateTime previous_dateArrival = DateTime.MinValue;
        private DateTime previous_dateDeparture = DateTime.MinValue;
        private ReservationState previous_state = ReservationState.Expected;
        private string previous_nRoom = "";
        private bool previous_allday = false;
        private string previous_reservationCode = "";

        private int previous_idBigLogicPreconditioning = -1;
        private int previous_idBigLogicPreconditioningEnd = -1;


        /// <summary>
        /// Gets or sets the identifier customer.
        /// </summary>
        /// <value>The identifier customer.</value>
        public int IDCustomer { get { return idCustomer; } set { idCustomer = value; } }
        /// <summary>
        /// Gets or sets the identifier environment.
        /// </summary>
        /// <value>The identifier environment.</value>
        public int IDEnvironment { get { return idEnvironment; } set { idEnvironment = value; } }
        /// <summary>
        /// Gets or sets the identifier suite reservation.
        /// </summary>
        /// <value>The identifier suite reservation.</value>
        public int IDSuiteReservation { get { return idSuiteReservation; } set { idSuiteReservation = value; } }
        /// <summary>
        /// Gets or sets the arrival date.
        /// </summary>
        /// <value>The arrival date.</value>
        public DateTime ArrivalDate { get { return dateArrival; } set { dateArrival = value; } }
        /// <summary>
        /// Gets or sets the arrival date as string.
        /// </summary>
        /// <value>The arrival date as string.</value>
        public string ArrivalDateAsString { get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(dateArrival, false); } set { dateArrival = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); } }
        /// <summary>
        /// Gets or sets the departure date.
        /// </summary>
        /// <value>The departure date.</value>
        public DateTime DepartureDate { get { return dateDeparture; } set { dateDeparture = value; } }
        /// <summary>
        /// Gets or sets the departure date as string.
        /// </summary>
        /// <value>The departure date as string.</value>
        public string DepartureDateAsString { get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(dateDeparture, false); } set { dateDeparture = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); } }
        /// <summary>
        /// Gets or sets the n room.
        /// </summary>
        /// <value>The n room.</value>
        public string NRoom { get { return nRoom; } set { nRoom = Conversion.DelphiValueToString(value); } }
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public ReservationState State { get { return state; } set { state = value; } }
        /// <summary>
        /// Gets the state as string.
        /// </summary>
        /// <value>The state as string.</value>
        public string StateAsString { get { return EnumToString.ReservationStateAsString(state); } }
        /// <summary>
        /// Gets or sets the allday.
        /// </summary>
        /// <value>The allday.</value>
        public bool Allday { get { return allday; } set { allday = value; } }
        /// <summary>
        /// Gets or sets the reservation code.
        /// </summary>
        /// <value>The reservation code.</value>
        public string ReservationCode { get { return reservationCode; } set { reservationCode = Conversion.DelphiValueToString(value); } }

        /// <summary>
        /// Gets or sets immediate preconditioning to match with related registed in bigsrv3 db
        /// </summary>
        public int IDBigLogicPreconditioning
        {
            get { return idBigLogicPreconditioning; }
            set { idBigLogicPreconditioning = value; }
        }

        /// <summary>
        /// Gets or sets scheduled preconditioning to match with related registed in bigsrv3 db
        /// </summary>
        public int IDBigLogicPreconditioningEnd
        {
            get { return idBigLogicPreconditioningEnd; }
            set { idBigLogicPreconditioningEnd = value; }
        }


        /// <summary>
        /// Gets or sets whether the automatic check-out is enabled
        /// </summary>
        public bool AutoCheckOut
        {
            get { return autoCheckOut; }
            set { autoCheckOut = value; }
        }

        /// <summary>
        /// Gets or sets whether the automatic check-in is enabled
        /// </summary>
        public bool AutoCheckIn
        {
            get { return autoCheckIn; }
            set { autoCheckIn = value; }
        }

        /// <summary>
        /// Automatic check-in and check-out flags. Saving or deleting a reservation with a flag set
        /// sends a refresh to the control server.
        /// </summary>
        bool autoCheckOut = false;
        bool autoCheckIn = false;

        /// <summary>
        /// Snapshot of the flags. A change in either one shows up in the trace note, and that alone
        /// is enough to run the update.
        /// </summary>
        bool previous_autoCheckOut = false;
        bool previous_autoCheckIn = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelraLio" /> class.
        /// </summary>
        /// <param name="BIGLogger">The big logger.</param>
        /// <param name="DBConnectionString">The database connection string.</param>
        /// <param name="TraceActive">if set to <c>true</c> [trace active].</param>
        public SelraLio(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Updates the previous values.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Call this after every successful save and after loading. If the snapshot is stale,
            // the next save either finds no difference and skips the UPDATE, or traces fields that
            // did not change.
            previous_idCustomer = idCustomer;
            previous_idSuiteReservation = idSuiteReservation;
            previous_idEnvironment = idEnvironment;
            previous_dateArrival = dateArrival;
            previous_dateDeparture = dateDeparture;
            previous_state = state;
            previous_nRoom = nRoom;
            previous_allday = allday;
            previous_reservationCode = reservationCode;

            previous_idBigLogicPreconditioning = idBigLogicPreconditioning;
            previous_idBigLogicPreconditioningEnd = idBigLogicPreconditioningEnd;

            previous_autoCheckOut = autoCheckOut;
            previous_autoCheckIn = autoCheckIn;
        }

        /// <summary>
        /// Gets the save changes trace notes. In this case bTraceAll is false, it creates note on modified data only (this is regular record saving, not a new one).
        /// </summary>
        /// <returns>Modified fields with old and new values for data trace</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Only fields that differ from the snapshot are listed. An empty result means there is
            // nothing to save.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Gets the save changes trace notes.
        /// </summary>
        /// <param name="bTraceAll">if set to <c>true</c> [b trace all].</param>
        /// <returns>System.String.</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // With bTraceAll every field is written, whether changed or not. Inserts and deletes
            // use this so the audit trail holds the whole record. N_ROOM is never listed because
            // it is read from Environment and not stored in this table.
            string theDifferences = "";

            try
            {
                if (bTraceAll || previous_idSuiteReservation != idSuiteReservation)
                    AddDifferenceToTraceNote("ID_SUITE_RESERVATION", previous_idSuiteReservation, idSuiteReservation, ref theDifferences);

                if (bTraceAll || previous_idCustomer != idCustomer)
                    AddDifferenceToTraceNote("ID_CUSTOMER", previous_idCustomer, idCustomer, ref theDifferences);
                if (bTraceAll || previous_idEnvironment != idEnvironment)
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref theDifferences);
                if (bTraceAll || previous_dateArrival != dateArrival)
                    AddDifferenceToTraceNote("DATE_ARRIVAL", previous_dateArrival, dateArrival, ref theDifferences);
                if (bTraceAll || previous_dateDeparture != dateDeparture)
                    AddDifferenceToTraceNote("DATE_DEPARTURE", previous_dateDeparture, dateDeparture, ref theDifferences);
                if (bTraceAll || previous_state != state)
                    AddDifferenceToTraceNote("STATE", previous_state, state, ref theDifferences);
                if (bTraceAll || previous_allday != allday)
                    AddDifferenceToTraceNote("ALLDAY", previous_allday, allday, ref theDifferences);
                if (bTraceAll || previous_reservationCode != reservationCode)
                    AddDifferenceToTraceNote("RESERVATION_CODE", previous_reservationCode, reservationCode, ref theDifferences);
                if (bTraceAll || previous_idBigLogicPreconditioning != idBigLogicPreconditioning)
                    AddDifferenceToTraceNote("ID_BIGLOGIC_PRECONDITIONING", previous_idBigLogicPreconditioning, idBigLogicPreconditioning, ref theDifferences);
                if (bTraceAll || previous_idBigLogicPreconditioningEnd != idBigLogicPreconditioningEnd)
                    AddDifferenceToTraceNote("ID_BIGLOGIC_PRECONDITIONING_END", previous_idBigLogicPreconditioningEnd, idBigLogicPreconditioningEnd, ref theDifferences);
                if (bTraceAll || previous_autoCheckOut != autoCheckOut)
                    AddDifferenceToTraceNote("AUTOCHECKOUT", previous_autoCheckOut, autoCheckOut, ref theDifferences);
                if (bTraceAll || previous_autoCheckIn != autoCheckIn)
                    AddDifferenceToTraceNote("AUTOCHECKIN", previous_autoCheckIn, autoCheckIn, ref theDifferences);
            }
            catch (Exception ex)
            {
                // A failure while building the note is logged and swallowed. The caller then sees
                // a partial or empty note, and an empty note makes the save skip the update.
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
            traceSection = BlackBox.Section.BS_TABELLA_RESERVATIONS;
            traceCategory = BlackBox.Category.BC_NONE;
            traceSubCategory = BlackBox.SubCategory.BSU_NONE;
            // Table name used for trace entries. It has to match the table that SaveChanges writes
            // to.
            fj = "ENVIRONMENT_CUSTOMERS";
        }

        /// <summary>
        /// Gets the trace keywords.
        /// </summary>
        /// <returns>System.String.</returns>
        protected override string GetTraceKeywords()
        {
            // The room number serves as the trace keyword. After an insert it is only filled once
            // the Environment lookup has run.
            return nRoom;
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="BIGSrv3">The bigsrv3 server object.</param>
        /// <returns><b>true</b> if changes succesfully saved, <b>false</b> otherwise.</returns>
        public bool SaveChanges(string CurrentUsernameEdit, ref BIGServer BIGSrv3)
        {
            // The server reference stays on the instance, so later Delete calls also notify
            // through it.
            bigsrv3 = BIGSrv3;
            string toReturn = null;
            return SaveChanges(CurrentUsernameEdit, out toReturn);
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <param name="BIGSrv3">The bigsrv3 server object.</param>
        /// <returns><b>true</b> if changes succesfully saved, <b>false</b> otherwise.</returns>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, ref BIGServer BIGSrv3)
        {
            // The out parameter is overwritten by the inner call. It ends up as "" on success and
            // as the exception text on failure.
            ExceptionMessage = "";
            bigsrv3 = BIGSrv3;

            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <returns><b>true</b> if changes succesfully saved, <b>false</b> otherwise.</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool toReturn = false;
            SqlConnection sqlConn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                string IDCustomerStr;
                string IDEnvironmentStr;
                string IDSuiteReservationStr;

                // Any id below 1 is written as SQL NULL, so unset values (-1 by default) and 0
                // both become NULL. For example, idCustomer = 0 gives ID_CUSTOMER = NULL.
                if (idCustomer < 1)
                    IDCustomerStr = "NULL";
                else
                    IDCustomerStr = Convert.ToString(idCustomer);
                if (idEnvironment < 1)
                    IDEnvironmentStr = "NULL";
                else
                    IDEnvironmentStr = Convert.ToString(idEnvironment);
                if (idSuiteReservation < 1)
                    IDSuiteReservationStr = "NULL";
                else
                    IDSuiteReservationStr = Convert.ToString(idSuiteReservation);

                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                // Only the reservation code and the username go through parameters. The other
                // values are put into the SQL text directly.
                sqlComm.Parameters.AddWithValue("@RESERVATION_CODE", reservationCode ?? "");
                sqlComm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                sqlConn.Open();

                // fi == -1 marks a record that has not been inserted yet. After the insert, fi
                // holds the new identity, so a second save on the same instance becomes an update.
                if (fi == -1) // si tratta di un inserimento totalmente nuovo
                {
                    // SET NOCOUNT ON suppresses the row-count message so ExecuteScalar returns the
                    // SCOPE_IDENTITY value. The preconditioning ids are written as they are, so -1
                    // is stored as -1 and not as NULL. The bool flags are stored as the text
                    // 'True' or 'False'.
                    sqlComm.CommandText = "SET NOCOUNT ON; INSERT INTO Environment_Customers(ID_CUSTOMER,ID_ENVIRONMENT,DATE_ARRIVAL,DATE_DEPARTURE,STATE,ALLDAY,RESERVATION_CODE,USERNAME,TIMESTAMP,ID_BIGLOGIC_PRECONDITIONING,ID_BIGLOGIC_PRECONDITIONING_END, ID_SUITE_RESERVATION, AUTOCHECKOUT, AUTOCHECKIN) VALUES(" +
                                        IDCustomerStr + "," +
                                        IDEnvironmentStr + "," +
                                        Conversion.DateTimeToSQL(dateArrival) + "," +
                                        Conversion.DateTimeToSQL(dateDeparture) + ",'" +
                                        Conversion.StrToSQL(StateAsString) + "','" +
                                        allday.ToString() + "'," +
                                        "@RESERVATION_CODE," +
                                        "@USERNAME" +
                                        ",GETDATE()," +
                                        idBigLogicPreconditioning.ToString() + "," +
                                        idBigLogicPreconditioningEnd.ToString() + ", " + IDSuiteReservationStr + ",'" + autoCheckOut.ToString() +  "', '" + autoCheckIn.ToString() + "') SELECT SCOPE_IDENTITY() AS ANAID;";


                    // SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 turns it into
                    // the int id.
                    fi = Convert.ToInt32(sqlComm.ExecuteScalar());

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_NEW_RECORD, sqlComm.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

                    // The server set TIMESTAMP with GETDATE(). It is read back so the next update
                    // can match on it.
                    sqlComm.CommandText = "SELECT TIMESTAMP FROM Environment_Customers WHERE ID=" + fi;
                    timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;

                    // The room number comes from the Environment row. If idEnvironment is below 1
                    // no row matches, ExecuteScalar returns null and nRoom becomes "".
                    sqlComm.CommandText = "SELECT N_ROOM FROM Environment WHERE ID=" + idEnvironment;
                    nRoom = Convert.ToString(sqlComm.ExecuteScalar());


                    long inum = 0;

                    // Suffix "_1" tells the server the record was newly inserted. The update path
                    // sends "_3" and Delete sends "_2".
                    if (AutoCheckOut && bigsrv3 != null)
                        bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKOUT", ID + "_1", 0, "STRING", out inum);

                    // A check-in refresh goes out only when the reservation is already CheckedIn
                    // and auto check-in is enabled.
                    if (state == ReservationState.CheckedIn)
                        if (AutoCheckIn && bigsrv3 != null)
                            bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKIN", ID + "_1", 0, "STRING", out inum);


                    toReturn = true;
                }
                else // update del record
                {
                    string traceNote = GetSaveChangesTraceNotes();

                    // If nothing differs from the snapshot, no SQL is run and the save still
                    // counts as successful.
                    if (traceNote.Length > 0)
                    {
                        // Optimistic concurrency: the UPDATE only matches if the row still carries
                        // the timestamp this instance last read. If another writer changed the
                        // row, 0 rows are affected and the method returns false.
                        string lastTimeStamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(TimeStamp);

                        // prima operazione nulla in TRACE_EDIT va soddisfatto il caso   
                        //WHERE BK_A_ID=1 AND BK_A_TIMESTAMP IS NULL 
                        if (timeStamp == System.DateTime.MinValue)
                        {
                            // A never-stamped record has timeStamp == MinValue. Its row is matched
                            // with IS NULL, because "= value" never matches NULL.
                            lastTimeStamp = "TIMESTAMP IS NULL";
                        }

                        #region UPDATE DELLA TABELLA

                        // TIMESTAMP is set to GETDATE(). The reread below then picks up the new
                        // value.
                        sqlComm.CommandText = "UPDATE Environment_Customers SET ID_CUSTOMER=" + IDCustomerStr + ", " +
                                                "ID_ENVIRONMENT=" + IDEnvironmentStr + ", " +
                                                "DATE_ARRIVAL=" + Conversion.DateTimeToSQL(dateArrival) + ", " +
                                                "DATE_DEPARTURE=" + Conversion.DateTimeToSQL(dateDeparture) + ", " +
                                                "STATE='" + Conversion.StrToSQL(StateAsString) + "', " +
                                                "ALLDAY='" + allday.ToString() + "', " +
                                                "RESERVATION_CODE=@RESERVATION_CODE, " +
                                                "USERNAME=@USERNAME, " +
                                                "TIMESTAMP=GETDATE(), " +
                                                "ID_BIGLOGIC_PRECONDITIONING=" + idBigLogicPreconditioning.ToString() + ", " +
                                                "ID_BIGLOGIC_PRECONDITIONING_END=" + idBigLogicPreconditioningEnd.ToString() + ", " +
                                                "ID_SUITE_RESERVATION=" + IDSuiteReservationStr + ", " +
                                                "AUTOCHECKOUT = '" + autoCheckOut.ToString() + "', " +
                                                "AUTOCHECKIN = '" + autoCheckIn.ToString() + "' " +
                                                "WHERE " + lastTimeStamp +
                                                " AND ID=" + fi + ";";

                        toReturn = (sqlComm.ExecuteNonQuery() > 0);

                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_MODIFY_RECORD, sqlComm.CommandText, traceNote);

                        #endregion UPDATE DELLA TABELLA

                        // The timestamp and editor are refreshed only when a row was changed.
                        // After a concurrency miss the old timestamp is kept.
                        if (toReturn)
                        {
                            sqlComm.CommandText = "SELECT TIMESTAMP FROM Environment_Customers WHERE ID = " + ID;
                            timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;

                            toReturn = true;
                        }

                        if (bigLogger != null) bigLogger.Log(1, "SaveChanges -> STATE = " + state.ToString() + " | editfields = " + traceNote + " | autocheckout -> " + autoCheckOut.ToString());

                        long inum;

                        // Runs when the note names AUTOCHECKOUT or when the flag is on. So turning
                        // the flag off also notifies the server.
                        if (traceNote.Contains("AUTOCHECKOUT") || AutoCheckOut)
                            if (bigsrv3 != null)
                            {
                                bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKOUT", ID + "_3", 0, "STRING", out inum);
                            }

                        // Check-in is notified only for CheckedIn reservations, either when the
                        // flag changed or when it is on.
                        if (state == ReservationState.CheckedIn)
                            if (traceNote.Contains("AUTOCHECKIN") || AutoCheckIn)
                                if (bigsrv3 != null)
                                {
                                    bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKIN", ID + "_3", 0, "STRING", out inum);
                                }
                    }
                    else
                        toReturn = true;
                }

                // Runs only after a successful save, so a retry after a failed UPDATE still
                // finds the unsaved differences.
                if (toReturn)
                    UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                // The exception text goes back to the caller, and the method returns false without
                // rethrowing.
                ExceptionMessage = ex.Message;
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
        /// Deletes from the database all the information about this reservation.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <returns><b>true</b> if reservation succesfully deleted, <b>false</b> otherwise.</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection sqlConn = new SqlConnection();

            try
            {
                // The control server is told before any database work. If the delete then fails,
                // the server has still received the removal notices.
                if (AutoCheckOut && bigsrv3 != null)
                {
                    long inum;
                    bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKOUT", ID + "_2", 0, "STRING", out inum);
                }

                if (AutoCheckIn && bigsrv3 != null)
                {
                    long inum2;
                    bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_ENABLE_AUTOCHECKIN", ID + "_2", 0, "STRING", out inum2);
                }

                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;

                sqlConn.Open();

                // Only idBigLogicPreconditioning is checked, but both logics are flagged Deleted.
                // If the End id is -1, its UPDATE simply matches no row.
                if (idBigLogicPreconditioning > 0)
                {
                    sqlComm.CommandText = "UPDATE BIGLOGICS SET Active=0, Deleted=1, Updated=1 WHERE ID = " + idBigLogicPreconditioning.ToString();
                    sqlComm.ExecuteNonQuery();
                    sqlComm.CommandText = "UPDATE BIGLOGICS SET Active=0, Deleted=1, Updated=1 WHERE ID = " + idBigLogicPreconditioningEnd.ToString();
                    sqlComm.ExecuteNonQuery();
                    // Reset so these logics are not flagged again and are not written back as live
                    // references.
                    idBigLogicPreconditioning = -1;
                    idBigLogicPreconditioningEnd = -1;

                }


                // fi is not reset after the delete. A later SaveChanges on this instance would
                // take the update path for an id that no longer exists.
                sqlComm.CommandText = "DELETE FROM Environment_Customers WHERE ID = " + fi;
                sqlComm.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.BA_DELETE_RECORD, sqlComm.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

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

        /// <summary>
        /// Builds the log line for running the immediate preconditioning. It returns "" if
        /// formatting fails.
        /// </summary>
        public string GetPreConditioningExecutionMessage()
        {
            string toReturn = "";
            try
            {
                toReturn = string.Format("PRECONDITIONING (ID {0}) REQUEST EXECUTION for reservation {1} on room {2}", IDBigLogicPreconditioning, ID, NRoom);

            }
            catch (Exception e1)
            {
                if (bigLogger != null) bigLogger.LogException(e1);
            }

            return toReturn;
        }

        #region BIGLogic ENGINE

        /// <summary>
        /// Counterpart for the end preconditioning. It uses IDBigLogicPreconditioningEnd.
        /// </summary>
        public string GetPreConditioningEndExecutionMessage()
        {
            string toReturn = "";
            try
            {
                toReturn = string.Format("PRECONDITIONING END (ID {0}) REQUEST EXECUTION for reservation {1} on room {2}", IDBigLogicPreconditioningEnd, ID, NRoom);

            }
            catch (Exception e1)
            {
                if (bigLogger != null) bigLogger.LogException(e1);
            }

            return toReturn;
        }

        #endregion BIGLogic ENGINE    

    }
}

/*
 * Holds one row of PMS_REQUESTS_TO_CLIENT together with objects the caller attaches: the card, the
 * reservation, the customer and the list of client actions for this request. The display
 * properties read from those attached objects and return an empty string or -1 when they are
 * absent. State and the LastAction properties give meaningful results only once the action list is
 * loaded. SaveChanges inserts the row once and reads its identity into fi, which Delete then uses
 * in both of its WHERE clauses. The previous_ fields keep a snapshot of the four stored columns
 * for the trace notes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    using BIG.Static;
    using BIG.Shared.Classes;
    using System.Data;

    /// <summary>
    /// One queued card request sent to a workstation. Once inserted it is never updated:
    /// SaveChanges only inserts while fi is negative.
    /// </summary>
    public class BIGPMSRequestToClientDB : BIGAbstractClassDB
    {
        /// <summary>
        /// The conventions match the client action class: -1 marks an unset id, and only idCard
        /// becomes NULL on insert. idWorkstation goes into the row even when it is -1.
        /// </summary>
        private int idWorkstation = -1;
        private string pmsWorkstation = "";
        private int idCard = -1;
        private global::BIG.Static.Enum.PMSAction requestKind;

        /// <summary>
        /// Nothing in this class loads these objects. They are only set from outside through their
        /// properties, and only Delete clears them.
        /// </summary>
        private BIGCardDB card = null;
        private SelraLio reservation = null;
        private BIGCustomerStaffDB customer = null;

        /// <summary>
        /// Stays null until a caller assigns it. State, the LastAction properties and Delete each
        /// check for null before using it.
        /// </summary>
        private List<BIGPMSClientActionDB> clientActions = null;

        /// <summary>
        /// The snapshot covers only the four columns that the insert writes; timeStamp and the
        /// attached objects are not tracked.
        /// </summary>
        private int previous_idWorkstation = -1;
        private string previous_pmsWorkstation = "";
        private global::BIG.Static.Enum.PMSAction previous_requestKind;
        private int previous_idCard = -1;

        public int IDWorkstation
        {
            get
            {
                return idWorkstation;
            }

            set
            {
                idWorkstation = value;
            }
        }

        public string PMSWorkstation
        {
            get
            {
                return pmsWorkstation;
            }

            set
            {
                pmsWorkstation = Conversion.DelphiValueToString(value);
            }
        }

        public int IDCard
        {
            get
            {
                return idCard;
            }

            set
            {
                idCard = value;
            }
        }

        public global::BIG.Static.Enum.PMSAction RequestKind
        {
            get
            {
                return requestKind;
            }

            set
            {
                requestKind = value;
            }
        }

        /// <summary>
        /// Derived from the loaded client actions. The request counts as Historicized when there
        /// are no actions, when every action is a cancel, or when every action has a result other
        /// than None. If any action still has no result, it counts as Active. Example: three
        /// actions, two with results and one None, gives Active.
        /// </summary>
        public global::BIG.Static.Enum.PMSRequestStatus State
        {
            get
            {
                if (clientActions != null && clientActions.Count > 0)
                {
                    // A request whose actions are all cancels counts as finished even if those
                    // cancels have no result yet, which is why this test runs before the result
                    // test. Example: two CancelCommand actions with result None give Historicized
                    // here, while the result test alone would give Active.
                    List<BIGPMSClientActionDB> abortedOrCanceledEntries = clientActions.FindAll((action) => action.ActionKind == global::BIG.Static.Enum.PMSAction.CancelCommand);
                    if (abortedOrCanceledEntries.Count == clientActions.Count)
                    {
                        return global::BIG.Static.Enum.PMSRequestStatus.Historicized;
                    }

                    // Example: one CancelCommand with result None plus one Write with result None
                    // fails the first test (1 of 2) and this one (0 of 2), so the request is
                    // Active.
                    List<BIGPMSClientActionDB> processedEntries = clientActions.FindAll((action) => action.ResultCode != global::BIG.Static.Enum.PMSResult.None);
                    if (processedEntries.Count == clientActions.Count)
                    {
                        return global::BIG.Static.Enum.PMSRequestStatus.Historicized;
                    }
                    else
                    {
                        return global::BIG.Static.Enum.PMSRequestStatus.Active;
                    }
                }
                else
                {
                    return global::BIG.Static.Enum.PMSRequestStatus.Historicized;
                }
            }
        }

        public BIGCardDB Card
        {
            get
            {
                return card;
            }

            set
            {
                card = value;
            }
        }

        public SelraLio Reservation
        {
            get
            {
                return reservation;
            }

            set
            {
                reservation = value;
            }
        }

        public BIGCustomerStaffDB Customer
        {
            get
            {
                return customer;
            }

            set
            {
                customer = value;
            }
        }

        public List<BIGPMSClientActionDB> ClientActions
        {
            get
            {
                return clientActions;
            }

            set
            {
                clientActions = value;
            }
        }

        public string RequestTimeStamp
        {
            get
            {
                // Fixed day-first format, independent of the current culture.
                return timeStamp.ToString("dd/MM/yyyy HH:mm");
            }
        }

        public string RequestKindAsString
        {
            get
            {
                // Italian display labels. Kinds without a label fall back to the enum name.
                switch (requestKind)
                {
                    case global::BIG.Static.Enum.PMSAction.Remake:
                        {
                            return "Ri-scrittura";
                        }
                    case global::BIG.Static.Enum.PMSAction.UpdateEndValidityDate:
                        {
                            return "Aggiornamento scadenza";
                        }
                    case global::BIG.Static.Enum.PMSAction.Write:
                        {
                            return "Scrittura";
                        }
                    case global::BIG.Static.Enum.PMSAction.WriteFromExistentCard:
                        {
                            return "Scrittura (copia)";
                        }
                    default:
                        {
                            // Unlike the client action labels, there are no block or unblock cases
                            // here, so those kinds fall through to the enum's own text.
                            return requestKind.ToString();
                        }
                }
            }
        }

        /// <summary>
        /// Joins surname, name and "(city)" with single spaces, leaving out empty parts. Example:
        /// "Rossi Anna (Roma)".
        /// </summary>
        public string CustomerData
        {
            get
            {
                // Starts from Surname as it stands, even when empty. A space is added before a
                // part only when something already precedes it. With surname empty and name and
                // city set, the result is the name followed by the bracketed city, with no leading
                // space.
                string result = "";
                if (customer != null)
                {
                    result = customer.Surname;
                    if (customer.Name.Length > 0)
                    {
                        if (result.Length > 0)
                        {
                            result += " ";
                        }
                        result += customer.Name;
                    }
                    if (customer.City.Length > 0)
                    {
                        if (result.Length > 0)
                        {
                            result += " ";
                        }
                        result += "(" + customer.City + ")";
                    }
                }
                return result;
            }
        }

        public string ReservationArrivalDate
        {
            get
            {
                string result = "";
                if (reservation != null)
                {
                    // Arrival and departure use the same day-first pattern as the timestamps. With
                    // no reservation, the result is an empty string rather than a default date.
                    result = reservation.ArrivalDate.ToString("dd/MM/yyyy HH:mm");
                }
                return result;
            }
        }

        public string ReservationDepartureDate
        {
            get
            {
                string result = "";
                if (reservation != null)
                {
                    result = reservation.DepartureDate.ToString("dd/MM/yyyy HH:mm");
                }
                return result;
            }
        }

        public string RoomNumber
        {
            get
            {
                if (reservation != null)
                {
                    return reservation.NRoom;
                }
                return "";
            }
        }

        public string LastActionTimeStamp
        {
            get
            {
                // The first list entry is taken as the latest action, so the list must be loaded
                // newest first. The list may be null here, as in State, which checks for
                // it.
                if (clientActions != null && clientActions.Count > 0)
                {
                    return clientActions[0].TimeStamp.ToString("dd/MM/yyyy HH:mm");
                }
                return "";
            }
        }

        public int LastActionResult
        {
            get
            {
                if (clientActions != null && clientActions.Count > 0)
                {
                    // The cast returns the result as a plain int, so it can share a return type
                    // with the -1 used below for no actions.
                    return (int)clientActions[0].ResultCode;
                }
                // -1 means there is no action yet. It stays apart from any cast PMSResult value
                // that is zero or positive.
                return -1;
            }
        }

        public string LastActionMessage
        {
            get
            {
                if (clientActions != null && clientActions.Count > 0)
                {
                    return clientActions[0].ResultDescription;
                }
                return "";
            }
        }

        // Constructors
        public BIGPMSRequestToClientDB() : base()
        {

        }

        public BIGPMSRequestToClientDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGPMSRequestToClientDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }
        /// <summary>
        /// SaveChanges calls this at its end on both the insert path and the path that writes
        /// nothing.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idWorkstation = idWorkstation;
            previous_pmsWorkstation = pmsWorkstation;
            previous_requestKind = requestKind;
            previous_idCard = idCard;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, all four fields are listed; with false, only the changed ones are.
        /// Delete calls it with true, so the removal note still shows the values the object held.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string result = "";

            try
            {
                if (bTraceAll || previous_idWorkstation != idWorkstation)
                {
                    AddDifferenceToTraceNote("ID_WORKSTATION", previous_idWorkstation, idWorkstation, ref result);
                }

                if (bTraceAll || previous_pmsWorkstation != pmsWorkstation)
                {
                    AddDifferenceToTraceNote("PMS_WORKSTATION", previous_pmsWorkstation, pmsWorkstation, ref result);
                }

                if (bTraceAll || previous_requestKind != requestKind)
                {
                    AddDifferenceToTraceNote("KIND", previous_requestKind, requestKind, ref result);
                }

                if (bTraceAll || previous_idCard != idCard)
                {
                    AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref result);
                }
            }
            catch (Exception Ex)
            {
                // A failure is only logged, and the partial note is returned, so the caller's save
                // or delete continues.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
                }
            }

            return result;
        }

        protected override void SetTraceDetails()
        {
            // These are the same area and section as the client action class, so requests and
            // their actions are traced under one area.
            traceArea = global::BIG.Static.Enum.BlackBox.Area.BIGPMSQueue;
            traceSection = global::BIG.Static.Enum.BlackBox.Section.BIGPMSQueueSection;
            traceCategory = global::BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = global::BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "PMS_REQUESTS_TO_CLIENT";
        }

        /// <summary>
        /// Returns true only when a new row is inserted. On failure, ExceptionMessage carries the
        /// exception text; otherwise it stays empty.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;

            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = sqlConn;
                SQLComm.CommandType = CommandType.Text;

                sqlConn.Open();

                // A timestamp that was never set (MinValue) is replaced with the current time
                // before it goes into the row.
                if (timeStamp.CompareTo(DateTime.MinValue) <= 0)
                {
                    timeStamp = DateTime.Now;
                }

                // A negative idCard is stored as SQL NULL rather than -1.
                string idCardString = "NULL";
                if (idCard > -1)
                {
                    idCardString = idCard.ToString();
                }

                // The test is < 0 rather than == -1, so any negative value takes the insert path.
                if (fi < 0)
                {
                    // Here the [TIMESTAMP] column takes the object's timeStamp through
                    // Conversion.DateTimeToSQL rather than GETDATE(), so the stored time is the
                    // one set on the object or the DateTime.Now fallback above.
                    SQLComm.CommandText = "SET NOCOUNT ON; INSERT INTO PMS_REQUESTS_TO_CLIENT(ID_WORKSTATION,PMS_WORKSTATION,KIND,ID_CARD,USERNAME,[TIMESTAMP])" +
                            "VALUES(" +
                            idWorkstation.ToString() + ",'" +
                            Conversion.StrToSQL(pmsWorkstation) + "'," +
                            ((int)requestKind).ToString() + "," +
                            idCardString + ",'" +
                            Conversion.StrToSQL(CurrentUsernameEdit ?? "") + "'," + global::BIG.Static.Conversion.DateTimeToSQL(timeStamp) + ")" +
                            "SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar returns the SCOPE_IDENTITY() value as a decimal, and
                    // Convert.ToInt32 turns it into the int held in fi. Delete later puts that
                    // value into both of its WHERE clauses.
                    fi = Convert.ToInt32(SQLComm.ExecuteScalar());
                    result = true;

                    if (traceActive == true)
                    {
                        // The note is built with bTraceAll true before UpdatePreviousValues, so
                        // each field is shown against the old snapshot. For a new object, that
                        // snapshot holds -1, empty strings and the enum's zero value.
                        this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Insert, SQLComm.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }

                // When fi is already set, nothing is written, yet the result stays false and the
                // snapshot is still refreshed.
                UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", Ex.Message);
                }

                ExceptionMessage = Ex.Message;

                result = false;
            }
            finally
            {
                // Runs on every path. If Open threw, the state is still Closed, so Close is
                // skipped.
                if (sqlConn != null && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Removes this request's actions and then the request itself, and drops the in-memory
        /// links so the object does not show stale related data.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            SqlConnection sqlConn = new SqlConnection();

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = sqlConn;
                SQLComm.CommandType = CommandType.Text;
                sqlConn.Open();

                // Action rows are matched on ID_PMS_REQUEST, the column that the client action
                // insert fills from its IDPMSRequest.
                SQLComm.CommandText = "DELETE FROM PMS_CLIENT_ACTIONS WHERE ID_PMS_REQUEST=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                // If this statement throws, the action rows removed above stay removed, the
                // in-memory links below are kept, and the method returns false.
                SQLComm.CommandText = "DELETE FROM PMS_REQUESTS_TO_CLIENT WHERE ID=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                if (clientActions != null)
                {
                    // Clear empties the list object itself, so any other holder of this same list
                    // reference also sees it empty.
                    clientActions.Clear();
                }
                clientActions = null;
                card = null;
                reservation = null;
                customer = null;

                if (traceActive == true)
                {
                    // SQLComm.CommandText now holds only the request DELETE, so that is the
                    // statement recorded; the action DELETE gets no trace entry of its own.
                    this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Delete, SQLComm.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // With fi back at -1, a later SaveChanges on this object takes the insert path
                // again.
                fi = -1;
                result = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", Ex.Message);
                }

                // No exception message is returned here; the error text reaches only the logger,
                // and only when one is set.
                result = false;
            }
            finally
            {
                if (sqlConn != null && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }

            return result;
        }
    }
}

/*
 * Holds one row of the PMS_CLIENT_ACTIONS table. Its properties carry the workstation, request,
 * card, action kind and result, and SaveChanges writes them in a single INSERT that reads the new
 * identity back into fi. A parallel set of previous_ fields keeps a snapshot of the values.
 * GetSaveChangesTraceNotes compares the two sets to build a trace note, and UpdatePreviousValues
 * refreshes the snapshot once a save has gone through. Delete removes the row whose ID equals fi.
 * Each database call opens its own connection and closes it in finally, and a failure is logged
 * and returned as false rather than thrown.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    using BIG.Static;
    using BIG.Shared.Classes;
    using System.Data;

    /// <summary>
    /// One logged attempt by a client to carry out a card action, with its result. Each SaveChanges
    /// inserts a new row, even when fi is already set.
    /// </summary>
    public class BIGPMSClientActionDB : BIGAbstractClassDB
    {
        /// <summary>
        /// Ids default to -1 and text to empty strings. SaveChanges turns a negative idPMSRequest
        /// or idCard into NULL, but it writes idWorkstation as it stands, so an unset workstation
        /// goes into the row as -1.
        /// </summary>
        private int idWorkstation = -1;
        private string pmsWorkstation = "";
        private int idPMSRequest = -1;
        private int idCard = -1;
        /// <summary>
        /// Both enum fields start at the enum's zero value, and SaveChanges writes them as
        /// integers, not names.
        /// </summary>
        private global::BIG.Static.Enum.PMSAction actionKind;
        private global::BIG.Static.Enum.PMSResult resultCode;
        private string resultDescription = "";

        /// <summary>
        /// This snapshot holds the values as of the last successful save or UpdatePreviousValues
        /// call, and GetSaveChangesTraceNotes(false) reports only the fields that differ from it.
        /// The timestamp has no snapshot field, so it never appears in a trace note.
        /// </summary>
        private int previous_idWorkstation = -1;
        private string previous_pmsWorkstation = "";
        private int previous_idPMSRequest = -1;
        private int previous_idCard = -1;
        private global::BIG.Static.Enum.PMSAction previous_actionKind;
        private global::BIG.Static.Enum.PMSResult previous_resultCode;
        private string previous_resultDescription = "";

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

        public int IDPMSRequest
        {
            get
            {
                return idPMSRequest;
            }

            set
            {
                idPMSRequest = value;
            }
        }

        public global::BIG.Static.Enum.PMSAction ActionKind
        {
            get
            {
                return actionKind;
            }

            set
            {
                actionKind = value;
            }
        }

        public global::BIG.Static.Enum.PMSResult ResultCode
        {
            get
            {
                return resultCode;
            }

            set
            {
                resultCode = value;
            }
        }

        public string ResultDescription
        {
            get
            {
                return resultDescription;
            }

            set
            {
                resultDescription = Conversion.DelphiValueToString(value);
            }
        }

        public string TimeStampAsString
        {
            get
            {
                // Reads the timeStamp the object holds, which SaveChanges sets to DateTime.Now
                // when it was left at DateTime.MinValue. HH gives a 24-hour clock, and seconds are
                // dropped.
                return timeStamp.ToString("dd/MM/yyyy HH:mm");
            }
        }

        /// <summary>
        /// Same labels as the request kinds, plus block and unblock, which only appear as actions.
        /// </summary>
        public string ActionKindAsString
        {
            get
            {
                switch (ActionKind)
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
                    case global::BIG.Static.Enum.PMSAction.BlockCard:
                        {
                            return "Blocco accessi";
                        }
                    case global::BIG.Static.Enum.PMSAction.UnBlockCard:
                        {
                            return "Abilitazione accessi";
                        }
                    default:
                        {
                            // Enum.ToString returns the member name for a defined value, or the
                            // number for a value with no member, so an unlabelled kind still shows
                            // some text.
                            return actionKind.ToString();
                        }
                }
            }
        }

        // Constructors
        public BIGPMSClientActionDB() : base()
        {

        }

        public BIGPMSClientActionDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGPMSClientActionDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }
        /// <summary>
        /// SaveChanges calls this at its end after a successful insert, so a note built afterwards
        /// with bTraceAll false stays empty until a property changes again.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idWorkstation = idWorkstation;
            previous_pmsWorkstation = pmsWorkstation;
            previous_idPMSRequest = idPMSRequest;
            previous_idCard = idCard;
            previous_actionKind = actionKind;
            previous_resultCode = resultCode;
            previous_resultDescription = resultDescription;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, all seven fields are added, each as its previous and current value.
        /// With false, only the fields that differ are added. Example: after a save, setting
        /// ResultCode alone and then calling with false gives a note with RESULT_CODE only.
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

                if (bTraceAll || previous_idPMSRequest != idPMSRequest)
                {
                    AddDifferenceToTraceNote("ID_PMS_REQUEST", previous_idPMSRequest, idPMSRequest, ref result);
                }

                if (bTraceAll || previous_idCard != idCard)
                {
                    AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref result);
                }

                if (bTraceAll || previous_actionKind != actionKind)
                {
                    AddDifferenceToTraceNote("KIND", previous_actionKind, actionKind, ref result);
                }

                if (bTraceAll || previous_resultCode != resultCode)
                {
                    AddDifferenceToTraceNote("RESULT_CODE", previous_resultCode, resultCode, ref result);
                }

                if (bTraceAll || previous_resultDescription != resultDescription)
                {
                    AddDifferenceToTraceNote("RESULT_DESCRIPTION", previous_resultDescription, resultDescription, ref result);
                }
            }
            catch (Exception Ex)
            {
                // An exception part way through is logged, and the note built up to that point is
                // returned instead of being thrown.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
                }
            }

            return result;
        }

        protected override void SetTraceDetails()
        {
            // The request class uses the same area and section, so client actions and requests are
            // traced under one area.
            traceArea = global::BIG.Static.Enum.BlackBox.Area.BIGPMSQueue;
            traceSection = global::BIG.Static.Enum.BlackBox.Section.BIGPMSQueueSection;
            traceCategory = global::BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = global::BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "PMS_CLIENT_ACTIONS";
        }

        /// <summary>
        /// On success, returns true, sets fi from the new identity and refreshes the snapshot. On
        /// failure, returns false with ExceptionMessage holding the exception text, and the
        /// snapshot is left as it was.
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

                // timeStamp becomes EXECUTION_TIMESTAMP, while the row's TIMESTAMP column is
                // always the server's GETDATE(). The two can differ.
                if (timeStamp.CompareTo(DateTime.MinValue) <= 0)
                {
                    timeStamp = DateTime.Now;
                }

                // A negative id is written as NULL, so actions with no request or card can still
                // be logged.
                string idPMSRequestString = "NULL";
                if (idPMSRequest > -1)
                {
                    idPMSRequestString = idPMSRequest.ToString();
                }
                string idCardString = "NULL";
                if (idCard > -1)
                {
                    idCardString = idCard.ToString();
                }

                // Columns and values line up by position. KIND and RESULT_CODE take the enums as
                // integers, text values go through Conversion.StrToSQL inside single quotes, and a
                // null username is written as an empty string.
                SQLComm.CommandText = "SET NOCOUNT ON; INSERT INTO PMS_CLIENT_ACTIONS(ID_WORKSTATION,PMS_WORKSTATION,ID_PMS_REQUEST,KIND,ID_CARD,EXECUTION_TIMESTAMP,RESULT_CODE,RESULT_DESCRIPTION,USERNAME,[TIMESTAMP])" +
                        "VALUES(" +
                        idWorkstation.ToString() + ",'" +
                        Conversion.StrToSQL(pmsWorkstation) + "'," +
                        idPMSRequestString + "," +
                        ((int)actionKind).ToString() + "," +
                        idCardString + "," +
                        Conversion.DateTimeToSQL(timeStamp) + "," +
                        ((int)resultCode).ToString() + ",'" +
                        Conversion.StrToSQL(resultDescription) + "','" +
                         Conversion.StrToSQL(CurrentUsernameEdit ?? "") + "', GETDATE())" +
                        " SELECT SCOPE_IDENTITY() AS ANAID;";

                // ExecuteScalar returns the first column of the first row, which is the value from
                // SELECT SCOPE_IDENTITY(). That value arrives as a decimal, so Convert.ToInt32 is
                // used rather than a cast.
                fi = Convert.ToInt32(SQLComm.ExecuteScalar());
                result = true;

                if (traceActive == true)
                {
                    // The note is built with bTraceAll true before UpdatePreviousValues runs, so
                    // each new value is paired with the old snapshot. For an object never saved
                    // before, that snapshot holds the defaults, such as -1 for ID_WORKSTATION.
                    this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Insert, SQLComm.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // This call comes after the trace so that the note above still sees the old
                // snapshot. It is skipped when any earlier step throws.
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
                // Runs whether the insert worked or not. If Open itself threw, the state is still
                // Closed, so Close is not called.
                if (sqlConn != null && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// On failure this returns false with no exception message, unlike SaveChanges. The error
        /// text goes only to the logger, and only when one is set.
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

                // Only this action row is removed; its request is left as it is.
                SQLComm.CommandText = "DELETE FROM PMS_CLIENT_ACTIONS WHERE ID=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                if (traceActive == true)
                {
                    // The note is built while fi still holds the removed ID, and with bTraceAll
                    // true, so the last value of every field goes into it.
                    this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Delete, SQLComm.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // fi is reset only after both the DELETE and the trace have succeeded; if either
                // throws, fi keeps its value.
                fi = -1;
                result = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", Ex.Message);
                }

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

/*
 * Stores one link between a workstation and a gateway in WORKSTATIONS_GATEWAYS as the pair
 * ID_BIG_WORKSTATION and ID_GATEWAY. Both ids have previous_ twins: UpdatePreviousValues refreshes
 * them, and GetSaveChangesTraceNotes reports the ids that differ, or both when asked to trace all.
 * SaveChanges inserts when recordID is -1 and otherwise updates only if an id changed. In both
 * cases the username is the CurrentUsernameEdit argument and the timestamp is the server's
 * GETDATE(). Delete removes rows by the id pair rather than by recordID.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System.Runtime.InteropServices;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM clients use IBIGWorkstationGatewayDB, since no class interface is generated.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGWorkstationGatewayDB : BIGAbstractClassDB, IBIGWorkstationGatewayDB
    {
        #region private variables
        /// <summary>
        /// -1 is the default for both ids until they are assigned.
        /// </summary>
        private Int32 _IDBIGWorkstation = -1;
        public Int32 IDBIGWorkstation
        {
            get { return this._IDBIGWorkstation; }
            set { this._IDBIGWorkstation = value; }
        }
        private Int32 _IDGateway = -1;
        public Int32 IDGateway
        {
            get { return this._IDGateway; }
            set { this._IDGateway = value; }
        }
        private Int32 previous_IDBIGWorkstation = -1;
        private Int32 previous_IDGateway = -1;
        #endregion
        #region constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        public BIGWorkstationGatewayDB() : base()
        {
            
        }
        /// <summary>
        /// string constructor
        /// </summary>
        public BIGWorkstationGatewayDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
            
        }
        /// <summary>
        /// Logger constructor
        /// </summary>
        public BIGWorkstationGatewayDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            
        }
        #endregion
        /// <summary>
        /// Updates the previous values to the current one, to be called after saved or loaded only
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Resets the baseline so that the next SaveChanges with no changes skips the UPDATE.
            this.previous_IDBIGWorkstation = this._IDBIGWorkstation;
            this.previous_IDGateway = this._IDGateway;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // This override traces only changed ids; insert and delete call the bool overload with
            // true so both ids are recorded.
            return GetSaveChangesTraceNotes(false);
        }
            /// <summary>
            /// Gets the trace notes according to the coherent values
            /// </summary>
            protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TRACE_NOTE = "";
            try
            {
                // With bTraceAll true both ids are added even when unchanged, e.g. workstation 5
                // and gateway 12 both appear in the note.
                if (bTraceAll || this.previous_IDGateway != this._IDGateway)
                    AddDifferenceToTraceNote("IDGateway", this.previous_IDGateway, this.IDGateway, ref TRACE_NOTE);
                if (bTraceAll || this.previous_IDBIGWorkstation != this._IDBIGWorkstation)
                    AddDifferenceToTraceNote("IDBIGWorkstation", this.previous_IDBIGWorkstation, this.IDBIGWorkstation, ref TRACE_NOTE);
            }
            catch (Exception exp)
            {
                // Errors while building the note are logged, and whatever was already collected is
                // returned.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", exp.Message);
            }
            return TRACE_NOTE;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = BlackBox.Area.BIGArea_Database;
            this.traceSection = BlackBox.Section.BIGSection_WorkstationGateway;
            this.traceCategory = BlackBox.Category.BIG_CAT_NONE;
            this.traceSubCategory = BlackBox.SubCategory.None;
            this.fixedField = "WORKSTATIONS_GATEWAYS";
        }

        protected override string GetTraceKeywords()
        {
            // The keyword is the workstation id and the gateway id joined by a pipe, e.g. 5 and 12
            // give "5|12".
            return this._IDBIGWorkstation.ToString() + "|" + this._IDGateway.ToString();
        }
        /// <summary>
        /// Base save changes method
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool returnValue = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
				conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();                
                // The username comes from the caller's argument, not from a field, and null is
                // sent as an empty string.
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? string.Empty);
                if (this.recordID == -1)
                {
                    // The server's GETDATE() sets TIMESTAMP, and the trailing SELECT returns the
                    // identity created by this INSERT.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WORKSTATIONS_GATEWAYS(ID_BIG_WORKSTATION, ID_GATEWAY, USERNAME, [TIMESTAMP])" +
                        "VALUES(" + _IDBIGWorkstation.ToString() + ", " +
                                    _IDGateway.ToString() + "," + 
                                    "@USERNAME, " +
                                    "GETDATE()" + 
                        ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The identity value becomes recordID so later saves update this row.
                    this.recordID = Convert.ToInt32(cmd.ExecuteScalar());
                    returnValue = true;
                    // The insert trace appends both ids through the trace-all note.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBInsert, cmd.CommandText, "New record ID = " + this.recordID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // An empty note means neither id changed, and the method returns true without
                    // writing.
                    string TRACE_NOTE = GetSaveChangesTraceNotes();
                    if (TRACE_NOTE.Length > 0)
                    {
                        // Rows are matched on recordID here, and USERNAME and TIMESTAMP are
                        // refreshed on every update.
                        cmd.CommandText = "UPDATE WORKSTATIONS_GATEWAYS SET ID_BIG_WORKSTATION=" + _IDBIGWorkstation.ToString() + ",ID_GATEWAY=" + _IDGateway.ToString() +
                            ", USERNAME = @USERNAME" +
                            ", [TIMESTAMP] = GETDATE()" +
                            " WHERE ID=" + this.recordID.ToString() + @";";
                        // False when no row has this recordID.
                        returnValue = cmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBUpdate, cmd.CommandText, TRACE_NOTE);
                    }
                    else
                    {
                        returnValue = true;
                    }
                       
                }
                // Runs on every non-throwing path so the baseline matches the last values sent.
                this.UpdatePreviousValues();
            }
            catch (Exception exp)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "SaveChanges", exp.Message);
                ExceptionMessage = exp.Message;
                returnValue = false;
            }
            finally { if (conn != null) if (conn.State != ConnectionState.Closed) conn.Close(); }
            return returnValue;
        }
        /// <summary>
        /// Base delete method
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool returnValue = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();                
                // Deletes every row holding this pair of ids, so it acts even when recordID is -1
                // and removes all rows with the same pair.
                cmd.CommandText = "DELETE FROM WORKSTATIONS_GATEWAYS WHERE ID_BIG_WORKSTATION=" + this._IDBIGWorkstation.ToString() + " AND ID_GATEWAY=" + this._IDGateway.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBDelete, cmd.CommandText, "Removed record ID = " + this.recordID.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Marks the object as unsaved so that a later SaveChanges inserts again.
                this.recordID = -1;
                returnValue = true;
            }
            catch (Exception exp)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "Delete", exp.Message);
                returnValue = false;
            }
            finally { if (conn != null) if (conn.State != ConnectionState.Closed) conn.Close(); }
            return returnValue;
        }
    }
}

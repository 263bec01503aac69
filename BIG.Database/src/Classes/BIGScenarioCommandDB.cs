/*
 * Keeps one row of the COMMANDS table in memory and writes it back through SqlClient. Each value
 * field has a previous_ twin, and GetSaveChangesTraceNotes compares each pair. SaveChanges inserts
 * when id is -1. Otherwise it uses that comparison to decide whether the existing row needs an
 * UPDATE at all. After a write, the TIMESTAMP set by the server is read back, and
 * UpdatePreviousValues copies the current values into the snapshot so the next comparison starts
 * from what was written. Delete removes the row and puts id back to -1; both database methods open
 * and close their own connection.
 */
using BIG.Static;
using BIG.Shared.Classes;
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
    /// class through IBIGScenarioCommandDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGScenarioCommandDB : BIGAbstractClassDB, IBIGScenarioCommandDB
    {
        /// <summary>
        /// Passes the logger on to the base class; bigLogger is what the catch blocks below write
        /// to, and they test it for null before each use.
        /// </summary>
        public BIGScenarioCommandDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public BIGScenarioCommandDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGScenarioCommandDB()
            : base()
        {
        }

        /// <summary>
        /// Written to ID_SCENARIO; BIGScenarioDB.Delete removes every COMMANDS row whose
        /// ID_SCENARIO equals the deleted scenario's id.
        /// </summary>
        private int idScenario;
        public int IDScenario
        {
            get { return idScenario; }
            set { idScenario = value; }
        }

        /// <summary>
        /// String fields start as empty strings, and each string setter routes the value through
        /// Conversion.DelphiValueToString, so its result is what gets compared, traced and saved.
        /// </summary>
        private string addressName = "";
        public string AddressName
        {
            get { return addressName; }
            set { addressName = Conversion.DelphiValueToString(value); }
        }

        private string address = "";
        public string Address
        {
            get { return address; }
            set { address = Conversion.DelphiValueToString(value); }
        }

        private string commandValue = "";
        public string CommandValue
        {
            get { return commandValue; }
            set { commandValue = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Saved as its integer value in COMMAND_KIND, not as a name.
        /// </summary>
        private BIG.Static.Enum.OperationKind commandKind;
        public BIG.Static.Enum.OperationKind CommandKind
        {
            get { return commandKind; }
            set { commandKind = value; }
        }

        /// <summary>
        /// Timing and order are written as plain integers with no range check in this class.
        /// </summary>
        private int commandTiming;
        public int CommandTiming
        {
            get { return commandTiming; }
            set { commandTiming = value; }
        }

        private int commandOrder;
        public int CommandOrder
        {
            get { return commandOrder; }
            set { commandOrder = value; }
        }

        private string instanceGUID = "";
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Snapshot written only by UpdatePreviousValues and read only by GetSaveChangesTraceNotes;
        /// until the first call it holds the field defaults, so any string set to a non-empty value
        /// counts as changed.
        /// </summary>
        private int previous_idScenario;
        private string previous_addressName = "";
        private string previous_address = "";
        private string previous_commandValue = "";
        private BIG.Static.Enum.OperationKind previous_commandKind;
        private int previous_commandTiming;
        private int previous_commandOrder;
        private string previous_instanceGUID = "";

        /// <summary>
        /// Copies all eight value fields; afterwards GetSaveChangesTraceNotes(false) returns an
        /// empty note until a property changes, because the note only grows through
        /// AddDifferenceToTraceNote.
        /// </summary>
        override public void UpdatePreviousValues()
        {
            previous_idScenario = idScenario;
            previous_addressName = addressName;
            previous_address = address;
            previous_commandValue = commandValue;
            previous_commandKind = commandKind;
            previous_commandTiming = commandTiming;
            previous_commandOrder = commandOrder;
            previous_instanceGUID = instanceGUID;
        }

        /// <summary>
        /// Changed-columns-only form; SaveChanges reads an empty result as "nothing to update".
        /// </summary>
        override protected string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true every column is added whether or not it changed, which insert and
        /// delete use to record the full row. Example: if only CommandOrder went from 3 to 4, only
        /// the COMMAND_ORDER entry is added.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNote = "";

            try
            {
                if(bTraceAll ||
                    previous_idScenario != idScenario)
                    AddDifferenceToTraceNote("ID_SCENARIO", previous_idScenario, idScenario, ref TraceNote);

                if (bTraceAll ||
                    previous_addressName != addressName)
                    AddDifferenceToTraceNote("ADDRESS_NAME", previous_addressName, addressName, ref TraceNote);

                if (bTraceAll ||
                    previous_address != address)
                    AddDifferenceToTraceNote("ADDRESS", previous_address, address, ref TraceNote);

                if (bTraceAll ||
                    previous_commandValue != commandValue)
                    AddDifferenceToTraceNote("COMMAND_VALUE", previous_commandValue, commandValue, ref TraceNote);

                if (bTraceAll ||
                    previous_commandKind != commandKind)
                    AddDifferenceToTraceNote("COMMAND_KIND", previous_commandKind, commandKind, ref TraceNote);

                if (bTraceAll ||
                    previous_commandTiming != commandTiming)
                    AddDifferenceToTraceNote("COMMAND_TIMING", previous_commandTiming, commandTiming, ref TraceNote);

                if (bTraceAll ||
                    previous_commandOrder != commandOrder)
                    AddDifferenceToTraceNote("COMMAND_ORDER", previous_commandOrder, commandOrder, ref TraceNote);

                if (bTraceAll ||
                    previous_instanceGUID != instanceGUID)
                    AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref TraceNote);
            }
            catch (Exception ex)
            {
                // A failure while building the note is logged at level 99 and the note built so
                // far is returned, so SaveChanges decides on that partial text.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return TraceNote;
        }

        /// <summary>
        /// Fills the trace classification fields; traceTargetTable names the same COMMANDS table
        /// the SQL below writes.
        /// </summary>
        override protected void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Operational;
            traceSection = BIG.Static.Enum.BlackBox.Section.BIGLogic;
            traceCategory = BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            traceTargetTable = "COMMANDS"; ;
        }
        /// <summary>
        /// The two address fields joined by a pipe, e.g. AddressName "Hall" and Address "A1" give
        /// "Hall|A1".
        /// </summary>
        override protected string GetTraceKeywords()
        {
            return addressName + "|" + address;
        }

        /// <summary>
        /// Returns true when the row was inserted, updated, or needed no update, and false with
        /// ExceptionMessage set when anything throws; ExceptionMessage stays empty on every path
        /// that does not throw.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saveChangesResult = false;

            SqlConnection myConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                myConnection.ConnectionString = this.connectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;
                myConnection.Open();

                // An id of -1 marks an object not yet stored; Delete sets it back to -1.
                if (this.id == -1)
                {
                    // Integers are concatenated into the text while strings go in as parameters;
                    // SCOPE_IDENTITY returns the identity generated by this INSERT, which
                    // ExecuteScalar reads and Convert.ToInt32 turns into the new id.
                    myCommand.CommandText = "SET NOCOUNT ON; " +
                                            "INSERT INTO [COMMANDS] " +
                                                "([ID_SCENARIO]" +
                                                ",[ADDRESS_NAME]" +
                                                ",[ADDRESS]" +
                                                ",[COMMAND_VALUE]" +
                                                ",[COMMAND_KIND]" +
                                                ",[COMMAND_TIMING]" +
                                                ",[COMMAND_ORDER]" +
                                                ",[INSTANCEGUID]" +
                                                ",[USERNAME]" +
                                                ",[TIMESTAMP]) " +
                                           "VALUES(" +
                                                this.idScenario.ToString() +
                                                ", @ADDRESS_NAME" +
                                                ",@ADDRESS" +
                                                ",@COMMAND_VALUE" +
                                                "," + ((int)this.commandKind).ToString() +
                                                "," + this.commandTiming.ToString() +
                                                "," + this.commandOrder.ToString() +
                                                ",@INSTANCEGUID" +
                                                ",@USERNAME" +
                                                ",GETDATE())" +
                                            "SELECT SCOPE_IDENTITY() AS ANAID;";
                    myCommand.Parameters.Add("@ADDRESS_NAME", System.Data.SqlDbType.VarChar).Value = this.addressName;
                    myCommand.Parameters.Add("@ADDRESS", System.Data.SqlDbType.VarChar).Value = this.address;
                    myCommand.Parameters.Add("@COMMAND_VALUE", System.Data.SqlDbType.VarChar).Value = this.commandValue;
                    myCommand.Parameters.Add("@INSTANCEGUID", System.Data.SqlDbType.VarChar).Value = this.instanceGUID;
                    myCommand.Parameters.Add("@USERNAME", System.Data.SqlDbType.VarChar).Value = CurrentUsernameEdit;
                    this.id = Convert.ToInt32(myCommand.ExecuteScalar());
                    // The creation trace lists every column because the snapshot does not yet
                    // describe this row.
                    if (traceActive)
                        this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Creation, myCommand.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                    // TIMESTAMP was filled by GETDATE() on the server, so it is read back instead
                    // of being taken from the local clock, and parsed with ITCultureInfo.
                    myCommand.CommandText = "SELECT TIMESTAMP FROM COMMANDS WHERE ID=" + this.id.ToString();

                    this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;
                    saveChangesResult = true;
                }
                else
                {
                    // The UPDATE runs only when at least one field differs from the snapshot; with
                    // no differences the call succeeds without writing anything.
                    string TraceNote = this.GetSaveChangesTraceNotes();
                    if (TraceNote.Length > 0)
                    {
                        myCommand.CommandText = "UPDATE COMMANDS SET " +
                                                "[ID_SCENARIO]=" + this.idScenario.ToString() + "" +
                                                ",[ADDRESS_NAME]=@ADDRESS_NAME" +
                                                ",[ADDRESS]=@ADDRESS" +
                                                ",[COMMAND_VALUE]=@COMMAND_VALUE" +
                                                ",[COMMAND_KIND]=" + ((int)this.commandKind).ToString() + "" +
                                                ",[COMMAND_TIMING]=" + this.commandTiming.ToString() + "" +
                                                ",[COMMAND_ORDER]=" + this.commandOrder.ToString() + "" +
                                                ",[INSTANCEGUID]=@INSTANCEGUID" +
                                                ",USERNAME=@USERNAME" +
                                                ",TIMESTAMP=GETDATE()" +
                                                " WHERE ID=" + this.ID.ToString() + ";";
                        myCommand.Parameters.Add("@ADDRESS_NAME", System.Data.SqlDbType.VarChar).Value = this.addressName;
                        myCommand.Parameters.Add("@ADDRESS", System.Data.SqlDbType.VarChar).Value = this.address;
                        myCommand.Parameters.Add("@COMMAND_VALUE", System.Data.SqlDbType.VarChar).Value = this.commandValue;
                        myCommand.Parameters.Add("@INSTANCEGUID", System.Data.SqlDbType.VarChar).Value = this.instanceGUID;
                        myCommand.Parameters.Add("@USERNAME", System.Data.SqlDbType.VarChar).Value = CurrentUsernameEdit;

                        // Zero affected rows, meaning no row has this ID, gives false; the trace
                        // is still saved but the timestamp is not re-read.
                        saveChangesResult = myCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Modification, myCommand.CommandText, TraceNote);
                        if (saveChangesResult)
                        {
                            myCommand.CommandText = "SELECT TIMESTAMP FROM COMMANDS WHERE ID=" + this.id.ToString();
                            this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            saveChangesResult = true;
                        }
                    }
                    else
                    {
                        saveChangesResult = true;
                    }
                }
                // Runs after either branch, including an update that affected no rows, but is
                // skipped when an exception jumps to the catch, so a retry finds the same
                // differences.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                saveChangesResult = false;
            }
            finally
            {
                // Closing in finally releases the connection on success and on failure alike.
                if (myConnection != null)
                    if (myConnection.State != System.Data.ConnectionState.Closed)
                        myConnection.Close();
            }

            return saveChangesResult;
        }

        /// <summary>
        /// Deletes by id and returns true whether or not a row matched, since the affected count is
        /// not checked; exceptions are logged and give false, with no message passed back.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleteResult = false;

            SqlConnection myConnection = new SqlConnection();
            try
            {
                myConnection.ConnectionString = this.connectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;
                myConnection.Open();

                myCommand.CommandText = "DELETE FROM COMMANDS WHERE ID=" + this.id.ToString();
                myCommand.ExecuteNonQuery();

                // The trace records every column, taken before id is cleared.
                if (traceActive)
                    this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Cancellation, myCommand.CommandText, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // After this, a SaveChanges on the same object inserts a new row.
                this.id = -1;

                deleteResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                deleteResult = false;
            }
            finally
            {
                if (myConnection != null)
                    if (myConnection.State != System.Data.ConnectionState.Closed)
                        myConnection.Close();
            }

            return deleteResult;
        }
    }
}

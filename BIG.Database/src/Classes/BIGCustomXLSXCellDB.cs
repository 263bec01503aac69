/*
 * Stores one spreadsheet cell mapping and writes it to the CUSTOMS_XLSX_CELL table: SaveChanges
 * inserts when id is -1 and otherwise updates the row with that id. Every mapping field has a
 * previous_ twin. UpdatePreviousValues copies the current values into those twins, and
 * GetSaveChangesTraceNotes compares the two sets, so an UPDATE is sent only when some field
 * differs and the audit trail lists just those differences. SaveChanges and Delete each open their
 * own SqlConnection, run their statements on a single SqlCommand, and close the connection in a
 * finally block. After an insert, or an update that touched a row, the TIMESTAMP set by GETDATE()
 * is read back into timeStamp.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;

namespace BIG.Database.Classes
{
	/// <summary>
	/// Maps a cell of a custom spreadsheet definition to a data process and an address, with row
	/// and fill options. Its stored timestamp is set by the database, not the client.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
    public class BIGCustomXLSXCellDB : BIGAbstractClassDB, IBIGCustomXLSXCellDB
	{
		/// <summary>
		/// Written into the SQL text as a plain number, unlike the data-process and address links,
		/// so a value of 0 is stored as 0 and not as NULL.
		/// </summary>
		public int IDCustomXLSX
		{
			get {return idCustomXLSX;}
			set {idCustomXLSX = value;}
		}

		public int IDDataProcess
		{
			get {return idDataProcess;}
			set {idDataProcess = value;}
		}

        public int IDAddress
        {
            get { return idAddress; }
            set { idAddress = value; }
        }

        /// <summary>
        /// A value set here passes through Conversion.DelphiValueToString before it is stored, and
        /// the two fill-text properties do the same, so the getter returns the converted text, not
        /// the raw input.
        /// </summary>
        public string Column
		{
			get {return column;}
			set {column = Conversion.DelphiValueToString(value);}
		}

		/// <summary>
		/// Unsigned, so a negative row number cannot be assigned. The value is concatenated into
		/// the INSERT and UPDATE text as a number.
		/// </summary>
		public uint FirstDayRow
		{
			get {return firstDayRow;}
			set {firstDayRow = value;}
		}

		public uint PreviousPeriodRow
		{
			get {return previousPeriodRow;}
			set {previousPeriodRow = value;}
		}

		/// <summary>
		/// Like the other boolean options, this is written as a bit through
		/// Conversion.GetBitFromBoolean in both the INSERT and the UPDATE text.
		/// </summary>
		public bool CompileOnlyLastMonthDay
		{
			get {return compileOnlyLastMonthDay;}
			set {compileOnlyLastMonthDay = value;}
		}

		public bool CompilePreviousPeriodRowFrom1
		{
			get {return compilePreviousPeriodRowFrom1;}
			set {compilePreviousPeriodRowFrom1 = value;}
		}
		public string FillMissingDaysTo31CellText
		{
			get {return fillMissingDaysTo31CellText;}
			set {fillMissingDaysTo31CellText = Conversion.DelphiValueToString(value);}
		}

		public string FillMissingDaysValueCellText
		{
			get {return fillMissingDaysValueCellText;}
			set {fillMissingDaysValueCellText = Conversion.DelphiValueToString(value);}
		}

		public bool CompileAlwaysPreviousPeriodRow
		{
			get {return compileAlwaysPreviousPeriodRow;}
			set {compileAlwaysPreviousPeriodRow = value;}
		}

        /// <summary>
        /// Written after TIMESTAMP, in the last position of both the INSERT column list and the
        /// UPDATE SET list.
        /// </summary>
        public bool IgnoreHourForRow
        {
            get { return ignoreHourForRow; }
            set { ignoreHourForRow = value; }
        }

        /// <summary>
        /// The id fields default to 0, and SaveChanges writes NULL for the data-process and address
        /// links when their value is 0 or less.
        /// </summary>
        private int idCustomXLSX = 0;

        private int idDataProcess = 0;

        /// <summary>
        /// There is no initializer, but a C# int field starts at 0, which matches
        /// previous_idAddress, so a new object shows no change here.
        /// </summary>
        private int idAddress;
         
        private string column = "";

        private uint firstDayRow = 0;

        private uint previousPeriodRow = 0;

        private bool compileOnlyLastMonthDay = false;

        private bool compilePreviousPeriodRowFrom1 = true;

        private string fillMissingDaysTo31CellText = "";

        private string fillMissingDaysValueCellText = "";

        private bool compileAlwaysPreviousPeriodRow = false;

        private bool ignoreHourForRow = false;

        // previous
        private int previous_idCustomXLSX = 0;

        /// <summary>
        /// Each previous_ field mirrors one current field. A new mapping field needs its own
        /// previous_ field, a line in UpdatePreviousValues and a check in GetSaveChangesTraceNotes,
        /// or edits to it would never trigger an UPDATE.
        /// </summary>
        private int previous_idDataProcess = 0;

        private int previous_idAddress = 0;

        private string previous_column = "";

        private uint previous_firstDayRow = 0;

        private uint previous_previousPeriodRow = 0;

        private bool previous_compileOnlyLastMonthDay = false;

        private bool previous_compileAlwaysPreviousPeriodRow = false;

        /// <summary>
        /// This flag defaults to true in both the current and previous fields. Keeping the two
        /// defaults the same stops a new object from showing a false change.
        /// </summary>
        private bool previous_compilePreviousPeriodRowFrom1 = true;

        private string previous_fillMissingDaysTo31CellText = "";

        private string previous_fillMissingDaysValueCellText = "";

        private bool previous_ignoreHourForRow = false;

		/// <summary>
		/// Connection and trace settings are left to the parameterless base constructor.
		/// </summary>
		public BIGCustomXLSXCellDB() { }
        
        public BIGCustomXLSXCellDB(string DBConnectionString, bool TraceActive):base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// When the logger is null, the catch blocks in this class skip logging and only set their
        /// return values.
        /// </summary>
        public BIGCustomXLSXCellDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }

        /// <summary>
        /// SaveChanges calls this after each path that finishes without an exception, including the
        /// case where nothing changed, so the snapshot always reflects the last values it handled.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idCustomXLSX = idCustomXLSX;
            previous_idDataProcess = idDataProcess;
            previous_idAddress = idAddress;
            previous_column = column;
            previous_firstDayRow = firstDayRow;
            previous_previousPeriodRow = previousPeriodRow;
            previous_compileOnlyLastMonthDay = compileOnlyLastMonthDay;
            previous_compileAlwaysPreviousPeriodRow = compileAlwaysPreviousPeriodRow;
            previous_compilePreviousPeriodRowFrom1 = compilePreviousPeriodRowFrom1;
            previous_fillMissingDaysTo31CellText = fillMissingDaysTo31CellText;
            previous_fillMissingDaysValueCellText = fillMissingDaysValueCellText;
            previous_ignoreHourForRow = ignoreHourForRow;
        }

        /// <summary>
        /// Lists changed fields only. SaveChanges takes an empty result to mean that no UPDATE is
        /// needed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, every mapping field is listed. Otherwise only fields that differ
        /// from the last snapshot are listed. An exception returns the partial text gathered so
        /// far.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {
                // Each label matches the table column used in the SQL. For example, if only
                // firstDayRow went from 3 to 5, only the FirstDayRow entry is added and the other
                // eleven checks add nothing.
                if (bTraceAll || previous_idCustomXLSX != idCustomXLSX) AddDifferenceToTraceNote("ID_CustomsXLSX", previous_idCustomXLSX, idCustomXLSX, ref traceNotes);
                if (bTraceAll || previous_idDataProcess != idDataProcess) AddDifferenceToTraceNote("ID_DataProcess", previous_idDataProcess, idDataProcess, ref traceNotes);
                if (bTraceAll || previous_idAddress != idAddress) AddDifferenceToTraceNote("ID_Address", previous_idAddress, idAddress, ref traceNotes);
                if (bTraceAll || previous_column != column) AddDifferenceToTraceNote("Column", previous_column, column, ref traceNotes);
                if (bTraceAll || previous_firstDayRow != firstDayRow) AddDifferenceToTraceNote("FirstDayRow", previous_firstDayRow, firstDayRow, ref traceNotes);
                if (bTraceAll || previous_previousPeriodRow != previousPeriodRow) AddDifferenceToTraceNote("PreviousPeriodRow", previous_previousPeriodRow, previousPeriodRow, ref traceNotes);
                if (bTraceAll || previous_compileOnlyLastMonthDay != compileOnlyLastMonthDay) AddDifferenceToTraceNote("CompileOnlyLastMonthDay", previous_compileOnlyLastMonthDay, compileOnlyLastMonthDay, ref traceNotes);
                if (bTraceAll || previous_compileAlwaysPreviousPeriodRow != compileAlwaysPreviousPeriodRow) AddDifferenceToTraceNote("CompileAlwaysPreviousPeriodRow", previous_compileAlwaysPreviousPeriodRow, compileAlwaysPreviousPeriodRow, ref traceNotes);
                if (bTraceAll || previous_compilePreviousPeriodRowFrom1 != compilePreviousPeriodRowFrom1) AddDifferenceToTraceNote("CompilePreviousPeriodRowFrom1", previous_compilePreviousPeriodRowFrom1, compilePreviousPeriodRowFrom1, ref traceNotes);
                if (bTraceAll || previous_fillMissingDaysTo31CellText != fillMissingDaysTo31CellText) AddDifferenceToTraceNote("FillMissingDaysTo31CellText", previous_fillMissingDaysTo31CellText, fillMissingDaysTo31CellText, ref traceNotes);
                if (bTraceAll || previous_fillMissingDaysValueCellText != fillMissingDaysValueCellText) AddDifferenceToTraceNote("FillMissingDaysValueCellText", previous_fillMissingDaysValueCellText, fillMissingDaysValueCellText, ref traceNotes);
                if (bTraceAll || previous_ignoreHourForRow != ignoreHourForRow) AddDifferenceToTraceNote("IgnoreHourForRow", previous_ignoreHourForRow, ignoreHourForRow, ref traceNotes);
            }
            catch (Exception ex)
            {
                // Logging is skipped when no logger was supplied, and the partial notes are still
                // returned.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            // An empty string is returned when bTraceAll is false and all twelve fields match the
            // snapshot.
            return traceNotes;
        }

        /// <summary>
        /// Sets the audit classification used by traces from this class, and the table name kept in
        /// dbName.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.BIG_DATABASE;
            traceSection = BIG.Static.Enum.BlackBox.Section.CUSTOMSEARCH;
            traceCategory = BIG.Static.Enum.BlackBox.Category.HANDLING_XLSX;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.SUBCAT_UNKNOWN;
            dbName = "CUSTOMS_XLSX_CELL";
        }

        protected override string GetTraceKeywords()
        {
            // The row id is the audit keyword. On insert the trace is written after the id is
            // assigned, so it carries the new id and not -1.
            return id.ToString();
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected a row, and when nothing
        /// changed. It returns false with ExceptionMessage filled when an exception is thrown, and
        /// false with an empty message when the UPDATE affects no rows; in that last case the
        /// snapshot is still refreshed.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            SqlCommand command;
            // Created before the try block so that the finally block can close it whatever happens
            // inside.
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            bool bResult = false;

            try
            {
                conn.ConnectionString = connectionString;
                command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();

                // Non-positive ids become a literal NULL in the SQL text, so the optional foreign
                // keys are left empty instead of pointing at id 0. For example, idDataProcess = 0
                // gives ID_DataProcess = NULL.
                string sIDDataProcess = "";
                if (idDataProcess > 0) sIDDataProcess = Convert.ToString(idDataProcess);
                else sIDDataProcess = "NULL";

                string sIDAddress = "";
                if (idAddress > 0) sIDAddress = Convert.ToString(idAddress);
                else sIDAddress = "NULL";

                // An id of -1 marks an object with no stored row yet, such as a new object or one
                // after Delete.
                if (id == -1)
                {
                    // USERNAME and TIMESTAMP are filled by the statement itself, with TIMESTAMP
                    // taken from the database clock through GETDATE(). SCOPE_IDENTITY in the same
                    // batch returns the new id.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOMS_XLSX_CELL ([ID_CustomsXLSX],[ID_DataProcess],[ID_Address],[Column],[FirstDayRow],[PreviousPeriodRow],[CompileOnlyLastMonthDay],[CompilePreviousPeriodRowFrom1],[FillMissingDaysTo31CellText],[FillMissingDaysValueCellText],[CompileAlwaysPreviousPeriodRow],[USERNAME],[TIMESTAMP], IgnoreHourForRow) " +
                                          "VALUES (" + idCustomXLSX + "," + sIDDataProcess + "," + sIDAddress + ",@Column," + firstDayRow + "," + previousPeriodRow + "," + Conversion.GetBitFromBoolean(compileOnlyLastMonthDay) + "," + Conversion.GetBitFromBoolean(compilePreviousPeriodRowFrom1) + ",@FillMissingDaysTo31CellText,@FillMissingDaysValueCellText," + Conversion.GetBitFromBoolean(compileAlwaysPreviousPeriodRow) + ",@USERNAME,GETDATE(), " + Conversion.GetBitFromBoolean(ignoreHourForRow) + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Text fields and the user name go as parameters. Ids, rows and flags are
                    // written into the SQL text.
                    AddTextParameters(command, CurrentUsernameEdit);
                    // SCOPE_IDENTITY comes back as a numeric value, and Convert.ToInt32 turns it
                    // into the int id. From here on the object refers to the new row.
                    id = Convert.ToInt32(command.ExecuteScalar());

                    // With bTraceAll true, all twelve mapping fields are listed, because the
                    // snapshot does not yet hold the values that were just inserted.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_ADD, command.CommandText, "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));

                    //timestamp
                    command.CommandText = "SELECT TIMESTAMP FROM CUSTOMS_XLSX_CELL WHERE ID=" + id;
                    // Reads back the value that GETDATE() stored, so the object's timeStamp
                    // matches the database row and not the client clock.
                    timeStamp = Convert.ToDateTime(command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    bResult = true;
                }
                else
                {
                    // The notes are built before any SQL runs. They both decide whether to update
                    // and become the modify trace text.
                    string traceNotes = GetSaveChangesTraceNotes();
                    // Only a detected difference triggers an UPDATE. An unchanged record is a
                    // successful no-op, and its stored USERNAME and TIMESTAMP stay as they were.
                    if (traceNotes.Length > 0)
                    {                        
                        // command
                        command.CommandText = "UPDATE CUSTOMS_XLSX_CELL SET [ID_CustomsXLSX]=" + idCustomXLSX + ",[ID_DataProcess]=" + sIDDataProcess + ",[ID_Address]=" + sIDAddress + ",[Column]=@Column,[FirstDayRow]=" + firstDayRow + ",[PreviousPeriodRow]=" + previousPeriodRow + ",[CompileOnlyLastMonthDay]=" + Conversion.GetBitFromBoolean(compileOnlyLastMonthDay) + ",[CompilePreviousPeriodRowFrom1]=" + Conversion.GetBitFromBoolean(compilePreviousPeriodRowFrom1) + ",[FillMissingDaysTo31CellText]=@FillMissingDaysTo31CellText,[FillMissingDaysValueCellText]=@FillMissingDaysValueCellText,[CompileAlwaysPreviousPeriodRow]=" + Conversion.GetBitFromBoolean(compileAlwaysPreviousPeriodRow) + ",[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE(), IgnoreHourForRow=" + Conversion.GetBitFromBoolean(ignoreHourForRow) + " WHERE ID=" + id + ";";
                        // The command is new in this call, so its parameters are added only once.
                        AddTextParameters(command, CurrentUsernameEdit);
                        // The timestamp is read back only when a row was actually updated.
                        bResult = (command.ExecuteNonQuery() > 0 ? true : false);
                        // The modify trace is written even when the UPDATE matched no row and
                        // bResult is false.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_MODIFY, command.CommandText, traceNotes);

                        if (bResult)
                        {
                            //timestamp
                            command.CommandText = "SELECT TIMESTAMP FROM CUSTOMS_XLSX_CELL WHERE ID=" + id;
                            timeStamp = Convert.ToDateTime(command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            bResult = true;
                        }

                    }
                    else
                    {
                        // Nothing differs from the snapshot. No SQL is sent, and the stored
                        // USERNAME and TIMESTAMP are left alone.
                        bResult = true;
                    }
                                                                               
                }
                // Skipped when an exception is thrown, so unsaved changes stay pending for the
                // next attempt.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", ex.Message);
                }
                // The message goes to the caller, so a failure is reported even when no logger is
                // set.
                ExceptionMessage = ex.Message;
                bResult = false;
            }
            finally
            {
                // The finally block runs on both success and failure, and closes any connection
                // that is still open before the method returns.
                if (conn != null)
                {
                    if (conn.State != System.Data.ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Must be called once per command. Calling it again on the same command would add
        /// duplicate parameter names.
        /// </summary>
        private void AddTextParameters(SqlCommand command, string CurrentUsernameEdit)
        {
            // Each null text field is sent as an empty string.
            command.Parameters.AddWithValue("@Column", column ?? "");
            command.Parameters.AddWithValue("@FillMissingDaysTo31CellText", fillMissingDaysTo31CellText ?? "");
            command.Parameters.AddWithValue("@FillMissingDaysValueCellText", fillMissingDaysValueCellText ?? "");
            command.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
        }

		/// <summary>
		/// Returns true when the DELETE runs without an exception. There is no message out
		/// parameter, so the reason for a failure reaches only the logger.
		/// </summary>
		public override bool Delete(string CurrentUsernameEdit)
		{
            SqlCommand command;
            SqlConnection conn = new SqlConnection();
            bool bResult = false;

            try
            {
                conn.ConnectionString = connectionString;
                command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();

                // The return value does not depend on whether a row existed. The audit notes still
                // use the old id before it is reset below.
                command.CommandText = "DELETE FROM CUSTOMS_XLSX_CELL WHERE ID=" + id;
                command.ExecuteNonQuery();

                // With bTraceAll true, the deleted mapping is recorded in full in the audit trail.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_DELETE, command.CommandText, "Removed record ID = " + id + " " + GetSaveChangesTraceNotes(true));

                // Resetting the id to -1 makes a later SaveChanges insert a new row. The snapshot
                // is kept, and the insert path lists all fields anyway.
                id = -1;
                bResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message);
                }
                // The id is unchanged on failure, so the object still refers to the row it tried
                // to delete.
                bResult = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != System.Data.ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return bResult;
		}	
	}
}

/*
 * Keeps one measure unit's description, symbol and kind in memory and writes them to MEASURE_UNITS
 * through SaveChanges. SaveChanges inserts when fi is -1; otherwise it updates only if
 * GetSaveChangesTraceNotes reports a difference from the previous_ copies. UpdatePreviousValues
 * refreshes those copies after a save that throws no exception, so the change check compares
 * against the state last passed to it. Delete clears the rows in ADDRESSES and
 * MEASURE_UNITS_CONVERTIONS that point to the unit before removing the unit itself. Each call
 * opens and closes its own SQL connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.OleDb;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM-exposed data-access record for one row of MEASURE_UNITS, audited like the other record
    /// classes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMeasureUnitDB : BIGAbstractClassDB, IBIGMeasureUnitDB
    {
        private string description = "";
        private string symbol = "";
        /// <summary>
        /// kind has no initializer, so until it is set it holds the enum's zero value; it is
        /// written to the KIND column as its integer value.
        /// </summary>
        private BIG.Static.Enum.MeasureUnitKind kind;
        /// <summary>
        /// The previous_ copies start equal to the field defaults, so a fresh object with nothing
        /// set reports no differences.
        /// </summary>
        private string previous_description = "";
        private string previous_symbol = "";
        private BIG.Static.Enum.MeasureUnitKind previous_kind;
        //
        public string Description
        {
            get { return description; }
            // Description and Symbol run incoming text through DelphiValueToString, so the change
            // check and the SQL use the converted text rather than the caller's original.
            set { description = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public string Symbol
        {
            get { return symbol; }
            set { symbol = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public BIG.Static.Enum.MeasureUnitKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        //
        public BIGMeasureUnitDB() : base() { 
        }
        public BIGMeasureUnitDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGMeasureUnitDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        //
        public override void UpdatePreviousValues()
        {
            // Copies the three tracked fields. Calling it without saving hides pending edits from
            // the next SaveChanges, which would then find no difference and write nothing.
            previous_description = description;
            previous_symbol = symbol;
            previous_kind = kind;
        }
        //
        protected override string GetSaveChangesTraceNotes()
        {
            // The parameterless form lists only changed fields, and SaveChanges reads an empty
            // result as nothing to update.
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll set every field is listed, which is how the insert and delete trace notes
        /// record the full record.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
            // Example: with previous_symbol "kg" and symbol "g", a SYMBOL entry is added; an
            // unchanged description adds none. The result is non-empty, so an update follows.
            if ((bTraceAll) || (previous_description != description))
                AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref notes);
            if ((bTraceAll) || (previous_symbol != symbol))
                AddDifferenceToTraceNote("SYMBOL", previous_symbol, symbol, ref notes);
            // 03/10/2011 Aggiunto il tipo
            if ((bTraceAll) || (previous_kind != kind))
                AddDifferenceToTraceNote("Kind", previous_kind, kind, ref notes);
            }
            catch (Exception e)
            {
                // When bigLogger is null the exception is dropped without a log entry, and the
                // partial notes are still returned.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
            return notes;
        }
        //
        protected override void SetTraceDetails()
        {
            traceArea = (BIG.Static.Enum.BlackBox.Area)BIG.Static.Enum.BlackBox.Area.AreaDevices;
            traceSection = (BIG.Static.Enum.BlackBox.Section)BIG.Static.Enum.BlackBox.Section.Archtecture_MeasureUnits;
            // Category and subcategory are set to the enums' zero value, so only area and section
            // are specific to this class.
            traceCategory = (BIG.Static.Enum.BlackBox.Category)0;
            traceSubCategory = (BIG.Static.Enum.BlackBox.SubCategory)0;
            // fj
            fj = "MEASURE_UNITS";
        }
        //
        protected override string GetTraceKeywords()
        {
            // The description is the keyword the audit trail uses to find this unit.
            return description;
        }
        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing changed. Any exception is logged, copied to the ExceptionMessage parameter and
        /// turned into false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // The username goes in as a parameter, while description and symbol are escaped
                // and concatenated.
                SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");
                // Example: a new object with fi -1, description "Metre", symbol "m" and kind 0
                // inserts one row. SCOPE_IDENTITY returns that row's identity, say 42, and fi
                // becomes 42.
                if (fi == -1)
                {
                    // insert
                    SQLCommand.CommandText = "SET NOCOUNT ON; INSERT INTO MEASURE_UNITS ("
                        + "DESCRIPTION"
                        + ", SYMBOL"
                        + ", KIND"
                        + ", USERNAME"
                        + ", [TIMESTAMP])"
                        + "VALUES('" + Conversion.StrToSQL(description)
                        // 03/10/2011 inserito Kind
                          + "','" + Conversion.StrToSQL(symbol) + "', "
                          + ((int)kind).ToString()
                          + ",@Username, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar yields the result of the trailing SELECT. SCOPE_IDENTITY is a
                    // decimal, so Convert.ToInt32 turns it into the integer kept in fi.
                    fi = Convert.ToInt32(SQLCommand.ExecuteScalar());
                    // usernameEdit is only updated after the database accepted the write.
                    usernameEdit = CurrentUsernameEdit;
                    ret = true;
                    // With bTraceAll set, every field goes into the insert trace. The previous_
                    // values still hold the pre-insert state, because UpdatePreviousValues runs
                    // only after this.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionInsert), SQLCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // update
                    string strChanges1 = GetSaveChangesTraceNotes();
                    // With no changed fields nothing is written and the save reports success.
                    if (strChanges1.Length > 0)
                    {
                        // there is something different
                        SQLCommand.CommandText = "UPDATE MEASURE_UNITS SET "
                            + "DESCRIPTION='" + Conversion.StrToSQL(description)
                            + "', SYMBOL='" + Conversion.StrToSQL(symbol) + "', "
                            // 03/10/2011 aggiunto il tipo
                            + "KIND=" + ((int)kind).ToString() + ", "
                            + "USERNAME = @Username, "
                            + "[TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // The WHERE clause uses ID rather than fi. A zero row count leaves ret
                        // false without an exception, so UpdatePreviousValues still runs below and
                        // the next save finds no difference.
                        ret = SQLCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionEdit), SQLCommand.CommandText, strChanges1);
                        //
                        if (ret)
                        {
                            //
                            usernameEdit = CurrentUsernameEdit;
                            //
                            ret = true;
                        }
                    }
                    else
                        ret = true;
                }
                // Runs only on success, so after a failure the same differences are still detected
                // on the next save.
                UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Only the message is logged and returned here, without the stack trace.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                //
                ExceptionMessage = e.Message;
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }
            return (ret);
        }
        /// <summary>
        /// Uses fi as the unit's ID in all three statements. On success it sets fi to -1, so a
        /// later SaveChanges inserts a new row.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // Addresses using this unit are detached first, keeping them while removing their
                // reference to the unit being deleted.
                SQLCommand.CommandText = "UPDATE ADDRESSES SET ID_MEASURE_UNIT=NULL"
                + " WHERE ID_MEASURE_UNIT=" + fi.ToString();
                // The three statements share one connection but no transaction, so each takes
                // effect as soon as it runs.
                SQLCommand.ExecuteNonQuery();

                // Conversions are removed whether this unit is the master or the converted side of
                // the pair.
                SQLCommand.CommandText = "DELETE FROM MEASURE_UNITS_CONVERTIONS"
                    + " WHERE ID_MASTER_MEASURE_UNIT=" + fi.ToString()
                    + " or ID_MEASURE_UNIT = " + fi.ToString();
                SQLCommand.ExecuteNonQuery();
                // The unit row is deleted last, after everything that refers to it has been
                // cleared.
                SQLCommand.CommandText = "DELETE FROM MEASURE_UNITS WHERE ID=" + fi.ToString();
                SQLCommand.ExecuteNonQuery();
                // The trace note lists every field through bTraceAll. The values come from memory,
                // since the row is already gone.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionRemove), SQLCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                fi = -1;
                ret = true;
            }
            catch (Exception e)
            {
                // On failure fi keeps its value, so Delete can be called again for the same row.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }
            return (ret);
        }
    }
}

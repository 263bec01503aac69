/*
 * Maps one ADDRESS_FUNCTION row to a COM-visible object that tracks its own edits. SaveChanges
 * inserts when index is -1 and stores the returned identity in index. Otherwise it compares the
 * fields with the previous_ snapshot through GetSaveChangesTraceNotes and issues an UPDATE only
 * when something differs, reusing those notes as the trace text when tracing is active. Delete
 * removes the row by index and sets index back to -1. Each method opens its own connection and
 * closes it in finally, and failures are logged through bigLogger when one was supplied.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System.Runtime.InteropServices;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM-visible record for an ADDRESS_FUNCTION row belonging to a category; tracing works as in
    /// the category class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAddressFunctionDB : BIGAbstractClassDB, IBIGAddressFunctionDB
    {
        /// <summary>
        /// Text fields start as empty strings rather than null, so each matches its previous_
        /// counterpart and the SQL builders get an empty value when nothing was set.
        /// </summary>
        private string name = "";
        private string description = "";
        private string code = "";
        /// <summary>
        /// -1 marks an unset category and column; these values are written to the database as they
        /// are, not turned into NULL.
        /// </summary>
        private int idCategory = -1;
        private int column = -1;

        /// <summary>
        /// Snapshot of the last loaded or saved values. GetSaveChangesTraceNotes compares each
        /// field here with its live counterpart, and UpdatePreviousValues must copy each one.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private string previous_code = "";
        /// <summary>
        /// Snapshot starts equal to the defaults, so a freshly built object shows no differences
        /// until a field is set.
        /// </summary>
        private int previous_idCategory = -1;
        private int previous_column = -1;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        public int IdCategory
        {
            get { return idCategory; }
            set { idCategory = value; }
        }
        public int Column
        {
            get { return column; }
            set { column = value; }
        }
        /// <summary>
        /// The function is hidden: it is never offered as a choice (column HIDDEN, read by
        /// AddressFunctionData; false when the row has none).
        /// </summary>
        public bool IsHidden { get; set; }
        public BIGAddressFunctionDB()
            : base()
        {
        }

        public BIGAddressFunctionDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGAddressFunctionDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Runs at the end of the SaveChanges try block, so it is reached only when no exception
        /// occurred; after a failed save the old differences remain and a retry still sees them.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
            previous_code = code;
            previous_idCategory = idCategory;
            previous_column = column;
        }

        /// <summary>
        /// Appends one entry per differing field in the order of the checks. For example, name
        /// changing from "A" to "B" and column from 2 to 3 gives two entries, and the other three
        /// fields add nothing; an empty result means unchanged.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string ret = "";
            if (previous_name != name)
            {
                AddDifferenceToTraceNote("name", previous_name, name, ref ret);
            }
            if (previous_description != description)
            {
                AddDifferenceToTraceNote("description", previous_description, description, ref ret);
            }
            if (previous_code != code)
            {
                AddDifferenceToTraceNote("code", previous_code, code, ref ret);
            }
            if (previous_idCategory != idCategory)
            {
                AddDifferenceToTraceNote("idCategory", previous_idCategory, idCategory, ref ret);
            }
            if (previous_column != column)
            {
                AddDifferenceToTraceNote("column", previous_column, column, ref ret);
            }
            return ret;
        }

        /// <summary>
        /// Uses the same area, section and category as the category class. The trace table name is
        /// the class name, not the SQL table.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.MonitorElettrico;
            traceSection = BlackBox.Section.Actuator;
            traceCategory = BlackBox.Category.ENDirigo;
            traceSubCategory = BlackBox.SubCategory.NotSet;
            traceTableName = "BIGAddressFunctionDB";
        }

        /// <summary>
        /// Only the description serves as the keyword, so a record with an empty description is
        /// traced with no keyword text.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Returns true when nothing changed. On the update path it returns true only if at least
        /// one row was affected, and in that case the snapshot is still refreshed because no
        /// exception was raised.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;
            SqlConnection conndb = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conndb.ConnectionString = connectionString;
                SqlCommand SqlCmd = new SqlCommand();

                SqlCmd.Connection = conndb;
                SqlCmd.CommandType = CommandType.Text;
                conndb.Open();
                if (index == -1)
                {
                    // Text values use N'' literals so non-Latin characters survive; COLUMN is
                    // bracketed because it is a reserved word in SQL Server.
                    SqlCmd.CommandText = "SET NOCOUNT ON; " + "INSERT INTO ADDRESS_FUNCTION (NAME,DESCRIPTION,CODE,ID_CATEGORY, [COLUMN]) values (N'" + BIG.Static.Conversion.StrToSQL(name) + "',N'" + BIG.Static.Conversion.StrToSQL(description) + "',N'" + BIG.Static.Conversion.StrToSQL(code) + "'," + idCategory.ToString() + ", " + column.ToString() + ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SET NOCOUNT ON suppresses the insert's row count, so ExecuteScalar reads the
                    // SCOPE_IDENTITY value, which Convert.ToInt32 turns into the new index.
                    index = Convert.ToInt32(SqlCmd.ExecuteScalar());
                    // The trace note carries the freshly assigned ID, so it is written only after
                    // the insert and the identity read have both succeeded.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.RecordAdd, SqlCmd.CommandText, "New record ID = " + index.ToString());
                    ret = true;
                }
                else
                {
                    // With no differences the UPDATE and the trace are both skipped and the save
                    // still reports success.
                    string trace = GetSaveChangesTraceNotes();
                    if (trace.Length > 0)
                    {
                        // The WHERE clause uses ID, while the insert and delete paths use index.
                        SqlCmd.CommandText = "UPDATE ADDRESS_FUNCTION SET NAME = N'" + BIG.Static.Conversion.StrToSQL(name) + "',DESCRIPTION = N'" + BIG.Static.Conversion.StrToSQL(description) + "',CODE = N'" + BIG.Static.Conversion.StrToSQL(code) + "',ID_CATEGORY = " + idCategory.ToString() + ",[COLUMN] = " + column.ToString() + " WHERE ID=" + ID.ToString();
                        // A WHERE clause that matches no row yields zero affected rows and
                        // therefore a false result, with no exception raised.
                        ret = SqlCmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.RecordEdit, SqlCmd.CommandText, trace);
                    }
                    else
                    {
                        ret = true;
                    }
                }

                // metto i valori precedent aggiornati
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged with code 99 and the method name, and the message is also
                // passed back to the caller through ExceptionMessage.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                // Runs on every path, so a connection opened before an exception is still closed;
                // a connection that never opened is left as it is.
                if (conndb != null)
                {
                    if (conndb.State != ConnectionState.Closed)
                    {
                        conndb.Close();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true whenever the DELETE runs without an exception, even if no row had that ID.
        /// Failure detail goes only to the logger because this method has no out message.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;
            SqlConnection conndb = new SqlConnection();
            try
            {
                conndb.ConnectionString = connectionString;
                SqlCommand SqlCmd = new SqlCommand();

                SqlCmd.Connection = conndb;
                SqlCmd.CommandType = CommandType.Text;
                conndb.Open();

                // The statement uses index directly, so on an object that was never saved it
                // targets ID -1.
                SqlCmd.CommandText = "DELETE FROM ADDRESS_FUNCTION WHERE ID="+index.ToString();
                SqlCmd.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.RecordDelete, SqlCmd.CommandText, "Removed record ID = " + index.ToString());
                // Resetting index lets the same object be saved again as a new row.
                index = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                // False reports the failure, but index keeps its value, so the object still refers
                // to the same ID after a failed delete.
                ret = false;
            }
            finally
            {
                if (conndb != null)
                {
                    if (conndb.State != ConnectionState.Closed)
                    {
                        conndb.Close();
                    }
                }
            }
            return ret;
        }
    }

}

/*
 * Maps one ADDRESS_FUNCTION_CATEGORY row, holding a name and a description, to a COM-visible
 * object that uses the same save and delete contract as the other BIGAbstractClassDB classes.
 * UpdatePreviousValues snapshots both fields, and GetSaveChangesTraceNotes diffs against that
 * snapshot to decide whether an UPDATE is needed. SaveChanges inserts when index is -1 and updates
 * otherwise. When tracing is on, inserts, actual edits and deletes are each recorded through
 * SaveTrace together with the executed SQL text.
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
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAddressFunctionCategoryDB : BIGAbstractClassDB, IBIGAddressFunctionCategoryDB
    {
        /// <summary>
        /// The fields and their snapshots all start as empty strings, so a new object shows no
        /// difference until a value is assigned.
        /// </summary>
        private string name = "";
        private string description = "";

        private string previous_name = "";
        private string previous_description = "";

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

        public BIGAddressFunctionCategoryDB()
            : base()
        {
        }

        public BIGAddressFunctionCategoryDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGAddressFunctionCategoryDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Call this once the fields match the stored row; SaveChanges calls it after each
        /// successful write.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
        }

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
            return ret;
        }

        /// <summary>
        /// Sets the area, section and category used to tag trace records; sub-category is left
        /// unset.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.MonitorElettrico;
            traceSection = BlackBox.Section.Actuator;
            traceCategory = BlackBox.Category.ENDirigo;
            traceSubCategory = BlackBox.SubCategory.NotSet;
            traceTableName = "BIGAddressFunctionCategoryDB";
        }

        /// <summary>
        /// Only the description serves as the trace keyword.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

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
                // index -1 means no row yet, so the record is inserted and its ID taken from
                // SCOPE_IDENTITY. Otherwise the row is updated, but only if the diff is non-empty.
                if (index == -1)
                {
                    SqlCmd.CommandText = "SET NOCOUNT ON; " + "INSERT INTO ADDRESS_FUNCTION_CATEGORY (NAME,DESCRIPTION) values ('" + BIG.Static.Conversion.StrToSQL(name) + "','" + BIG.Static.Conversion.StrToSQL(description) + "');SELECT SCOPE_IDENTITY() AS ANAID;";
                    index = Convert.ToInt32(SqlCmd.ExecuteScalar());
                    // The trace note records the new ID, for example New record ID = 7.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.RecordAdd, SqlCmd.CommandText,"New record ID = "+index.ToString());
                    ret = true;
                }
                else
                {
                    // The diff is kept so the same text can be passed to SaveTrace as the edit
                    // note.
                    string trace = GetSaveChangesTraceNotes();
                    if (trace.Length > 0)
                    {
                        SqlCmd.CommandText = "UPDATE ADDRESS_FUNCTION_CATEGORY SET NAME = '" + BIG.Static.Conversion.StrToSQL(name) + "',DESCRIPTION = '" + BIG.Static.Conversion.StrToSQL(description) + "'  WHERE ID=" + ID.ToString();
                        // Returns false if no row with that ID exists.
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
                // On failure the exception is logged when a logger exists and returned through
                // ExceptionMessage. The snapshot is not refreshed, because UpdatePreviousValues
                // sits inside the try.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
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

        /// <summary>
        /// Deletes by index and resets it to -1. Errors are logged and yield false, with no message
        /// for the caller.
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

                SqlCmd.CommandText = "DELETE FROM ADDRESS_FUNCTION_CATEGORY WHERE ID="+index.ToString();
                SqlCmd.ExecuteNonQuery();
                // The trace is written before index is reset, so the note still carries the
                // deleted ID.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.RecordDelete, SqlCmd.CommandText, "Removed record ID = " + index.ToString());
                index = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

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

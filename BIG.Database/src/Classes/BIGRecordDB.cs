using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Base of the record classes whose save is a plain insert or update of their columns: the
    /// subclass lists its columns and values (GetColumnValues) and its table (SetTraceDetails sets
    /// tableName). Updates are sent only when a value changed and use the same optimistic TIMESTAMP
    /// check as the other record classes; values go in as parameters.
    /// </summary>
    public abstract class BIGRecordDB : BIGAbstractClassDB
    {
        private Dictionary<string, object> previousValues = new Dictionary<string, object>();

        protected BIGRecordDB() : base()
        { }

        protected BIGRecordDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        { }

        protected BIGRecordDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        protected BIGRecordDB(Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
        { }

        /// <summary>
        /// Stored columns (ID, USERNAME and TIMESTAMP apart) with their current values.
        /// </summary>
        protected abstract Dictionary<string, object> GetColumnValues();

        public override void UpdatePreviousValues()
        {
            previousValues = GetColumnValues();
        }

        private List<KeyValuePair<string, object>> GetChangedColumns(bool All)
        {
            List<KeyValuePair<string, object>> changed = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> c in GetColumnValues())
            {
                object previous;
                if (All || !previousValues.TryGetValue(c.Key, out previous) || !object.Equals(previous, c.Value))
                    changed.Add(c);
            }
            return changed;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        protected string GetSaveChangesTraceNotes(bool TraceAll)
        {
            string r = "";
            foreach (KeyValuePair<string, object> c in GetChangedColumns(TraceAll))
            {
                object previous;
                previousValues.TryGetValue(c.Key, out previous);
                AddDifferenceToTraceNote(c.Key, previous, c.Value, ref r);
            }
            return r;
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                SetTraceDetails();
                cn.ConnectionString = connectionString;
                cn.Open();
                result = SaveChanges(ref cn, CurrentUsernameEdit);
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }

        /// <summary>
        /// Saves on an open connection; exceptions reach the caller.
        /// </summary>
        protected bool SaveChanges(ref SqlConnection Connection, string CurrentUsernameEdit)
        {
            bool result;
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = Connection;
            cmd.CommandType = CommandType.Text;
            List<KeyValuePair<string, object>> columns = GetChangedColumns(id <= 0);
            for (int i = 0; i < columns.Count; i++)
                cmd.Parameters.AddWithValue("@P" + i.ToString("000"), columns[i].Value ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

            if (id <= 0)
            {
                cmd.CommandText = "SET NOCOUNT ON; INSERT INTO " + tableName + " (" + string.Join("", columns.Select(c => "[" + c.Key + "],")) + "[USERNAME],[TIMESTAMP]) VALUES (" +
                    string.Join("", columns.Select((c, i) => "@P" + i.ToString("000") + ",")) + "@USERNAME,GETDATE()); SELECT SCOPE_IDENTITY() AS ANAID;";
                id = Convert.ToInt32(cmd.ExecuteScalar());
                if (traceActive) SaveTrace(ref Connection, CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Insert, cmd.CommandText, "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                result = true;
            }
            else if (columns.Count == 0)
            {
                return true;
            }
            else
            {
                string fieldChanged = GetSaveChangesTraceNotes();
                cmd.Parameters.AddWithValue("@ID", id);
                string timeStampWhere = "[TIMESTAMP]=" + Static.Conversion.DateTimeToSQL(timeStamp);
                if (timeStamp == DateTime.MinValue)
                    timeStampWhere = "[TIMESTAMP] IS NULL";
                cmd.CommandText = "UPDATE " + tableName + " SET " + string.Join("", columns.Select((c, i) => "[" + c.Key + "]=@P" + i.ToString("000") + ",")) +
                    "[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE() WHERE ID=@ID AND " + timeStampWhere;
                result = cmd.ExecuteNonQuery() > 0;
                if (traceActive) SaveTrace(ref Connection, CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Update, cmd.CommandText, fieldChanged);
            }

            if (result)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT [TIMESTAMP] FROM " + tableName + " WHERE ID=@ID";
                cmd.Parameters.AddWithValue("@ID", id);
                object ts = cmd.ExecuteScalar();
                if (ts != null && ts != DBNull.Value) timeStamp = Convert.ToDateTime(ts, Static.BIG.ITCultureInfo());
                usernameEdit = CurrentUsernameEdit;
                UpdatePreviousValues();
            }
            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection cn = new SqlConnection();
            try
            {
                SetTraceDetails();
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand("DELETE FROM " + tableName + " WHERE ID=@ID", cn);
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                cmd.ExecuteNonQuery();
                if (traceActive) SaveTrace(ref cn, CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Delete, cmd.CommandText.Replace("@ID", id.ToString()), "Removed record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                id = -1;
                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }
    }
}

/*
 * Keeps one user group row in memory and writes it to the USERGROUPS table, along with membership
 * rows in USERS_USERGROUPS. Callers set the properties and then call SaveChanges. An id of -1
 * inserts a new row and takes the identity back. Any other id updates the row, but only when
 * GetSaveChangesTraceNotes finds a field that differs from the snapshot held in the previous_
 * fields. UpdatePreviousValues refreshes that snapshot after each save that does not throw, so
 * values assigned without a following UpdatePreviousValues count as changes on the next save.
 * Delete clears the group's link rows and flags the group as deleted instead of removing it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None with ComVisible exposes the class to COM clients only through the
    /// interfaces it implements, such as IBIGUserGroupDB, with no generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGUserGroupDB : BIGAbstractClassDB, IBIGUserGroupDB
    {
        /// <summary>
        /// Current values; the four fields that are saved and traced each have a previous_ twin
        /// below.
        /// </summary>
        string name = "";
        string description = "";
        /// <summary>
        /// Held only in memory: SaveChanges never writes it and the trace notes never compare it.
        /// </summary>
        int userCount = 0;
        /// <summary>
        /// The insert ignores this and always writes DELETED as 0; only the update path writes the
        /// current value.
        /// </summary>
        bool deleted = false;
        /// <summary>
        /// Written to DEFAULT_PAGE as the enum's integer value.
        /// </summary>
        Enum.BlackBox.Section defaultPage = Enum.BlackBox.Section.undefined;
        /// <summary>
        /// Snapshot of the persisted fields as of the last UpdatePreviousValues; a difference from
        /// the current field is what marks it as changed and makes SaveChanges issue an UPDATE.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private bool previous_deleted = false;
        private Enum.BlackBox.Section previous_defaultPage = Enum.BlackBox.Section.undefined;

        public string Name
        {
            get
            {
                return this.name;
            }

            // Stores the value after passing it through Conversion.DelphiValueToString, so the
            // getter may return a different string from the one assigned; the converted value is
            // what gets compared and saved.
            set
            {
                this.name = Conversion.DelphiValueToString(value);
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            // Same conversion as Name, so comparisons against previous_description use the
            // converted text.
            set
            {
                this.description = Conversion.DelphiValueToString(value);
            }
        }

        public int UserCount
        {
            get
            {
                return this.userCount;
            }

            set
            {
                this.userCount = value;
            }
        }
        public bool Deleted
        {
            get
            {
                return this.deleted;
            }

            set
            {
                this.deleted = value;
            }
        }
        public Enum.BlackBox.Section DefaultPage
        {
            get
            {
                return this.defaultPage;
            }

            set
            {
                this.defaultPage = value;
            }
        }
        public BIGUserGroupDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// Copies the current values into the snapshot; after this, the next save sees only edits
        /// made later.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_name = this.name;
            this.previous_description = this.description;
            this.previous_deleted = this.deleted;
            this.previous_defaultPage = this.defaultPage;
        }
        /// <summary>
        /// The override used by the update path reports only changed fields, and an empty result
        /// means there is nothing to write.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Builds the notes field by field in a fixed order (NAME_GROUP, DESCRIPTION_GROUP,
        /// DELETED, DEFAULT_PAGE) through AddDifferenceToTraceNote; with bTraceAll true every field
        /// is added, as the insert and delete traces need. Example: previous name "Admins", current
        /// "Admin", others equal: only NAME_GROUP is added, the notes are non-empty and SaveChanges
        /// runs the UPDATE.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
                if (bTraceAll || (this.previous_name != this.name))
                {
                    this.AddDifferenceToTraceNote("NAME_GROUP", this.previous_name, this.name, ref notes);
                }
                if (bTraceAll || (this.previous_description != this.description))
                {
                    this.AddDifferenceToTraceNote("DESCRIPTION_GROUP", this.previous_description, this.description, ref notes);
                }
                if (bTraceAll || (this.previous_deleted != this.deleted))
                {
                    this.AddDifferenceToTraceNote("DELETED", this.previous_deleted, this.deleted, ref notes);
                }
                if (bTraceAll || (this.previous_defaultPage != this.defaultPage))
                {
                    this.AddDifferenceToTraceNote("DEFAULT_PAGE", previous_defaultPage, defaultPage, ref notes);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed, and whatever notes were built before it
                // are returned; if that is empty, SaveChanges treats the record as unchanged.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return notes;
        }
        /// <summary>
        /// Fixed trace metadata for this class: the user group section of the data dictionary area
        /// and the USERGROUPS table.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.databaseDataDictionary;
            this.traceSection = Enum.BlackBox.Section.databaseUserGroup;
            this.traceCategory = Enum.BlackBox.Category.undefined;
            this.traceSubCategory = Enum.BlackBox.SubCategory.undefined;
            this.traceTable = "USERGROUPS";
        }
        /// <summary>
        /// Keywords are the name and description joined by "|", e.g. "Admins|Full access".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return this.name + "|" + this.description;

        }
        /// <summary>
        /// Returns true when the row was inserted, updated, or needed no update. On an exception it
        /// logs, puts the message in ExceptionMessage and returns false. The snapshot is then left
        /// as it was, so the same changes are seen next time.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = CommandType.Text;
                // Only the editing user name is a parameter; a null name is sent as an empty
                // string.
                sqlCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlConn.Open();

                // An id of -1 marks a record not yet in the database.
                if (this.id == -1)
                {

                    // SET NOCOUNT ON suppresses the row-count message, so ExecuteScalar reads the
                    // SCOPE_IDENTITY row: the identity created by this INSERT in this scope.
                    sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO USERGROUPS(NAME_GROUP, DESCRIPTION_GROUP, USERNAME, [TIMESTAMP], DELETED, DEFAULT_PAGE)" +
                                         "VALUES(N'" + Conversion.StrToSQL(name) + "', N'" + Conversion.StrToSQL(description) + "'," +
                                                "@USERNAME, GETDATE(), 0, " + ((int)defaultPage).ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY comes back as a numeric value that is converted here; from
                    // now on this object takes the update branch.
                    this.id = Convert.ToInt32(sqlCmd.ExecuteScalar());
                                         
                    result = true;
                    // The insert trace lists every field because the snapshot does not describe
                    // any earlier row.
                    if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.insertDB, sqlCmd.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                }
                else
                {
                    // Computed before the UPDATE so that it both decides whether to write and
                    // serves as the trace text.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // Rewrites all persisted columns, not just the changed ones, and stamps
                        // the editing user and the server time.
                        sqlCmd.CommandText = "UPDATE USERGROUPS SET NAME_GROUP=N'" + Conversion.StrToSQL(name) + "', " +
                                             "DESCRIPTION_GROUP=N'" + Conversion.StrToSQL(description) + "', " +
                                             "USERNAME = @USERNAME, " +
                                             "[TIMESTAMP] = GETDATE(), " +
                                             "DELETED = " + Conversion.GetBitFromBoolean(deleted).ToString() + ", " +
                                             "DEFAULT_PAGE = " + ((int)defaultPage).ToString() + " " +
                                             "WHERE ID=" + this.id.ToString() + ";";
                        // False if no row has this id.
                        result = (sqlCmd.ExecuteNonQuery() > 0);
                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.updateDB, sqlCmd.CommandText, traceNotes);
                    }
                    else
                    {
                        // Nothing changed since the snapshot, so no statement is sent and the save
                        // counts as successful.
                        result = true;
                    }
                }
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                result = false;
            }
            finally
            {
                // Closes the connection whether the work succeeded or threw; if Open itself
                // failed, the connection is already closed and is skipped.
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Removes the group's rows from the four group link tables and from USERS_USERGROUPS, then
        /// sets DELETED = 1 on the group row rather than deleting it. The statements run one by one
        /// with no transaction, so a failure partway leaves the earlier deletions done and returns
        /// false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = CommandType.Text;
                sqlConn.Open();
                sqlCmd.CommandText = "DELETE FROM USERGROUPS_TREENODES WHERE ID_USERGROUP=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                sqlCmd.CommandText = "DELETE FROM USERGROUPS_CUSTOM_INTERFACE WHERE ID_USERGROUP=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                sqlCmd.CommandText = "DELETE FROM USERGROUPS_MEDIA WHERE ID_USERGROUP=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                sqlCmd.CommandText = "DELETE FROM USERGROUPS_SCENARIOS WHERE ID_USERGROUP=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                sqlCmd.CommandText = "DELETE FROM USERS_USERGROUPS WHERE ID_USERGROUP=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                sqlCmd.CommandText = "UPDATE USERGROUPS SET DELETED = 1 WHERE ID=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
                // CommandText now holds the final UPDATE, so that is the statement recorded, and
                // the notes list every field; the in-memory deleted flag is not changed.
                if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.deleteDB, sqlCmd.CommandText, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                this.id = -1; // La rendiamo "invalida" in modo da impedire un eventuale save successivo
                result = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                }
                result = false;
            }
            finally
            {
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Links a user to this group by inserting a USERS_USERGROUPS row. this.id is the group
        /// key, so the group should already be saved; with id -1 the row gets ID_USERGROUP -1.
        /// Returns true once the insert runs without an exception.
        /// </summary>
        public bool AddUserByID(int IDUser, string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = CommandType.Text;
                sqlCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlConn.Open();
                sqlCmd.CommandText = "INSERT INTO [USERS_USERGROUPS] ([ID_USER],[ID_USERGROUP],[USERNAME],[TIMESTAMP]) VALUES " +
                                     "(" + IDUser.ToString() + ", " + this.id.ToString() + ", @USERNAME, GETDATE());";
                sqlCmd.ExecuteNonQuery();
                // Closed before tracing, so the finally block finds it already closed.
                sqlConn.Close();
                if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.insertDB, sqlCmd.CommandText, "Added user ID = " + IDUser.ToString() + " to group " + this.name);
                result = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "AddUserByID", ex.Message);
                }
                result = false;
            }
            finally
            {
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Deletes the link between the user and this group. The affected row count is ignored, so
        /// it returns true even when the user was not in the group.
        /// </summary>
        public bool RemoveUserByID(int IDUser, string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = CommandType.Text;
                sqlConn.Open();
                sqlCmd.CommandText = "DELETE FROM [USERS_USERGROUPS] WHERE [ID_USER]=" + IDUser.ToString() + " AND [ID_USERGROUP]=" + this.id.ToString() + ";";
                sqlCmd.ExecuteNonQuery();
                sqlConn.Close();
                if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.deleteDB, sqlCmd.CommandText, "Removed user ID = " + IDUser.ToString() + " to group " + this.name);
                result = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "RemoveUserByID", ex.Message);
                }
                result = false;
            }
            finally
            {
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
    }
}

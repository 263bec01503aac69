/*
 * Persists one row in USERGROUPS_TREENODES that ties a user group to a tree node, with read-only
 * and permission flags. It follows the same cycle as the group record. Callers set the properties,
 * then SaveChanges inserts when id is -1. Otherwise it updates only if GetSaveChangesTraceNotes
 * finds a field that differs from the previous_ snapshot, and UpdatePreviousValues refreshes that
 * snapshot after a save that did not throw. Delete removes the row outright instead of flagging
 * it.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public class BIGUserGroupTreeNodeDB : BIGAbstractClassDB
    {
        /// <summary>
        /// Both keys start at -1, so a record saved without setting them is written with -1 in
        /// those columns.
        /// </summary>
        private int idTreeNode = -1;
        private int idUserGroup = -1;
        private bool permission = false;
        private bool readOnly = false;
        /// <summary>
        /// Snapshot from the last UpdatePreviousValues; SaveChanges updates the row only when one
        /// of these differs from its current field.
        /// </summary>
        int previous_idTreeNode = -1;
        int previous_idUserGroup = -1;
        bool previous_permission = false;
        bool previous_readOnly = false;

        public int IDUserGroup
        {
            get
            {
                return this.idUserGroup;
            }
            set
            {
                this.idUserGroup = value;
            }
        }
        /// <summary>
        /// Backed by idTreeNode and written to the ID_TREENODE column.
        /// </summary>
        public int IDNode
        {
            get
            {
                return this.idTreeNode;
            }
            set
            {
                this.idTreeNode = value;
            }
        }
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
            }
        }
        public bool Permission
        {
            get
            {
                return this.permission;
            }
            set
            {
                this.permission = value;
            }
        }
        public BIGUserGroupTreeNodeDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// Copies the current fields to the snapshot so later saves detect only edits made after
        /// this call. A record filled from the database without this call counts every value that
        /// differs from the defaults as changed.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idTreeNode = this.idTreeNode;
            this.previous_idUserGroup = this.idUserGroup;
            this.previous_permission = this.permission;
            this.previous_readOnly = this.readOnly;
        }
        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Adds ID_TREENODE, ID_USERGROUP, PERMISSION and READONLY in that order when changed, or
        /// all of them when bTraceAll is true. Example: only readOnly went from false to true, so
        /// only READONLY is added and SaveChanges runs its UPDATE.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
                if (bTraceAll || (this.previous_idTreeNode != this.idTreeNode))
                {
                    this.AddDifferenceToTraceNote("ID_TREENODE", this.previous_idTreeNode, this.idTreeNode, ref notes);
                }
                if (bTraceAll || (this.previous_idUserGroup != this.idUserGroup))
                {
                    this.AddDifferenceToTraceNote("ID_USERGROUP", this.previous_idUserGroup, this.idUserGroup, ref notes);
                }
                if (bTraceAll || (this.previous_permission != this.permission))
                {
                    this.AddDifferenceToTraceNote("PERMISSION", this.previous_permission, this.permission, ref notes);
                }
                if (bTraceAll || (this.previous_readOnly != this.readOnly))
                {
                    this.AddDifferenceToTraceNote("READONLY", this.previous_readOnly, this.readOnly, ref notes);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the partial notes are returned, and an empty
                // result makes SaveChanges skip the write.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return notes;
        }
        /// <summary>
        /// Traced under the user group section but tagged with this link table's name.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.databaseDataDictionary;
            this.traceSection = Enum.BlackBox.Section.databaseUserGroup;
            this.traceCategory = Enum.BlackBox.Category.undefined;
            this.traceSubCategory = Enum.BlackBox.SubCategory.undefined;
            this.traceTable = "USERGROUPS_TREENODES";
        }
        /// <summary>
        /// No keywords are recorded for these link rows.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return "";

        }
        /// <summary>
        /// Same result rules as the group record: true after an insert, after an update that hit a
        /// row, or when nothing changed; false, with ExceptionMessage set, on an exception.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result;
            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlConn.Open();

                if (this.id == -1)
                {
                    // The flags are written through Conversion.GetBitFromBoolean, and NOCOUNT lets
                    // ExecuteScalar return the new identity.
                    sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO USERGROUPS_TREENODES(ID_USERGROUP, ID_TREENODE, READONLY, PERMISSION, USERNAME, [TIMESTAMP])" +
                                         "VALUES(" + this.idUserGroup.ToString() + ", " + this.idTreeNode.ToString() + ", " +
                                                "" + Conversion.GetBitFromBoolean(this.readOnly).ToString() + ", " + Conversion.GetBitFromBoolean(this.permission).ToString() + "," +
                                                "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    this.id = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    result = true;
                    // bTraceAll lists every field because there was no earlier row to compare
                    // with.
                    if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.insertDB, sqlCmd.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                }
                else
                {
                    string traceNotes = this.GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // The UPDATE rewrites both keys too, so changing IDUserGroup or IDNode
                        // moves the existing row to the new pair instead of creating another.
                        sqlCmd.CommandText = "UPDATE USERGROUPS_TREENODES SET ID_USERGROUP=" + this.idUserGroup.ToString() + ", " +
                                             "ID_TREENODE=" + this.idTreeNode.ToString() + ", " +
                                             "READONLY=" + Conversion.GetBitFromBoolean(this.readOnly).ToString() + ", " +
                                             "PERMISSION=" + Conversion.GetBitFromBoolean(this.permission).ToString() + ", " +
                                             "USERNAME = @USERNAME, " +
                                             "[TIMESTAMP] = GETDATE() " +
                                             "WHERE ID=" + this.id.ToString() + ";";
                        // Returns false when no row with this id exists.
                        result = (sqlCmd.ExecuteNonQuery() > 0);
                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.updateDB, sqlCmd.CommandText, traceNotes);
                    }
                    else
                    {
                        result = true;
                    }
                }
                // Runs on every path that did not throw, so the next call compares against what
                // was just handled.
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
                if ((sqlConn != null) && (sqlConn.State != System.Data.ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Physically deletes the row by its id. The field values stay in memory and all of them go
        /// into the trace.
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
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();

                sqlCmd.CommandText = "DELETE FROM USERGROUPS_TREENODES WHERE ID=" + this.id.ToString();
                sqlCmd.ExecuteNonQuery();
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
                if ((sqlConn != null) && (sqlConn.State != System.Data.ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
    }
}

/*
 * Persists one row of USERS_TREENODES, the per-user counterpart of the group tree node link: a
 * user id, a tree node id, and read-only and permission flags. When id is -1, SaveChanges inserts
 * and captures the new identity. Otherwise it compares the fields with the previous_ snapshot and
 * issues an UPDATE only if GetSaveChangesTraceNotes reports a difference. Delete removes the row
 * by id and traces it under the user section.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public class BIGUserTreeNodeDB : BIGAbstractClassDB
    {
        /// <summary>
        /// Keys default to -1 and are written as they are, so both should be set before the first
        /// save.
        /// </summary>
        private int idTreeNode = -1;
        private int idUser = -1;
        private bool permission = false;
        private bool readOnly = false;
        /// <summary>
        /// Values as of the last UpdatePreviousValues; SaveChanges compares against these to decide
        /// whether an update is needed.
        /// </summary>
        int previous_idTreeNode = -1;
        int previous_idUser = -1;
        bool previous_permission = false;
        bool previous_readOnly = false;

        public int IDUser
        {
            get
            {
                return this.idUser;
            }
            set
            {
                this.idUser = value;
            }
        }
        /// <summary>
        /// Stored in idTreeNode and written to the ID_TREENODE column.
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
        public BIGUserTreeNodeDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// SaveChanges refreshes this after any save that did not throw. A failed save keeps the
        /// old snapshot, so the same differences are found on retry.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idTreeNode = this.idTreeNode;
            this.previous_idUser = this.idUser;
            this.previous_permission = this.permission;
            this.previous_readOnly = this.readOnly;
        }
        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Each differing field, or every field when bTraceAll is set, is appended through
        /// AddDifferenceToTraceNote in the order ID_TREENODE, ID_USER, PERMISSION, READONLY.
        /// Example: idUser changed from 5 to 7 with nothing else different, so only ID_USER is
        /// added and the update goes ahead.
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
                if (bTraceAll || (this.previous_idUser != this.idUser))
                {
                    this.AddDifferenceToTraceNote("ID_USER", this.previous_idUser, this.idUser, ref notes);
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
                // A failure here is only logged; the notes built so far are returned, and if they
                // are empty SaveChanges writes nothing.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return notes;
        }
        /// <summary>
        /// Entries are filed under the user section of the data dictionary area with the
        /// USERS_TREENODES table name.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.databaseDataDictionary;
            this.traceSection = Enum.BlackBox.Section.databaseUser;
            this.traceCategory = Enum.BlackBox.Category.undefined;
            this.traceSubCategory = Enum.BlackBox.SubCategory.undefined;
            this.traceTable = "USERS_TREENODES";
        }
        protected override string GetTraceKeywords()
        {
            return "";

        }
        /// <summary>
        /// Returns true on an insert, on an update that affected a row, and when there were no
        /// changes. On an exception it logs, puts the message in ExceptionMessage and returns
        /// false.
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
                sqlCmd.CommandType = CommandType.Text;
                // The editing user name is the only SQL parameter; null becomes an empty string.
                sqlCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlConn.Open();

                if (this.id == -1)
                {
                    // With SET NOCOUNT ON the only result is the SCOPE_IDENTITY row, which
                    // ExecuteScalar returns as the new id.
                    sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO USERS_TREENODES(ID_USER, ID_TREENODE, READONLY, PERMISSION, USERNAME, [TIMESTAMP])" +
                                         "VALUES(" + this.idUser.ToString() + ", " + this.idTreeNode.ToString() + ", " +
                                                "" + Conversion.GetBitFromBoolean(this.readOnly).ToString() + ", " + Conversion.GetBitFromBoolean(this.permission).ToString() + "," +
                                                "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    this.id = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    result = true;
                    if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.insertDB, sqlCmd.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                }
                else
                {
                    // Empty notes mean no field differs from the snapshot, so the database is not
                    // touched.
                    string traceNotes = this.GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // Writes every column, including both keys, plus the editing user and the
                        // server time.
                        sqlCmd.CommandText = "UPDATE USERS_TREENODES SET ID_USER=" + this.idUser.ToString() + ", " +
                                             "ID_TREENODE=" + this.idTreeNode.ToString() + ", " +
                                             "READONLY=" + Conversion.GetBitFromBoolean(this.readOnly).ToString() + ", " +
                                             "PERMISSION=" + Conversion.GetBitFromBoolean(this.permission).ToString() + ", " +
                                             "USERNAME = @USERNAME, " +
                                             "[TIMESTAMP] = GETDATE() " +
                                             "WHERE ID=" + this.id.ToString() + ";";
                        result = (sqlCmd.ExecuteNonQuery() > 0);
                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.updateDB, sqlCmd.CommandText, traceNotes);
                    }
                    else
                    {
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
                // Closes the connection only if it is not already closed; if Open failed there is
                // nothing to close.
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Hard delete by id; the row's values are still in memory and all of them are written to
        /// the trace.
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

                sqlCmd.CommandText = "DELETE FROM USERS_TREENODES WHERE ID=" + this.id.ToString();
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
                if ((sqlConn != null) && (sqlConn.State != ConnectionState.Closed))
                {
                    sqlConn.Close();
                }
            }
            return result;
        }
    }
}

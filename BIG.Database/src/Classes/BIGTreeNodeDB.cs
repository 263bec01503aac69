/*
 * Holds one row of the TREENODES table in memory, exposes its columns as COM-visible properties,
 * and writes it back with raw SQL. A snapshot of the persisted fields, refreshed by
 * UpdatePreviousValues, is compared against the current values by GetSaveChangesTraceNotes.
 * SaveChanges uses that comparison both to decide whether an UPDATE is needed and to build the
 * trace text. Delete removes a node bottom-up: descendants first, then its user and user-group
 * link rows, its address record, and finally its own row. UpdateTreeNodeFullName rebuilds the
 * dotted full name from the parent's and cascades it down to every child node.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
    /// object only through the interfaces it implements, such as IBIGTreeNodeDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGTreeNodeDB: BIGAbstractClassDB, IBIGTreeNodeDB
    {
        #region PRIVATE_VARIABLES
        /// <summary>
        /// A value of zero or below, including this default of -1, is written to ID_ADDRESS as SQL
        /// NULL by SaveChanges. Delete looks up and removes an address record only when the value
        /// is positive.
        /// </summary>
        private int idAddress = -1;
        private bool fromETS = true;
        private string nodeName = "";
        private string fullName = "";
        /// <summary>
        /// Zero or below is stored as NULL in ID_PARENT_TREENODE. UpdateTreeNodeFullName looks the
        /// parent up by this value and, when none is found, uses the node name alone as the full
        /// name.
        /// </summary>
        private int idParentTreeNode = -1;
        private string instanceGUID = "";
        /// <summary>
        /// Unlike the two ids above, the handle is written into the SQL literally, so -1 is stored
        /// as -1 rather than NULL.
        /// </summary>
        private int handle = -1;
        private bool isVariable = false;
        private BIG.Static.Enum.GatewayKind gatewayKind = BIG.Static.Enum.GatewayKind.Undefined;
        private string address = "";
        private bool inLastETSProject = true;
        /// <summary>
        /// The previous_ fields hold the values as of the last UpdatePreviousValues call. Their
        /// defaults equal the current-value defaults, so a fresh object reports no differences
        /// until a tracked property is changed.
        /// </summary>
        private int previous_idAddress = -1;
        private bool previous_fromETS = true;
        private string previous_nodeName = "";
        private string previous_fullName = "";
        private int previous_idParentTreeNode = -1;
        private string previous_instanceGUID = "";
        private int previous_handle = -1;
        private bool previous_isVariable = false;
        private bool previous_inLastETSProject = true;
        private bool permission = true;
        private bool permissionGroup = true;
        #endregion

        #region INTERFACE_IMPLEMENTATION
        public int IDAddress
        {
            get { return idAddress; }
            set { idAddress = value; }
        }
        public bool FromETS
        {
            get { return fromETS; }
            set { fromETS = value; }
        }
        public string NodeName
        {
            get { return nodeName; }
            // The value is passed through Conversion.DelphiValueToString before storing, so the
            // getter returns the converted value. That converted value is what goes into
            // @NODE_NAME and into the full name built by UpdateTreeNodeFullName.
            set { nodeName = Conversion.DelphiValueToString(value); }
        }
        public string FullName
        {
            get { return fullName; }
            // Stored after the same conversion as NodeName. This value is also what
            // GetTraceKeywords returns for trace entries.
            set { fullName = Conversion.DelphiValueToString(value); }
        }
        public int IDParentTreeNode
        {
            get { return idParentTreeNode; }
            set { idParentTreeNode = value; }
        }
        public int Handle
        {
            get { return handle; }
            set { handle = value; }
        }
        public bool IsVariable
        {
            get { return isVariable; }
            set { isVariable = value; }
        }
        public BIG.Static.Enum.GatewayKind GatwayKind
        {
            get { return gatewayKind; }
            set { gatewayKind = value; }
        }
        public bool Permission
        {
            get { return permission; }
            set { permission = value; }
        }
        public bool PermissionGroup
        {
            get { return permissionGroup; }
            set { permissionGroup = value; }
        }
        public string Address
        {
            get { return address; }
            // Unlike NodeName, FullName and InstanceGUID, this value is stored exactly as
            // assigned, without conversion.
            set { address = value; }
        }
        public string InstanceGUID
        {
            get 
            {
                return instanceGUID;
            }
            set
            {
                // The converted GUID is written through @INSTANCEGUID and passed to the child
                // lookup in Delete.
                instanceGUID = Conversion.DelphiValueToString(value);
            }
        }
        public bool InLastETSProject
        {
            get { return inLastETSProject; }
            set { inLastETSProject = value; }
        }
        private int requireConfirmation = 0;
        public int RequireConfirmation
        {
            get { return requireConfirmation; }
            set { requireConfirmation = value; }
        }
        #endregion

        #region CONSTRUCTORS
        public BIGTreeNodeDB()
        {}
        /// <summary>
        /// The logger is passed by ref straight to the base constructor, together with the
        /// connection string and the trace flag.
        /// </summary>
        public BIGTreeNodeDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {}
        #endregion

        #region METHODS_IMPLEMENTATION

        /// <summary>
        /// Copies the nine persisted fields into the snapshot. SaveChanges calls it after a
        /// successful insert, update or no-op, so the next comparison is made against what was last
        /// written. Until it runs, every tracked field changed since the previous snapshot counts
        /// as a difference.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idAddress = idAddress;
            previous_fromETS = fromETS;
            previous_nodeName = nodeName;
            previous_fullName = fullName;
            previous_idParentTreeNode = idParentTreeNode;
            previous_instanceGUID = instanceGUID;
            previous_handle = handle;
            previous_isVariable = isVariable;
            previous_inLastETSProject = inLastETSProject;
        }
        /// <summary>
        /// The base-class override reports only the fields that differ from the snapshot, never the
        /// full set.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Builds one entry per tracked column through AddDifferenceToTraceNote: either every
        /// column when bTraceAll is true, or only those whose value differs from the snapshot. For
        /// example, if only nodeName changed from "A" to "B", only the NODE_NAME entry is added. An
        /// empty result therefore means nothing changed, and SaveChanges relies on that to skip the
        /// UPDATE.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string strTraceNotes = "";
            try
            {
                if (bTraceAll || previous_idAddress != idAddress)
                {
                    AddDifferenceToTraceNote("ID_ADDRESS", 
                                                    previous_idAddress, 
                                                    idAddress,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_fromETS != fromETS)
                {
                    AddDifferenceToTraceNote("FROM_ETS", 
                                                    previous_fromETS, 
                                                    fromETS,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_nodeName != nodeName)
                {
                    AddDifferenceToTraceNote("NODE_NAME", 
                                                    previous_nodeName, 
                                                    nodeName,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_fullName != fullName)
                {
                    AddDifferenceToTraceNote("FULL_NAME", 
                                                    previous_fullName, 
                                                    fullName,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_idParentTreeNode != idParentTreeNode)
                {
                    AddDifferenceToTraceNote("ID_PARENT_TREENODE", 
                                                    previous_idParentTreeNode, 
                                                    idParentTreeNode,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_instanceGUID != instanceGUID)
                {
                    AddDifferenceToTraceNote("INSTANCEGUID", 
                                                    previous_instanceGUID, 
                                                    instanceGUID,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_handle != handle)
                {
                    AddDifferenceToTraceNote("Handle", 
                                                    previous_handle, 
                                                    handle,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_isVariable != isVariable)
                {
                    AddDifferenceToTraceNote("ISVARIABLE", 
                                                    previous_isVariable, 
                                                    isVariable,
                                                    ref strTraceNotes);
                }

                if (bTraceAll || previous_inLastETSProject != inLastETSProject)
                {
                    AddDifferenceToTraceNote("IN_LAST_ETS_PROJECT", 
                                                    previous_inLastETSProject, 
                                                    inLastETSProject,
                                                    ref strTraceNotes);
                }
            }
            catch (Exception e)
            {
                // Logging happens only when a logger is present. Whatever notes were gathered
                // before the failure are still returned.
                if(bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
            
            return strTraceNotes;
        }
        /// <summary>
        /// Sets the area, section and category values that this class's trace entries are
        /// classified under.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Technology;
            traceSection = BIG.Static.Enum.BlackBox.Section.ETSProject;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Manual;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Manual;
            fj = "TREENODES";
        }

        /// <summary>
        /// Trace entries are keyed by the node's dotted full name.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return fullName;
        }

        /// <summary>
        /// Opens its own connection, inserts or updates the row, writes a trace entry when tracing
        /// is on, and refreshes the snapshot. It returns true on success; on any exception it
        /// returns false and puts the exception text in ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(
                                    string CurrentUsernameEdit, 
                                    out string ExceptionMessage)
        {
            bool bOperationDone = false;

            // The connection is created outside the try block so the finally block can always
            // reach it and close it.
            SqlConnection IDConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                //Open the database
                IDConnection.ConnectionString = connectionString;
                SqlCommand IDCommand = new SqlCommand();
                IDCommand.Connection = IDConnection;
                IDCommand.CommandType = CommandType.Text;
                IDConnection.Open();

                // A positive id becomes its number and anything else becomes the literal NULL. For
                // example, idAddress 42 is written as ID_ADDRESS=42, while 0 or -1 is written as
                // ID_ADDRESS=NULL.
                string strIDAddress = "NULL";
                if (idAddress > 0)
                {
                    strIDAddress = idAddress.ToString();
                }

                string strIDParentTreeNode = "NULL";
                if (idParentTreeNode >0)
                {
                    strIDParentTreeNode = idParentTreeNode.ToString();
                }

                string strIsVariable = "0";
                if (isVariable)
                {
                    strIsVariable = "1";
                }

                // A value of -1 selects the INSERT path; any other value selects the UPDATE path.
                if (fi == -1)
                {
                    //Insert
                    IDCommand.CommandText = "SET NOCOUNT ON; " +
                                            "INSERT INTO TREENODES(ID_ADDRESS, " +
                                            "FROM_ETS, " +
                                            "NODE_NAME, " +
                                            "FULL_NAME, " +
                                            "ID_PARENT_TREENODE, " +
                                            "INSTANCEGUID, " +
                                            "[HANDLE], " +
                                            "USERNAME," +
                                            "ISVARIABLE," +
                                            "[TIMESTAMP]," +
                                            "IN_LAST_ETS_PROJECT)" +
                                            "VALUES(" +
                                            strIDAddress + ", " +
                                            Conversion.GetBitFromBoolean(fromETS).ToString() + ", " +
                                            "@NODE_NAME, " +
                                            "@FULL_NAME, " +
                                            strIDParentTreeNode + ", " +
                                            "@INSTANCEGUID, " +
                                            handle.ToString() + "," +
                                            "@USERNAME, " + 
                                            strIsVariable + ", " +
                                            "GETDATE(), " + 
                                            Conversion.GetBitFromBoolean(inLastETSProject).ToString() +
                                            ") " +
                                            "SELECT SCOPE_IDENTITY() AS ANAID;"; 
                    // Only the four string values are sent as parameters, with null replaced by an
                    // empty string. The numeric ids, handle and bit flags are inlined directly
                    // into the SQL text.
                    IDCommand.Parameters.Add("@NODE_NAME", SqlDbType.NVarChar).Value = nodeName ?? string.Empty;
                    IDCommand.Parameters.Add("@FULL_NAME", SqlDbType.NVarChar).Value = fullName ?? string.Empty;
                    IDCommand.Parameters.Add("@INSTANCEGUID", SqlDbType.VarChar).Value = instanceGUID ?? string.Empty;
                    IDCommand.Parameters.Add("@USERNAME", SqlDbType.VarChar).Value = CurrentUsernameEdit ?? string.Empty;
                    // SET NOCOUNT ON suppresses the INSERT row-count message, and the trailing
                    // SELECT SCOPE_IDENTITY() returns the new identity, which ExecuteScalar reads.
                    // Storing it in fi means a second SaveChanges on the same object takes the
                    // UPDATE path.
                    fi = Convert.ToInt32(IDCommand.ExecuteScalar());

                    // The creation trace passes bTraceAll, so it lists all nine columns, not just
                    // the changed ones.
                    bOperationDone = true;

                    //Save trace
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit,
                                   BIG.Static.Enum.BlackBox.Action.Create,
                                   IDCommand.CommandText,
                                   "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    //Update
                    string strTraceNotes = GetSaveChangesTraceNotes();
                    // The UPDATE runs only when at least one tracked field differs from the
                    // snapshot. Otherwise the method reports success without touching the
                    // database, so USERNAME and TIMESTAMP are not refreshed.
                    if (strTraceNotes.Length > 0)
                    {
                        IDCommand.CommandText = "UPDATE TREENODES " +
                                                "SET ID_ADDRESS=" + strIDAddress + ", " +
                                                "FROM_ETS=" + Conversion.GetBitFromBoolean(fromETS).ToString() + ", " +
                                                "NODE_NAME=@NODE_NAME, " +
                                                "FULL_NAME=@FULL_NAME, " +
                                                "ID_PARENT_TREENODE=" + strIDParentTreeNode + ", " +
                                                "INSTANCEGUID=@INSTANCEGUID, " +
                                                "[HANDLE]=" + handle.ToString() + ", " +
                                                "USERNAME = @USERNAME," +
                                                " [TIMESTAMP] = GETDATE() ," + 
                                                " ISVARIABLE = " + strIsVariable + "," +
                                                " IN_LAST_ETS_PROJECT = " + Conversion.GetBitFromBoolean(inLastETSProject).ToString() +
                                                " WHERE ID=" + ID.ToString() + ";";
                        IDCommand.Parameters.Add("@NODE_NAME", SqlDbType.NVarChar).Value = nodeName ?? string.Empty;
                        IDCommand.Parameters.Add("@FULL_NAME", SqlDbType.NVarChar).Value = fullName ?? string.Empty;
                        IDCommand.Parameters.Add("@INSTANCEGUID", SqlDbType.VarChar).Value = instanceGUID ?? string.Empty;
                        IDCommand.Parameters.Add("@USERNAME", SqlDbType.VarChar).Value = CurrentUsernameEdit ?? string.Empty;
                        // Success requires the WHERE ID clause to match at least one row; if no
                        // row with that ID exists, the method returns false.
                        bOperationDone = IDCommand.ExecuteNonQuery() > 0;

                        //Save trace
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit,
                                       BIG.Static.Enum.BlackBox.Action.Update,
                                       IDCommand.CommandText,
                                       strTraceNotes);
                    }
                    else
                    {
                        bOperationDone = true;
                    }
                }

                // This is reached only when no exception occurred. After a failure the snapshot
                // stays old, so a retry still sees the same differences.
                UpdatePreviousValues();
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                // The caller receives both the false result and the exception text.
                ExceptionMessage = e.Message;
                bOperationDone = false;
            }
            finally
            {
                // The connection is closed whether the method succeeded or failed, and only if it
                // was actually opened.
                if (IDConnection != null && IDConnection.State != ConnectionState.Closed)
                    IDConnection.Close();
            }

            return bOperationDone;
        }

        /// <summary>
        /// Deletes in a fixed order: child nodes first (each child's Delete recurses into its own
        /// children), then the link rows in USERS_TREENODES and USERGROUPS_TREENODES, then the
        /// address record, and the TREENODES row last. Every descendant is therefore gone before
        /// its parent row is removed.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection con = new SqlConnection();
            
            try
            {
                BIGQuery BQuery = new BIGQuery(connectionString);
                
                //First catch any children tree nodes and delete them.
                List<BIGTreeNodeDB> colChildNodes = null;
                // The results of the child deletions are not checked, so the loop moves on to the
                // next child even if one returns false.
                BQuery.GetAllChildTreeNodesByIDTreeNode(ID, InstanceGUID, false, true, out colChildNodes, false);
                for (int i = 0; i < colChildNodes.Count; i++)
                {
                    colChildNodes[i].Delete(CurrentUsernameEdit);
                }

                //Open the database
                con.ConnectionString = connectionString;
                SqlCommand Command = new SqlCommand();
                Command.Connection = con;
                Command.CommandType = CommandType.Text;
                con.Open();

                //Delete the user_treenode record for all users
                Command.CommandText = "DELETE FROM USERS_TREENODES WHERE ID_TREENODE=" + fi.ToString();
                Command.ExecuteNonQuery();
                //Delete the usergroup_treenode record for all usergroups
                Command.CommandText = "DELETE FROM USERGROUPS_TREENODES WHERE ID_TREENODE=" + fi.ToString();
                Command.ExecuteNonQuery();

                //Delete the node address
                if(idAddress > 0)
                {
                    BIGAddressDB addressRecord = null;
                    // The address record is deleted only when idAddress is positive and the lookup
                    // finds it. Otherwise this step is skipped and the node row is still removed.
                    if(BQuery.GetAddressByID(idAddress, out addressRecord))
                    {
                        addressRecord.Delete(CurrentUsernameEdit);
                    }
                }


                //Delete then the treeNode
                Command.CommandText = "DELETE FROM TREENODES WHERE ID=" + fi.ToString();
                Command.ExecuteNonQuery();

                // The trace entry carries the TREENODES DELETE statement and, through bTraceAll,
                // every value this object still holds.
                if (traceActive) 
                    SaveTrace(CurrentUsernameEdit, 
                               BIG.Static.Enum.BlackBox.Action.Delete, 
                               Command.CommandText,
                               "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Reset to -1, so calling SaveChanges on this object afterwards would take the
                // INSERT path.
                fi = -1;
                bRet = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                // Statements that ran before the failure stay in effect, because no transaction
                // wraps them.
                bRet = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                    con.Close();
            }

            return bRet;
        }

        /// <summary>
        /// Sets fullName to the parent's full name plus "." plus nodeName, then saves and repeats
        /// the process for each direct child. For example, parent "Building.Floor1" with nodeName
        /// "Room3" gives "Building.Floor1.Room3", and a node whose parent is not found gets just
        /// "Room3". The node is saved before its children are processed because each child reads
        /// its parent through GetTreeNodeByID rather than from this object.
        /// </summary>
        public void UpdateTreeNodeFullName(string CurrentUserNameEdit)
        {
            try
            {
                BIGQuery BigDB = new BIGQuery(connectionString);
                BIGTreeNodeDB treeNode;
                if(BigDB.GetTreeNodeByID(idParentTreeNode, out treeNode))
                {
                    fullName = treeNode.fullName + "." + nodeName;
                }
                else
                {
                    fullName = nodeName;
                }
                SaveChanges(CurrentUserNameEdit);

                //Save also children
                List<BIGTreeNodeDB> colChildren = null;
                // Children are selected by ID_PARENT_TREENODE equal to fi, and each child's call
                // handles its own subtree in turn.
                if (BigDB.GetTreeNodesByWhereClause("ID_PARENT_TREENODE = " + fi.ToString(), out colChildren))
                {
                    for (int i = 0; i < colChildren.Count; i++)
                        colChildren[i].UpdateTreeNodeFullName(CurrentUserNameEdit);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

/*
 * Persists one folder row in CUSTOM_INTERFACE_FOLDER and holds an in-memory tree of child folders.
 * SaveChanges inserts the row when ID is -1. Otherwise it updates NAME and ID_PARENT only when
 * they differ from the snapshot taken by UpdatePreviousValues, then reads back the server
 * timestamp. AddChildFolder places a folder under the node whose ID matches its ParentFolder,
 * searching the tree recursively. Delete walks the in-memory children first, deleting each one. It
 * then detaches custom interfaces that point at this folder and removes the folder row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BIG.Static;
using ActionLog = BIG.Static.Enum.BlackBox.Action;
using Area = BIG.Static.Enum.BlackBox.Area;
using Section = BIG.Static.Enum.BlackBox.Section;
using Category = BIG.Static.Enum.BlackBox.Category;
using SubCategory = BIG.Static.Enum.BlackBox.SubCategory;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGCustomInterfaceFolderDB : BIGAbstractClassDB, IBIGCustomInterfaceFolderDB
    {
        #region Properties

        #region Name

        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region ParentFolder

        /// <summary>
        /// Defaults to -1. SaveChanges writes any value of 0 or below as a NULL ID_PARENT, which
        /// makes the folder a root.
        /// </summary>
        private int parentFolder = -1;
        public int ParentFolder
        {
            get { return parentFolder; }
            set { parentFolder = value; }
        }

        #endregion

        #region CustomInterfaceCount

        /// <summary>
        /// Not written by SaveChanges and not part of change detection, so changing only this count
        /// never triggers an UPDATE.
        /// </summary>
        private int customInterfaceCount = 0;
        public int CustomInterfaceCount
        {
            get { return customInterfaceCount; }
            set { customInterfaceCount = value; }
        }

        #endregion

        #endregion

        #region Previous Properties Values

        private string previous_name = "";
        private int previous_parentFolder = -1;

        #endregion

        #region Constructors

        public BIGCustomInterfaceFolderDB() : base()
        {
        }

        public BIGCustomInterfaceFolderDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGCustomInterfaceFolderDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        /// <summary>
        /// Remains null until AddChildFolder is first called on this node. Delete sets it back to
        /// null after removing the children.
        /// </summary>
        public List<BIGCustomInterfaceFolderDB> ChildFolders = null;

        public int FolderChildCount
        {
            get
            {
                if (ChildFolders != null)
                {
                    return ChildFolders.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns null when there are no children or when Index is at or past the end. A negative
        /// Index passes the check, and the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public BIGCustomInterfaceFolderDB FolderChild(int Index)
        {
            if ((ChildFolders != null) && (Index < ChildFolders.Count))
            {
                return ChildFolders[Index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the child list even when nothing ends up added. The folder is then offered to
        /// every existing child, so it attaches at whatever depth its parent sits. For example,
        /// with root 1 holding child 5, adding folder 9 with ParentFolder 5 skips the root (5 ≠ 1)
        /// and is added by child 5. A folder whose parent is not in the tree yet is silently
        /// dropped, so parents must be added before their children.
        /// </summary>
        public void AddChildFolder(BIGCustomInterfaceFolderDB Folder)
        {
            if (ChildFolders == null)
            {
                ChildFolders = new List<BIGCustomInterfaceFolderDB>();
            }

            // Only the node whose ID equals the folder's ParentFolder takes it as a direct child.
            if (Folder.ParentFolder == this.ID)
            {
                ChildFolders.Add(Folder);
            }

            for (int i = 0; i < ChildFolders.Count; i++)
            {
                ChildFolders[i].AddChildFolder(Folder);
            }
        }

        #region UpdatePreviousValues

        /// <summary>
        /// Baseline for change detection. Only name and parentFolder are tracked.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_parentFolder = parentFolder;
        }

        #endregion

        #region GetSaveChangesTraceNotes

        protected override String GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll set, both fields are written to the notes. Otherwise only changed ones
        /// are written, for example just ID_PARENT after a move from folder 3 to folder 4. Empty
        /// text tells SaveChanges to skip the UPDATE.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            String NotesTraceTxt = "";
            try
            {
                if (bTraceAll || (previous_name != name)) { AddDifferenceToTraceNote("NAME", previous_name, name, ref NotesTraceTxt); }
                if (bTraceAll || (previous_parentFolder != parentFolder)) { AddDifferenceToTraceNote("ID_PARENT", previous_parentFolder, parentFolder, ref NotesTraceTxt); }
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message); }
            }
            return NotesTraceTxt;
        }

        #endregion

        protected override void SetTraceDetails()
        {
            traceArea = Area.BLOCKS;
            traceSection = Section.CONFIGURATION_BLOCKS;
            traceCategory = Category.CONFIGURATION_BLOCKS_CUSTOM_INTERFACE_FOLDER;
            traceSubCategory = SubCategory.NONE;
            tableName = "CUSTOM_INTERFACE_FOLDER";
        }

        /// <summary>
        /// Trace keywords are the folder name alone.
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return name;
        }

        #region SaveChanges

        /// <summary>
        /// Returns true on an insert, on an update that affected rows, or when nothing changed.
        /// Returns false with ExceptionMessage set on any exception. The snapshot is reset only
        /// when no exception occurred.
        /// </summary>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean bRet = false;

            SqlConnection objConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                objConn.ConnectionString = connectionString;
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandType = CommandType.Text;
                objConn.Open();
                // A null username or name is sent as an empty string rather than DBNull.
                objCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                objCmd.Parameters.AddWithValue("@NAME", name ?? "");
                String parentFolderTxt = "";
                // For example, parentFolder -1 or 0 gives ID_PARENT NULL, and 3 gives 3.
                if (parentFolder > 0)
                {
                    parentFolderTxt = Convert.ToString(parentFolder);
                }
                else
                {
                    parentFolderTxt = "NULL";
                }
                if (ID == -1)
                {
                    // SET NOCOUNT ON keeps the INSERT from producing a result before SELECT
                    // SCOPE_IDENTITY(), so ExecuteScalar returns the new identity.
                    objCmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_INTERFACE_FOLDER (NAME,ID_PARENT,USERNAME,TIMESTAMP)VALUES(@NAME," + parentFolderTxt + ",@USERNAME,GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";
                    ID = Convert.ToInt32(objCmd.ExecuteScalar());

                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, ActionLog.NEW, objCmd.CommandText, "New record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // The server set TIMESTAMP with GETDATE(), so the value is read back to match
                    // what was stored.
                    objCmd.CommandText = "SELECT TIMESTAMP FROM CUSTOM_INTERFACE_FOLDER WHERE ID=" + this.ID.ToString();
                    timeStamp = Convert.ToDateTime(objCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                }
                else
                {
                    // An unchanged name and parent skip the database update and the trace entry,
                    // yet still return true.
                    String strNotes = GetSaveChangesTraceNotes();
                    if (strNotes.Length > 0)
                    {
                        objCmd.CommandText = "UPDATE CUSTOM_INTERFACE_FOLDER SET NAME=@NAME, ID_PARENT=" + parentFolderTxt +
                                             ", USERNAME=@USERNAME,TIMESTAMP=GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // Zero matched rows gives false, but the trace is still saved and the
                        // snapshot is still reset.
                        bRet = (objCmd.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, ActionLog.UPDATE, objCmd.CommandText, strNotes);
                        }
                        if (bRet)
                        {
                            objCmd.CommandText = "SELECT TIMESTAMP FROM CUSTOM_INTERFACE_FOLDER WHERE ID=" + this.ID.ToString();
                            timeStamp = Convert.ToDateTime(objCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            bRet = true;
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                // Reached after a successful insert, an update or a no-change pass, making the
                // saved values the new baseline.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message); }
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                if (objConn != null)
                {
                    if (objConn.State != ConnectionState.Closed)
                    {
                        objConn.Close();
                    }
                }
            }

            return bRet;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Only children already loaded into ChildFolders are deleted here. Each child's Delete
        /// opens its own connection and catches its own errors, and its result is ignored, so a
        /// failed child does not stop this folder from being deleted.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            Boolean bRet = false;

            SqlConnection objConn = new SqlConnection();
            try
            {

                if (ChildFolders != null)
                {
                    if (ChildFolders.Count > 0)
                    {
                        for (int i = 0; i < ChildFolders.Count; i++)
                        {
                            ChildFolders[i].Delete(CurrentUsernameEdit);
                        }
                        ChildFolders.Clear();
                        ChildFolders = null;
                    }
                }

                objConn.ConnectionString = connectionString;
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandType = CommandType.Text;
                objConn.Open();
                // Custom interfaces in this folder are detached by setting ID_Folder to NULL, so
                // the interfaces themselves are kept.
                objCmd.CommandText = "UPDATE CUSTOM_INTERFACE SET ID_Folder=NULL WHERE ID_Folder=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                // Runs after the detach above, so no CUSTOM_INTERFACE row still refers to this
                // folder when its row is removed.
                objCmd.CommandText = "DELETE [CUSTOM_INTERFACE_FOLDER] WHERE [ID]=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // The trace records only the final DELETE statement, with both field values as
                    // they stood before removal.
                    SaveTrace(CurrentUsernameEdit, ActionLog.DELETE, objCmd.CommandText, "Removed record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                // ID -1 marks the object as unsaved, so a later SaveChanges would insert a new
                // folder row.
                this.ID = -1;
                bRet = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message); }
                bRet = false;
            }
            finally
            {
                // The connection is opened only after the children are deleted. If a failure
                // happens before Open, the connection is still Closed here.
                if (objConn != null)
                {
                    if (objConn.State != ConnectionState.Closed)
                    {
                        objConn.Close();
                    }
                }
            }

            return bRet;
        }

        #endregion
    }
}

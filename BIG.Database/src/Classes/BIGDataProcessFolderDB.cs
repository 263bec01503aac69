/*
 * Keeps one DATA_PROCESS_FOLDER row in memory, writes it back to SQL Server, and can link loaded
 * folders into a tree through ChildFolders. Name, ParentFolder and Kind are copied by
 * UpdatePreviousValues and compared by GetSaveChangesTraceNotes. SaveChanges inserts when fi is -1
 * and otherwise updates only when that comparison finds a difference. Folders of kind
 * DP_EnergyMeters are also tied to an ADDRESSES and TREENODES entry: the insert creates it through
 * BIGQuery before committing, a rename copies the new name to it, and Delete removes it.
 * AddChildFolder passes a folder down the existing tree so that it lands under the node whose fi
 * matches its parent.
 */
using BIG.Static;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static.Gateways.Omnia;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGDataProcessFolderDB : BIGAbstractClassDB, IBIGDataProcessFolderDB
    {
		#region Private Properties
		private string name = "";
		/// <summary>
		/// The default of -1 equals previous_parentFolder and is saved as NULL, because only values
		/// above 0 are written as a parent ID.
		/// </summary>
		private int parentFolder = -1;
		/// <summary>
		/// Not copied, traced or saved here; it only holds whatever a caller assigns.
		/// </summary>
		private int dataProcessCount;
		private Enum.DataProcessKind kind;
		#endregion
		#region Public Properties
		public string Name
		{
			get => name;
			set => name = Conversion.DelphiValueToString(value);
		}
		public int ParentFolder
		{
			get => parentFolder;
			set => parentFolder = value;
		}
		public int DataProcessCount
		{
			get => dataProcessCount;
			set => dataProcessCount = value;
		}
		/// <summary>
		/// Returns 0 until AddChildFolder has created the list.
		/// </summary>
		public int FolderChildCount
		{
			get
			{
				if (ChildFolders != null)
					return ChildFolders.Count;
				else
					return 0;
			}
		}
		/// <summary>
		/// Returns null when ChildFolders is unset or Index is at or past its Count.
		/// </summary>
		public BIGDataProcessFolderDB FolderChild(int Index)
		{
			if ((ChildFolders != null) && (Index < ChildFolders.Count))
				return ChildFolders[Index];
			else
				return null;
		}
		public Enum.DataProcessKind Kind
		{
			get => kind;
			set => kind = value;
		}
		/// <summary>
		/// Null until the first AddChildFolder call on this node.
		/// </summary>
		public List<BIGDataProcessFolderDB> ChildFolders;
		#endregion
		private string previous_name = "";
		private int previous_parentFolder = -1;
		private Enum.DataProcessKind previous_kind;
		/// <summary>
		/// Created on the first energy-meter insert and reused for later ones on the same object.
		/// </summary>
		private BIGQuery bigQuery;

		public BIGDataProcessFolderDB()
        {
        }

        public BIGDataProcessFolderDB(string DBConnectionString, bool TraceActive)
                : base(DBConnectionString, TraceActive)
        {
        }
        public BIGDataProcessFolderDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
                : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Copies only the three persisted fields; DataProcessCount and ChildFolders take no part
        /// in change detection.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = this.name;
            previous_parentFolder = this.parentFolder;
            previous_kind = this.kind;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// The NAME label matters beyond tracing: SaveChanges searches the note for "name" to
        /// detect a rename, so changing this label stops the energy-meter rename from being copied
        /// to ADDRESSES and TREENODES.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sResult = "";

            try
            {
                 if (bTraceAll || previous_name != this.name )
                    AddDifferenceToTraceNote("NAME", previous_name, this.name, ref sResult);
                if (bTraceAll || previous_parentFolder != this.parentFolder)
                    AddDifferenceToTraceNote("ID_PARENT", previous_parentFolder, this.parentFolder, ref sResult);
                if (bTraceAll || previous_kind != this.kind)
                    AddDifferenceToTraceNote("KIND", previous_kind, this.kind, ref sResult);
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return sResult;
        }

        /// <summary>
        /// Uses the same trace section as the data-process class, but fj gets the folder table
        /// name.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.AC_Database;
            traceSection = Enum.BlackBox.Section.BIGDataProcessDB;
            traceCategory = Enum.BlackBox.Category.None;
            traceSubCategory = Enum.BlackBox.SubCategory.None;
            fj = "DATA_PROCESS_FOLDER";
        }

        protected override string GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// Only the INSERT path opens a transaction; the UPDATE and its follow-up statements run
        /// directly on the connection.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bResult = false;

            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";
            SqlTransaction insertTransaction = null;

            try
            {
                SQLConnection.ConnectionString = connectionString;

                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                string sIDParent = "";
                // A parentFolder of 0 or below, including the default -1, is written as NULL.
                if (this.parentFolder > 0)
                    sIDParent = Convert.ToString(this.parentFolder);
                else
                    sIDParent = "NULL";

                if (this.fi == -1)
                {
                    insertTransaction = SQLConnection.BeginTransaction();
                    SQLCommand.Transaction = insertTransaction;

                    // As in the data-process insert, SET NOCOUNT ON and the trailing
                    // SCOPE_IDENTITY select make ExecuteScalar return the new ID.
                    SQLCommand.CommandText = "SET NOCOUNT ON; " 
                    + "INSERT INTO DATA_PROCESS_FOLDER (NAME,ID_PARENT,USERNAME,TIMESTAMP, KIND)"
                    + "VALUES(@Name," + sIDParent + ",@Username,GETDATE(), " + ((int)kind).ToString() + ")"
                    + "SELECT SCOPE_IDENTITY() AS ANAID;";

                    SQLCommand.Parameters.AddWithValue("@Name", name ?? "");
                    SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");

                    this.fi = Convert.ToInt32(SQLCommand.ExecuteScalar());

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Insert, SQLCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    SQLCommand.CommandText = "SELECT TIMESTAMP FROM DATA_PROCESS_FOLDER WHERE ID=" + this.fi.ToString();
                    this.timeStamp = Convert.ToDateTime(SQLCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    bResult = true;

                    // Energy-meter folders get a variable address built from the new ID, and the
                    // tree node path uses the folder name: a folder named Hall gets
                    // PeriodEnergies.Hall. A failure in this block reaches the catch before the
                    // commit.
                    if (kind == Enum.DataProcessKind.DP_EnergyMeters)
                    {
                        SQLCommand.CommandText = "SELECT TOP 1 ID FROM DEVICE_KINDS WHERE GATEWAY_KIND = " + ((int)Enum.GatewayKind.OMNIA).ToString() + " AND HILEVELDATAFORMAT = 'FLOAT'";
                        // The direct int cast throws if no matching device kind exists. The catch
                        // then returns false, and the uncommitted folder insert is rolled back.
                        int kindID = (int)SQLCommand.ExecuteScalar();

                        // Built from the same connection string used by this object.
                        if (bigQuery == null)
                            bigQuery = new BIGQuery(ConnectionString);

                        int nodeID = bigQuery.GetVariablesFolderTreeNodeID("PeriodEnergyGroup", "PeriodEnergyGroup", 0, -1, -1);
                        bigQuery.CreateVariableAddress("PeriodEnergyGroup", this.fi.ToString(), "Value", this.name, kindID, "22222222-2222-2222-2222-222222222222", true, nodeID, "PeriodEnergies." + this.name, false);
                    }

                    // Committing before setting the field to null lets the catch tell a failed
                    // insert, where the field is still set, from a failure on any other path.
                    insertTransaction.Commit();
                    insertTransaction = null;
                }
                else
                {
                    // The UPDATE and the rename follow-up run only when the change note is
                    // non-empty.
                    string sChanges = GetSaveChangesTraceNotes();

                    if (sChanges.Length > 0)
                    {
                        SQLCommand.CommandText = "UPDATE DATA_PROCESS_FOLDER SET "
                        + "NAME=@Name"
                        + ", ID_PARENT=" + sIDParent 
                        + ", USERNAME=@Username"
                        + ",TIMESTAMP=GETDATE()"
                        + ", KIND = " + ((int)kind).ToString()
                        + " WHERE ID=" + this.ID.ToString()
                        + ";";

                        SQLCommand.Parameters.AddWithValue("@Name", name ?? "");
                        SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");

                        // True when a row matched; the timestamp is read back only in that case.
                        bResult = (SQLCommand.ExecuteNonQuery() > 0);

						if (traceActive)
							SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, SQLCommand.CommandText, sChanges);

						if (bResult)
                        {
                            SQLCommand.CommandText = "SELECT TIMESTAMP FROM DATA_PROCESS_FOLDER WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(SQLCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            bResult = true;
						}

                        // The search is case-insensitive, so the NAME label matches. Both
                        // statements reuse the @Name parameter already bound to the command, so
                        // the address name and the tree node name receive the new folder name.
                        // They run even when the UPDATE matched no rows.
                        if (kind == Enum.DataProcessKind.DP_EnergyMeters && sChanges.ToLower().Contains("name"))
                        {
                            SQLCommand.CommandText = "UPDATE ADDRESSES SET NAME = @Name WHERE ADDRESS = '" + PeriodEnergy.GetPeriodEnergyGroupAddress(fi) + "'";
                            SQLCommand.ExecuteNonQuery();

                            SQLCommand.CommandText = "UPDATE TREENODES SET NODE_NAME = @Name WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS = '" + PeriodEnergy.GetPeriodEnergyGroupAddress(fi) + "')";
                            SQLCommand.ExecuteNonQuery();
                        }
                    }
                    else
                        bResult = true;
                }

                // Not reached after an exception, so a retry finds the same differences.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

                ExceptionMessage = ex.Message;
                bResult = false;

                // Closing the connection rolls back the uncommitted insert, so the folder is new again.
                if (insertTransaction != null)
                    this.fi = -1;
            }
            finally
            {
                if (SQLConnection != null)
                {
                    if (SQLConnection.State != System.Data.ConnectionState.Closed)
                    {
                        SQLConnection.Close();
                    }
                }
            }

            return bResult;
        }
        /// <summary>
        /// Detaches data processes by setting their ID_Folder to NULL, then deletes the folder row.
        /// Tree nodes are deleted before addresses because the TREENODES subquery finds its rows
        /// through the ADDRESSES table. The address cleanup runs for every Kind. No transaction
        /// wraps the four statements, so a failure midway leaves the earlier ones applied.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bResult = false;

            SqlConnection SQLConnection = new SqlConnection();

            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();

                SQLCommand.CommandText = "UPDATE DATA_PROCESS SET ID_Folder=NULL WHERE ID_Folder=" + this.fi.ToString();
                SQLCommand.ExecuteNonQuery();

                SQLCommand.CommandText = "DELETE FROM DATA_PROCESS_FOLDER WHERE ID=" + this.fi.ToString();
                SQLCommand.ExecuteNonQuery();

                SQLCommand.CommandText = "DELETE [TREENODES] WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS = '" + PeriodEnergy.GetPeriodEnergyGroupAddress(fi) + "')";
                SQLCommand.ExecuteNonQuery();

                SQLCommand.CommandText = "DELETE ADDRESSES WHERE ADDRESS = '" + PeriodEnergy.GetPeriodEnergyGroupAddress(fi) + "'";
                SQLCommand.ExecuteNonQuery();

                // CommandText now holds the final ADDRESSES delete, not the folder delete.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete, SQLCommand.CommandText, "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                this.fi = -1;
                bResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

                bResult = false;
            }
            finally
            {
                if (SQLConnection != null)
                {
                    if (SQLConnection.State != System.Data.ConnectionState.Closed)
                    {
                        SQLConnection.Close();
                    }
                }
            }

            return bResult;
        }
        /// <summary>
        /// Works recursively: the folder is added here if its ParentFolder equals fi, then every
        /// child repeats the same test. For example, with root 1 and child 5, a folder whose parent
        /// is 5 skips the root and is added to 5's list. The loop also visits the folder just
        /// added. Each node visited gets an empty list even when nothing is added, and adding the
        /// same folder twice adds it twice.
        /// </summary>
        public void AddChildFolder(BIGDataProcessFolderDB Folder)
        {
            if (ChildFolders == null)
                ChildFolders = new List<BIGDataProcessFolderDB>();

            if (Folder.ParentFolder == fi)
                ChildFolders.Add(Folder);

            for (int i = 0; i < ChildFolders.Count; i++)
                ChildFolders[i].AddChildFolder(Folder);
        }
        
    }
}

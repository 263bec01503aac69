/*
 * Persists one chart row in the CHARTS table and keeps a snapshot of its last saved field values,
 * so that updates are written and traced only when something changed. Callers set the properties
 * and then call SaveChanges. With ID at -1 it inserts a row and takes the new identity. Otherwise
 * it compares the current fields with the previous_ snapshot through GetSaveChangesTraceNotes and
 * runs an UPDATE only when that comparison text is non-empty. After a successful save, the
 * server-side timestamp is read back and UpdatePreviousValues resets the snapshot. Delete removes
 * the chart's dependent rows before the chart row, then sets ID back to -1.
 */
using System;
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
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see no generated class interface and reach the
    /// object only through its implemented interfaces, such as IBIGChartDB.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGChartDB : BIGAbstractClassDB, IBIGChartDB
    {
        #region Properties

        #region Name

        /// <summary>
        /// The setter stores the result of Conversion.DelphiValueToString, so Name returns the
        /// converted value rather than the exact string assigned.
        /// </summary>
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region Description

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region Folder
        private int idFolder = 0;
        public int ID_Folder
        {
            get { return idFolder; }
            set { idFolder = value; }
        }
        #endregion

        #region Environment
        private int idEnvironment = 0;
        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }
        #endregion

        #region Kind
        private int kind = 0;
        public int Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        #endregion

        #endregion

        #region Previous Properties Values

        /// <summary>
        /// Snapshot of the field values as last saved or loaded. Change detection compares against
        /// these, so a fresh object starts from "" and 0, and any field set to something else
        /// counts as changed until UpdatePreviousValues runs.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private int previous_idFolder = 0;
        private int previous_idEnvironment = 0;
        private int previous_kind = 0;

        #endregion

        #region Constructors

        public BIGChartDB() : base()
        {
        }

        public BIGChartDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGChartDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        #region UpdatePreviousValues

        /// <summary>
        /// Makes the current values the new baseline. SaveChanges calls it only on success, so
        /// after a failed save the pending differences are still detected on the next attempt.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
            previous_idFolder = idFolder;
            previous_idEnvironment = idEnvironment;
            previous_kind = kind;
        }

        #endregion

        #region GetSaveChangesTraceNotes

        protected override String GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll set, every field is written to the notes, which the insert and delete
        /// traces use. Otherwise only changed fields are written: if only Name went from "A" to
        /// "B", the text holds just the NAME entry. SaveChanges treats non-empty text as "there is
        /// something to update".
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            String NotesTraceTxt = "";
            try
            {
                if (bTraceAll || (previous_name != name)) { AddDifferenceToTraceNote("NAME", previous_name, name, ref NotesTraceTxt); }
                if (bTraceAll || (previous_description != description)) { AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref NotesTraceTxt); }
                if (bTraceAll || (previous_idFolder != idFolder)) { AddDifferenceToTraceNote("ID_Folder", previous_idFolder, idFolder, ref NotesTraceTxt); }
                if (bTraceAll || (previous_idEnvironment != idEnvironment)) { AddDifferenceToTraceNote("IDEnvironment", previous_idEnvironment, idEnvironment, ref NotesTraceTxt); }
                if (bTraceAll || (previous_kind != kind)) { AddDifferenceToTraceNote("KIND", previous_kind, kind, ref NotesTraceTxt); }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, and whatever text was built before the failure
                // is still returned.
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message); }
            }
            return NotesTraceTxt;
        }

        #endregion

        /// <summary>
        /// Fills the base-class trace fields that classify the entries saved for this record and
        /// name the table they concern.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Area.DATA_EXTRACTION;
            traceSection = Section.DATA_EXTRACTION_CONFIGURATION;
            traceCategory = Category.DATA_EXTRACTION_CONFIG_CHART;
            traceSubCategory = SubCategory.NONE;
            tableName = "CHARTS";
        }

        /// <summary>
        /// Joins name and description with a pipe, for example "Sales|Monthly".
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return name + "|" + description;
        }

        #region SaveChanges

        /// <summary>
        /// Returns true on a successful insert, on an update that affected at least one row, or
        /// when nothing changed. Returns false on exceptions, with the message in ExceptionMessage.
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
                // Null username, name and description are sent as empty strings, so these
                // parameters never carry DBNull.
                objCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                objCmd.Parameters.AddWithValue("@NAME", name ?? "");
                objCmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                String idFolderTxt = "";
                // Any non-positive folder id is written as SQL NULL. For example, 0 gives
                // ID_Folder NULL and 7 gives 7. idEnvironment and kind are written as they stand,
                // including 0.
                if (idFolder > 0)
                {
                    idFolderTxt = Convert.ToString(idFolder);
                }
                else
                {
                    idFolderTxt = "NULL";
                }
                // ID -1 marks an object with no stored row yet. It is also the value Delete leaves
                // behind.
                if (ID == -1)
                {
                    // SET NOCOUNT ON suppresses the INSERT's row-count message, and the INSERT
                    // returns no result set. The first result that ExecuteScalar sees is therefore
                    // the SCOPE_IDENTITY() row.
                    objCmd.CommandText = "SET NOCOUNT ON; INSERT INTO CHARTS (NAME,DESCRIPTION,USERNAME,TIMESTAMP,ID_Folder, ID_Environment, KIND)" +
                                         "VALUES(@NAME,@DESCRIPTION,@USERNAME,GETDATE()," + idFolderTxt + ", " + idEnvironment.ToString() + ", " + kind.ToString() + ")SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY() comes back as a decimal and is converted to int to become
                    // this object's ID.
                    ID = Convert.ToInt32(objCmd.ExecuteScalar());

                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, ActionLog.NEW, objCmd.CommandText, "New record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // TIMESTAMP is set by GETDATE() on the server, so it is read back to keep the
                    // object's timeStamp equal to the stored value.
                    objCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS WHERE ID=" + this.ID.ToString();
                    timeStamp = Convert.ToDateTime(objCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                }
                else
                {
                    // No differences from the snapshot means no UPDATE, no trace entry and no
                    // timestamp refresh.
                    String strNotes = GetSaveChangesTraceNotes();
                    if (strNotes.Length > 0)
                    {
                        objCmd.CommandText =    "UPDATE CHARTS SET " +
                                                    "ID_Folder=" + idFolderTxt + ", " +
                                                    "KIND=" + kind.ToString() + ", " +
                                                    "NAME=@NAME," + 
                                                    "DESCRIPTION=@DESCRIPTION," +
                                                    "USERNAME=@USERNAME," +
                                                    "ID_ENVIRONMENT = " + idEnvironment.ToString() + ", " +
                                                    "TIMESTAMP=GETDATE() " +
                                               "WHERE ID=" + ID.ToString() + ";";
                        // Success means at least one row matched the ID. If no row with this ID
                        // exists, the result is false, but the trace entry is still saved and the
                        // snapshot is still reset below.
                        bRet = (objCmd.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, ActionLog.UPDATE, objCmd.CommandText, strNotes);
                        }
                        if (bRet)
                        {
                            objCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS WHERE ID=" + this.ID.ToString();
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
                // Runs after both insert and update paths, including an update that matched zero
                // rows. It is skipped only when an exception jumps to the catch.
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
                // Open is called inside the try block. If Open fails, the connection is still
                // Closed and is not closed again.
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
        /// Returns true when all four deletes ran without an exception. Unlike SaveChanges, it
        /// gives no exception message back to the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            Boolean bRet = false;

            SqlConnection objConn = new SqlConnection();
            try
            {
                objConn.ConnectionString = connectionString;
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandType = CommandType.Text;
                objConn.Open();

                // Must run while CHARTS_SERIES still holds this chart's series, because the
                // subquery finds the settings to remove through those series rows. Deleting the
                // series first would leave these settings behind.
                objCmd.CommandText = "DELETE FROM CHARTS_SERIES_SETTINGS WHERE ID_CHART_SERIE IN (SELECT ID FROM CHARTS_SERIES WHERE ID_CHART=" + this.ID.ToString() + ");";
                objCmd.ExecuteNonQuery();

                objCmd.CommandText = "DELETE FROM CHARTS_SERIES WHERE ID_CHART=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                objCmd.CommandText = "DELETE FROM CHARTS_SETTINGS WHERE ID_CHART=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                // The chart row is removed last, after every table that refers to it by ID_CHART.
                objCmd.CommandText = "DELETE FROM CHARTS WHERE ID=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // The trace records only the final DELETE statement, along with every field
                    // value as it stood before removal.
                    SaveTrace(CurrentUsernameEdit, ActionLog.DELETE, objCmd.CommandText, "Removed record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                // Resetting ID to -1 makes a later SaveChanges insert a new row instead of
                // updating the removed one.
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

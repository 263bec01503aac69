/*
 * Maps one USERGROUPS_MEDIA row, which pairs a user group ID with a media ID and adds permission,
 * favourite and read-only values. Each value has a previous_ copy so that changes can be detected.
 * SaveChanges inserts when m_ID is -1, stamping USERNAME from the caller and TIMESTAMP from
 * GETDATE(), and keeps the returned identity. Otherwise it rewrites the row only when
 * GetSaveChangesTraceNotes finds a difference, then resets the baseline through
 * UpdatePreviousValues. Delete removes the row by ID and traces a full snapshot of its values.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    //*******************************************************************************************************************************/
    //*******************************************************************************************************************************/
    //                                                       BIGUserGroupsMediaDB
    //*******************************************************************************************************************************/
    //*******************************************************************************************************************************/
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGUserGroupsMediaDB : BIGAbstractClassDB, IBIGUserGroupsMediaDB
    {
        //ID_USERGROUP, ID_MEDIA, PERMISSION, FAVOURITE, ID
        private int idUserGroup = -1;
        private int idMedia = -1;
        private int favourite = -1;
        private int permission = -1;
        private bool readOnly = false;

        private int previous_idUserGroup = -1;
        private int previous_idMedia = -1;
        private int previous_favourite = -1;
        private int previous_permission = -1;
        private bool previous_readOnly = false;

        /// <summary>
        /// These parent references are only stored and returned by the properties; SaveChanges and
        /// Delete use idUserGroup and idMedia alone.
        /// </summary>
        private IBIGUserGroupDB userGroup; //PARENT
        private IBIGMediaDB media; //PARENT

        //Properties
        public int IDUserGroup { get { return idUserGroup; } set { idUserGroup = value; } }
        public int IDMedia { get { return idMedia; } set { idMedia = value; } }
        public int Favourite { get { return favourite; } set { favourite = value; } }
        public int Permission { get { return permission; } set { permission = value; } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }

        //PARENT
        public IBIGUserGroupDB UserGroup { get { return userGroup; } set { userGroup = value; } }
        public IBIGMediaDB Media { get { return media; } set { media = value; } }

        //CLASS METHODS
        public BIGUserGroupsMediaDB()
        {
        }

        /// <summary>
        /// Passes the connection string and trace flag to the base, where SaveChanges and Delete
        /// read them back as connectionString and traceActive.
        /// </summary>
        public BIGUserGroupsMediaDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Also shares the logger by reference; catch blocks below log only when bigLogger is not
        /// null.
        /// </summary>
        public BIGUserGroupsMediaDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Set tracking values to last saved value
        /// </summary>
        public override void UpdatePreviousValues()
        {
            //iduser, idmedia, permission, favourite, readonly
            previous_favourite = favourite;
            previous_idMedia = idMedia;
            previous_idUserGroup = idUserGroup;
            previous_permission = permission;
            previous_readOnly = readOnly;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // The base override compares against the baseline only. Passing true instead reports
            // every field whether or not it changed, which the insert and delete traces use to
            // record a full snapshot.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Returns an empty string when bTraceAll is false and no field differs. An exception while
        /// building the note is logged and swallowed, and whatever text was built so far is
        /// returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNote = "";
            try
            {
                // Example: bTraceAll is false and only permission goes from 1 to 2, so only the
                // PERMISSION block adds an entry.
                if (bTraceAll || (previous_favourite != favourite))
                {
                    AddDifferenceToTraceNote("FAVOURITE", previous_favourite, favourite, ref traceNote);
                }
                if (bTraceAll || (previous_idMedia != idMedia))
                {
                    AddDifferenceToTraceNote("IDMEDIA", previous_idMedia, idMedia, ref traceNote);
                }
                if (bTraceAll || (previous_idUserGroup != idUserGroup))
                {
                    AddDifferenceToTraceNote("IDUSER", previous_idUserGroup, idUserGroup, ref traceNote);
                }
                if (bTraceAll || (previous_permission != permission))
                {
                    AddDifferenceToTraceNote("PERMISSION", previous_permission, permission, ref traceNote);
                }
                if (bTraceAll || (previous_readOnly != readOnly))
                {
                    AddDifferenceToTraceNote("READONLY", previous_readOnly, readOnly, ref traceNote);
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return traceNote;
        }
        protected override void SetTraceDetails()
        {
            // Fills the inherited trace fields; DBAssociatedTable matches the table the SQL below
            // writes to.
            this.traceArea = BIG.Static.Enum.BlackBox.Area.SecurityManager;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.UsergroupsMedia;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.Undefined;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            this.DBAssociatedTable = "USERGROUPS_MEDIA";
        }
        protected override string GetTraceKeywords()
        {
            // Keywords join both IDs with a comma, e.g. group 3 and media 7 give "3,7".
            return idUserGroup.ToString() + "," + idMedia.ToString();
        }
        //SaveChanges is an update command: save the instance variables to the database
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bCommandResult = false;
            SqlConnection bigConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                bigConnection.ConnectionString = connectionString;
                SqlCommand bigCommand = new SqlCommand();
                bigCommand.Connection = bigConnection;
                bigCommand.CommandType = CommandType.Text;
                bigConnection.Open();

                // An m_ID of -1 means the row has not been stored yet; any other value is updated
                // by that ID.
                if (m_ID == -1) //new
                {
                    //ID_USERGROUP, ID_MEDIA, PERMISSION, FAVOURITE, ID
                    bigCommand.CommandText = "SET NOCOUNT ON; INSERT INTO USERGROUPS_MEDIA (ID_USERGROUP, ID_MEDIA, PERMISSION, FAVOURITE, USERNAME, TIMESTAMP, READONLY)" +
                    "VALUES(" + idUserGroup.ToString() + "," +
                                idMedia.ToString() + "," +
                                permission.ToString() + "," +
                                favourite.ToString() + "," +
                                "@USERNAME," +
                                " GETDATE(), " +
                                "'" + Conversion.GetBitFromBoolean(readOnly).ToString() + "') " +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The editing username is the only parameterized value, and a null name is
                    // stored as an empty string.
                    bigCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    //Execute query and Get newly generated ID.
                    m_ID = Convert.ToInt32(bigCommand.ExecuteScalar());
                    // The inherited usernameEdit is set only after ExecuteScalar has returned the
                    // new ID, so a failed insert leaves it unchanged.
                    usernameEdit = CurrentUsernameEdit;
                    bCommandResult = true;

                    // This trace runs before UpdatePreviousValues, so its full snapshot pairs the
                    // old baseline values with the values just inserted.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.AddRecord, bigCommand.CommandText, "New record ID = " + m_ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else //Existing: will be updated only changed values
                {
                    // An empty note means nothing changed. The UPDATE is then skipped and the call
                    // still returns true.
                    string s = GetSaveChangesTraceNotes();
                    if (s.Length > 0)
                    {
                        // All columns are rewritten once any field differs, and USERNAME and
                        // TIMESTAMP are refreshed with them.
                        bigCommand.CommandText = "UPDATE USERGROUPS_MEDIA SET " +
                            " ID_USERGROUP =" + idUserGroup.ToString() + "," +
                            " ID_MEDIA =" + idMedia.ToString() + "," +
                            " PERMISSION =" + permission.ToString() + "," +
                            " FAVOURITE =" + favourite.ToString() + "," +
                            " READONLY ='" + Conversion.GetBitFromBoolean(readOnly).ToString() + "'," +
                            " USERNAME = @USERNAME," +
                            " [TIMESTAMP] = GETDATE()" +
                        " WHERE ID=" + ID.ToString() + ";";
                        bigCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        // Zero affected rows yields false. The trace is still written, and the
                        // baseline is still refreshed further down.
                        bCommandResult = bigCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.SaveRecord, bigCommand.CommandText, s);
                        if (bCommandResult)
                        {
                            // usernameEdit changes only when the update actually matched a row.
                            usernameEdit = CurrentUsernameEdit;
                            bCommandResult = true;
                        }
                    }
                    else
                        bCommandResult = true;

                }
                // Reached on every non-throwing path. When an exception occurs this is skipped, so
                // the same differences are found again on a retry.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logs the failure at info level when a logger exists, hands its message back
                // through ExceptionMessage and returns false.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bCommandResult = false;
            }
            finally
            {
                // Always runs, closing the connection only if it is not already closed.
                if (bigConnection != null)
                    if (bigConnection.State != ConnectionState.Closed)
                        bigConnection.Close();
            }
            return bCommandResult;
        }

        /// <summary>
        /// Deletes by m_ID without checking how many rows went, so a missing row still returns
        /// true. Failures are logged but not reported back to the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bCommandResult = false;
            SqlConnection bigConnection = new SqlConnection();

            try
            {
                bigConnection.ConnectionString = connectionString;
                SqlCommand bigCommand = new SqlCommand();
                bigCommand.Connection = bigConnection;
                bigCommand.CommandType = CommandType.Text;
                bigConnection.Open();

                bigCommand.CommandText = "DELETE FROM [USERGROUPS_MEDIA] WHERE [ID]=" + m_ID.ToString();
                bigCommand.ExecuteNonQuery();
                // The full snapshot records the removed row's values before m_ID is cleared.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.RemoveRecord, bigCommand.CommandText, "Removed record ID = " + m_ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                // With m_ID back at -1, a later SaveChanges on this object would insert these
                // values as a new row.
                m_ID = -1;
                bCommandResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "Delete", ex.Message);
                bCommandResult = false;
            }
            finally
            {
                if (bigConnection != null)
                    if (bigConnection.State != ConnectionState.Closed)
                        bigConnection.Close();
            }
            return bCommandResult;
        }
    }
}

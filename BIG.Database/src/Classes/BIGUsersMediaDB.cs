/*
 * Maps one USERS_MEDIA row, which pairs a user ID with a media ID along with permission, favourite
 * and read-only values. Each value has a previous_ copy captured at the last save. SaveChanges
 * inserts when m_ID is -1, filling USERNAME from the caller and TIMESTAMP from GETDATE(), and
 * keeps the returned identity. Otherwise it rewrites the row only when GetSaveChangesTraceNotes
 * reports a difference, and then resets the baseline through UpdatePreviousValues. Delete removes
 * the row by ID and traces a full snapshot of its values.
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
    //                                                       BIGUsersMedia
    //*******************************************************************************************************************************/
    //*******************************************************************************************************************************/
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGUsersMediaDB : BIGAbstractClassDB, IBIGUsersMediaDB
    {
        //ID_USER, ID_MEDIA, PERMISSION, FAVOURITE, ID
        private int idUser = -1;
        private int idMedia = -1;
        private int favourite = -1;
        private int permission = -1;

        private bool readOnly = false;

        private int previous_idUser = -1;
        private int previous_idMedia = -1;
        private int previous_favourite = -1;
        private int previous_permission = -1;
        private bool previous_readOnly = false;

        /// <summary>
        /// These parent references are only held for callers; persistence uses idUser and idMedia
        /// alone.
        /// </summary>
        private IBIGUserDB user; //PARENT
        private IBIGMediaDB media; //PARENT

        //Properties
        public int IDUser { get { return idUser; } set { idUser = value; } }
        public int IDMedia { get { return idMedia; } set { idMedia = value; } }
        public int Favourite { get { return favourite; } set { favourite = value; } }
        public int Permission { get { return permission; } set { permission = value; } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }

        //PARENT
        public IBIGUserDB User { get { return user; } set { user = value; } }
        public IBIGMediaDB Media { get { return media; } set { media = value; } }

        //CLASS METHODS
        public BIGUsersMediaDB()
        {
        }

        /// <summary>
        /// Passes the connection string and trace flag to the base; SaveChanges and Delete read
        /// them back as connectionString and traceActive.
        /// </summary>
        public BIGUsersMediaDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Also shares the logger by reference, and catch blocks log only when bigLogger is not
        /// null.
        /// </summary>
        public BIGUsersMediaDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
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
            previous_idUser = idUser;
            previous_permission = permission;
            previous_readOnly = readOnly;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // Compares against the baseline only. Passing true to the overload instead lists every
            // field, which the insert and delete traces use.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Returns an empty string when bTraceAll is false and nothing differs. A failure while
        /// building the note is logged and swallowed, and the partial note is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNote = "";
            try
            {
                // Example: bTraceAll is false and only readOnly flips from false to true, so just
                // the READONLY block adds an entry.
                if (bTraceAll || (previous_favourite != favourite))
                {
                    AddDifferenceToTraceNote("FAVOURITE", previous_favourite, favourite, ref traceNote);
                }
                if (bTraceAll || (previous_idMedia != idMedia))
                {
                    AddDifferenceToTraceNote("IDMEDIA", previous_idMedia, idMedia, ref traceNote);
                }
                if (bTraceAll || (previous_idUser != idUser))
                {
                    AddDifferenceToTraceNote("IDUSER", previous_idUser, idUser, ref traceNote);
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
            // Fills the inherited trace fields; DBAssociatedTable names the same table the SQL
            // below uses.
            this.traceArea = BIG.Static.Enum.BlackBox.Area.SecurityManager;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.UsersMedia;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.Undefined;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            this.DBAssociatedTable = "USERS_MEDIA";
        }
        protected override string GetTraceKeywords()
        {
            // Keywords join both IDs with a comma, e.g. user 12 and media 5 give "12,5".
            return idUser.ToString() + "," + idMedia.ToString();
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

                // An m_ID of -1 marks an unsaved object; any other value is treated as an existing
                // row and updated by that ID.
                if (m_ID == -1) //new
                {
                    //ID_USER, ID_MEDIA, PERMISSION, FAVOURITE, ID
                    bigCommand.CommandText = "SET NOCOUNT ON; INSERT INTO USERS_MEDIA (ID_USER, ID_MEDIA, PERMISSION, FAVOURITE, USERNAME, TIMESTAMP, READONLY)" +
                    "VALUES(" + idUser.ToString() + "," +
                                idMedia.ToString() + "," +
                                permission.ToString() + "," +
                                favourite.ToString() + "," +
                                "@USERNAME," +
                                " GETDATE(), " +
                                "'" + Conversion.GetBitFromBoolean(readOnly).ToString() + "') " +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Only the editing username travels as a parameter; a null name is stored as
                    // an empty string.
                    bigCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    //Execute query and Get newly generated ID.
                    m_ID = Convert.ToInt32(bigCommand.ExecuteScalar());
                    // usernameEdit is set only once the insert has produced an ID.
                    usernameEdit = CurrentUsernameEdit;
                    bCommandResult = true;

                    // Traced before UpdatePreviousValues runs, so the snapshot shows the old
                    // baseline next to the inserted values.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.AddRecord, bigCommand.CommandText, "New record ID = " + m_ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else //Existing: will be updated only changed values
                {
                    // An empty note means no tracked field changed. The UPDATE is then skipped and
                    // true is returned.
                    string s = GetSaveChangesTraceNotes();
                    if (s.Length > 0)
                    {
                        // Any difference rewrites all columns and refreshes USERNAME and TIMESTAMP
                        // as well.
                        bigCommand.CommandText = "UPDATE USERS_MEDIA SET " +
                            " ID_USER =" + idUser.ToString() + "," +
                            " ID_MEDIA =" + idMedia.ToString() + "," +
                            " PERMISSION =" + permission.ToString() + "," +
                            " FAVOURITE =" + favourite.ToString() + "," +
                            " READONLY ='" + Conversion.GetBitFromBoolean(readOnly).ToString() + "'," +
                            " USERNAME = @USERNAME," +
                            " [TIMESTAMP] = GETDATE()" +
                        " WHERE ID=" + ID.ToString() + ";";
                        bigCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        // False when no row matched ID. The trace is still written in that case,
                        // and the baseline is still refreshed below.
                        bCommandResult = bigCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.SaveRecord, bigCommand.CommandText, s);
                        if (bCommandResult)
                        {
                            // usernameEdit moves to the new editor only when a row was actually
                            // updated.
                            usernameEdit = CurrentUsernameEdit;
                            bCommandResult = true;
                        }
                    }
                    else
                        bCommandResult = true;

                }
                // Skipped when an exception is thrown, so unsaved differences stay visible to the
                // next attempt.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logs at info level if a logger exists, returns the message through
                // ExceptionMessage and makes the result false.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bCommandResult = false;
            }
            finally
            {
                // Runs on every path, closing the connection unless it is already closed.
                if (bigConnection != null)
                    if (bigConnection.State != ConnectionState.Closed)
                        bigConnection.Close();
            }
            return bCommandResult;
        }

        /// <summary>
        /// Deletes by m_ID without checking the affected row count, so a missing row still gives
        /// true. Errors are logged but not returned to the caller.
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

                bigCommand.CommandText = "DELETE FROM [USERS_MEDIA] WHERE [ID]=" + m_ID.ToString();
                bigCommand.ExecuteNonQuery();
                // The removed row's values are traced in full before m_ID is cleared.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.RemoveRecord, bigCommand.CommandText, "Removed record ID = " + m_ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                // m_ID returns to -1, so a later SaveChanges on this object inserts a new row.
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

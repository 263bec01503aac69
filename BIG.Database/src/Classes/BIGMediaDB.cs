/*
 * Maps a media record, made of a kind, a description and eight free-text properties, to the MEDIA
 * table, and saves, deletes and traces it through the base class. UpdatePreviousValues snapshots
 * the ten tracked values. GetSaveChangesTraceNotes(bool) either compares them with the snapshot or
 * lists them all, and SaveChanges uses the comparison to decide whether an UPDATE is needed.
 * AddTextParameters supplies the same parameters to both INSERT and UPDATE, so both statements
 * must keep using its parameter names. Delete first clears rows in three link tables that refer to
 * the media ID, then removes the MEDIA row itself.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMediaDB : BIGAbstractClassDB, IBIGMediaDB
    {
        #region Private Fields

        /// <summary>
        /// Kind is written to SQL as its underlying integer through ((int)kind). Renumbering the
        /// enum members would change the values stored and read.
        /// </summary>
        private Static.Enum.MediaKind kind;

        /// <summary>
        /// Empty strings are the defaults. AddTextParameters also maps null to empty text, so these
        /// fields never reach the database as null.
        /// </summary>
        private string property_1 = "";
        private string property_2 = "";
        private string property_3 = "";
        private string property_4 = "";
        private string property_5 = "";
        private string property_6 = "";
        private string property_7 = "";
        private string property_8 = "";
        private string description = "";

        //The values in here are used to Trace an action
        private Static.Enum.MediaKind previous_kind;

        private string previous_property_1 = "";
        private string previous_property_2 = "";
        private string previous_property_3 = "";
        private string previous_property_4 = "";
        private string previous_property_5 = "";
        private string previous_property_6 = "";
        private string previous_property_7 = "";
        private string previous_property_8 = "";
        private string previous_description = "";

        #endregion Private Fields

        #region Public Constructors

        public BIGMediaDB()
        {
        }

        public BIGMediaDB(String DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGMediaDB(ref Logger BIGLogger, String DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public Static.Enum.MediaKind Kind { get => kind; set => kind = value; }
        public string Description { get => description; set => description = value; }
        public string Property_1 { get => property_1; set => property_1 = value; }
        public string Property_2 { get => property_2; set => property_2 = value; }
        public string Property_3 { get => property_3; set => property_3 = value; }
        public string Property_4 { get => property_4; set => property_4 = value; }
        public string Property_5 { get => property_5; set => property_5 = value; }
        public string Property_6 { get => property_6; set => property_6 = value; }
        public string Property_7 { get => property_7; set => property_7 = value; }
        public string Property_8 { get => property_8; set => property_8 = value; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Copies the ten tracked values into the previous_* fields. Property_2 is read through its
        /// getter, which returns the same field. SaveChanges calls this after every path that does
        /// not throw, including an update that matched no row.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_kind = this.kind;
            previous_description = this.description;
            previous_property_1 = property_1;
            previous_property_2 = Property_2;
            previous_property_3 = property_3;
            previous_property_4 = property_4;
            previous_property_5 = property_5;
            previous_property_6 = property_6;
            previous_property_7 = property_7;
            previous_property_8 = property_8;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// This is the form SaveChanges uses to decide on an UPDATE; it reports only fields that
        /// changed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll false, a field is appended only when it differs from its snapshot. With
        /// true, all ten are appended, which is how the insert and delete traces record the full
        /// content. Example: after a snapshot, changing only Description gives a single DESCRIPTION
        /// entry, so the UPDATE runs; changing nothing gives an empty note and no UPDATE.
        /// Exceptions are logged and swallowed, and whatever text was built before the failure is
        /// returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string result = "";
            try
            {
                if (bTraceAll || previous_kind != kind)
                {
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref result);
                }

                if (bTraceAll || previous_description != description)
                {
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref result);
                }

                if (bTraceAll || previous_property_1 != property_1)
                {
                    AddDifferenceToTraceNote("PROPERTY_1", previous_property_1, property_1, ref result);
                }

                if (bTraceAll || previous_property_2 != property_2)
                {
                    AddDifferenceToTraceNote("PROPERTY_2", previous_property_2, property_2, ref result);
                }

                if (bTraceAll || previous_property_3 != property_3)
                {
                    AddDifferenceToTraceNote("PROPERTY_3", previous_property_3, property_3, ref result);
                }

                if (bTraceAll || previous_property_4 != property_4)
                {
                    AddDifferenceToTraceNote("PROPERTY_4", previous_property_4, property_4, ref result);
                }

                if (bTraceAll || previous_property_5 != property_5)
                {
                    AddDifferenceToTraceNote("PROPERTY_5", previous_property_5, property_5, ref result);
                }

                if (bTraceAll || previous_property_6 != property_6)
                {
                    AddDifferenceToTraceNote("PROPERTY_6", previous_property_6, property_6, ref result);
                }

                if (bTraceAll || previous_property_7 != property_7)
                {
                    AddDifferenceToTraceNote("PROPERTY_7", previous_property_7, property_7, ref result);
                }

                if (bTraceAll || previous_property_8 != property_8)
                {
                    AddDifferenceToTraceNote("PROPERTY_8", previous_property_8, property_8, ref result);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sets the area, section and category values that the base trace attaches to every record
        /// written for this class.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BIG_CLIENT;
            traceSection = Static.Enum.BlackBox.Section.ADMIN_MEDIA;
            traceCategory = Static.Enum.BlackBox.Category.NOT_APPLICABLE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.UNKNOWN;
            TableName = "MEDIA_RELATIONS";
        }

        /// <summary>
        /// Joins the enum name of Kind and the description with a comma and a space. The leading ""
        /// makes the expression a string concatenation from the start.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return "" + this.Kind.ToString() + ", " + this.Description;
        }

        /// <summary>
        /// Opens a new connection for each call and closes it in finally. Returns true for a
        /// completed insert, for an update that matched a row, and when nothing changed. Exceptions
        /// are logged, stored in ExceptionMessage and turned into false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retRes = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();
                // ID -1 marks an object not yet stored. The INSERT sets ID from SCOPE_IDENTITY, so
                // the next save on this object updates that row.
                if (ID == -1)
                {
                    // Kind is inlined as its integer, and the text values and username are
                    // parameters added by AddTextParameters. SET NOCOUNT ON plus the trailing
                    // SELECT let ExecuteScalar return the new identity. The TIMESTAMP column is
                    // filled from the server clock.
                    cmd.CommandText = @"SET NOCOUNT ON; INSERT INTO MEDIA (KIND, DESCRIPTION, PROPERTY_1, PROPERTY_2, PROPERTY_3, PROPERTY_4, PROPERTY_5, PROPERTY_6, PROPERTY_7, PROPERTY_8, USERNAME, [TIMESTAMP])" +
                                      "VALUES(" + ((int)this.kind).ToString() + ", @DESCRIPTION, @PROPERTY_1"
                                                + ", @PROPERTY_2, @PROPERTY_3, @PROPERTY_4"
                                                + ", @PROPERTY_5, @PROPERTY_6, @PROPERTY_7"
                                                + ", @PROPERTY_8, @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    AddTextParameters(cmd, CurrentUsernameEdit);

                    ID = Convert.ToInt32(cmd.ExecuteScalar());
                    // The base usernameEdit records who saved last. It is set only after
                    // ExecuteScalar has returned without throwing.
                    base.usernameEdit = CurrentUsernameEdit;

                    retRes = true;

                    // The insert trace lists every field through GetSaveChangesTraceNotes(true).
                    // Before the snapshot is refreshed it holds defaults or older values, so a
                    // plain diff could leave out fields that happen to match them.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                }
                else
                {
                    // An empty note means no tracked field changed. The UPDATE is then skipped and
                    // the call still reports success.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE MEDIA SET  KIND =" + ((int)this.kind).ToString() + ", DESCRIPTION = @DESCRIPTION, PROPERTY_1 = @PROPERTY_1"
                                                                                                                 + ", PROPERTY_2 = @PROPERTY_2, PROPERTY_3 = @PROPERTY_3"
                                                                                                                 + ", PROPERTY_4 = @PROPERTY_4, PROPERTY_5 = @PROPERTY_5"
                                                                                                                 + ", PROPERTY_6 = @PROPERTY_6, PROPERTY_7 = @PROPERTY_7"
                                                                                                                 + ", PROPERTY_8 = @PROPERTY_8, USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() "
                                         + "WHERE ID=" + ID.ToString() + ";";
                        AddTextParameters(cmd, CurrentUsernameEdit);

                        // This is true only when the UPDATE matched at least one row with this ID.
                        retRes = (cmd.ExecuteNonQuery() > 0);

                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);

                        if (retRes)
                        {
                            base.usernameEdit = CurrentUsernameEdit;
                            retRes = true;
                        }
                    }
                    else
                    {
                        retRes = true;
                    }

                }

                // Refreshes the snapshot even when the update matched no row, so later notes
                // compare against the values just sent.
                UpdatePreviousValues();
                return retRes;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
        }

        private void AddTextParameters(SqlCommand cmd, string CurrentUsernameEdit)
        {
            cmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_1", property_1 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_2", property_2 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_3", property_3 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_4", property_4 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_5", property_5 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_6", property_6 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_7", property_7 ?? "");
            cmd.Parameters.AddWithValue("@PROPERTY_8", property_8 ?? "");
            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
        }

        /// <summary>
        /// Removes link rows in MEDIA_RELATIONS, USERGROUPS_MEDIA and USERS_MEDIA before the MEDIA
        /// row, so references to the ID are cleared first. The four statements reuse one command
        /// and connection, and the affected counts are not checked. Any exception is logged and
        /// returns false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                cmd.CommandText = "DELETE FROM [MEDIA_RELATIONS] WHERE [ID_Media]=" + ID.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM [USERGROUPS_MEDIA] WHERE [ID_Media]=" + ID.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM [USERS_MEDIA] WHERE [ID_Media]=" + ID.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM [MEDIA] WHERE ID=" + ID.ToString();
                cmd.ExecuteNonQuery();

                // By this point cmd.CommandText holds only the last DELETE, so that is the
                // statement the trace records. The note lists every field because the object still
                // holds the deleted record's values.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Resetting ID makes a later SaveChanges on this object insert a new row.
                ID = -1;

                res = true;

                return res;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                res = false;
                return res;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
        }

        #endregion Protected Methods
    }
}

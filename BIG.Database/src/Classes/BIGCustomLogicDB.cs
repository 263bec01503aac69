/*
 * Represents one row of the CUSTOM_LOGICS table and writes it back through a direct SqlConnection,
 * using the connection string, logger, trace flag, ID and trace helpers from BIGAbstractClassDB.
 * Each column value has a previous_* copy. UpdatePreviousValues copies the current values into
 * those copies, and GetSaveChangesTraceNotes compares the two sets to describe what changed.
 * SaveChanges inserts when ID is -1 and reads the new identity into ID; otherwise it updates only
 * if that description is non-empty. Delete removes the row by ID and sets ID to -1.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using System.Runtime.InteropServices;
using BIG.Static;
using System.Data;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCustomLogicDB : BIGAbstractClassDB, IBIGCustomLogicDB
    {
        private int kind = 0;
        private string name = "";
        private string config = "";
        private bool active = true;
        private bool updated = false;
        private bool deleted = false;

        /// <summary>
        /// The previous_* fields start with the same defaults as the live fields, so a freshly
        /// built object reports no changes until a property is set.
        /// </summary>
        private int previous_kind = 0;
        private string previous_name = "";
        private string previous_config = "";
        private bool previous_active = true;
        private bool previous_updated = false;
        private bool previous_deleted = false;

        public int Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind = value;
            }
        }
        /// <summary>
        /// Declared with new rather than override, so a call through a base-class reference does
        /// not reach this property.
        /// </summary>
        public new string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Name and Config pass through Conversion.DelphiValueToString; Kind and the three
                // flags are stored as given.
                this.name = Conversion.DelphiValueToString(value);
            }
        }
        public string Config
        {
            get
            {
                return this.config;
            }
            set
            {
                this.config = Conversion.DelphiValueToString(value);
            }
        }
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                this.active = value;
            }
        }
        public bool Updated
        {
            get
            {
                return this.updated;
            }
            set
            {
                this.updated = value;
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

        //=========================================================================================================
        public BIGCustomLogicDB() : base()
        {
        }
        //=========================================================================================================
        public BIGCustomLogicDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }
        //=========================================================================================================
        public BIGCustomLogicDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        //=========================================================================================================
        public override void UpdatePreviousValues()
        {
            // Must also run after a row is loaded, not only after saving. Otherwise the previous_*
            // copies still hold the starting defaults, and SaveChanges on an existing row compares
            // against those instead of the stored values.
            this.previous_kind = this.kind;
            this.previous_name = this.name;
            this.previous_config = this.config;
            this.previous_active = this.active;
            this.previous_updated = this.updated;
            this.previous_deleted = this.deleted;
        }
        //=========================================================================================================
        protected override string GetSaveChangesTraceNotes()
        {
            // This parameterless override, which SaveChanges uses, reports only the fields that
            // differ. The insert and delete traces call the overload with true to list every
            // field.
            return GetSaveChangesTraceNotes(false);
        }
        //=========================================================================================================
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Each check appends the field name, old value and new value through
            // AddDifferenceToTraceNote. With bTraceAll false and only Config changed, only Config
            // is added. With nothing changed the result is an empty string, which SaveChanges
            // treats as nothing to update.
            string sTraceNote = "";
            try
            {
                if (bTraceAll || previous_kind != this.kind)
                {
                    AddDifferenceToTraceNote("Kind", previous_kind, this.kind, ref sTraceNote);
                }
                if (bTraceAll || previous_name != this.name)
                {
                    AddDifferenceToTraceNote("Name", previous_name, this.name, ref sTraceNote);
                }
                if (bTraceAll || previous_config != this.config)
                {
                    AddDifferenceToTraceNote("Config", previous_config, this.config, ref sTraceNote);
                }
                if (bTraceAll || previous_active != this.active)
                {
                    AddDifferenceToTraceNote("Active", previous_active, this.active, ref sTraceNote);
                }
                if (bTraceAll || previous_updated != this.updated)
                {
                    AddDifferenceToTraceNote("Updated", previous_updated, this.updated, ref sTraceNote);
                }
                if (bTraceAll || previous_deleted != this.deleted)
                {
                    AddDifferenceToTraceNote("Deleted", previous_deleted, this.deleted, ref sTraceNote);
                }
            }
            catch (Exception EX)
            {
                // The exception is logged when a logger exists and is not rethrown. Whatever text
                // was built before the failure is still returned.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", EX.Message);
            }
            return sTraceNote;
        }
        //=========================================================================================================
        protected override void SetTraceDetails()
        {
            // Fills the base-class trace fields: area, section, category, subcategory, and the
            // table name CUSTOM_LOGICS.
            traceArea = Static.Enum.BlackBox.Area.BIGSUITE;
            traceSection = Static.Enum.BlackBox.Section.CUSTOM_LOGIC;
            traceCategory = Static.Enum.BlackBox.Category.NONE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.NONE;
            tableName = "CUSTOM_LOGICS";
        }
        //=========================================================================================================
        protected override string GetTraceKeywords()
        {
            // The record's name is returned as the keyword for its traces.
            return name;
        }
        //=========================================================================================================
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bReturn = false;
            // A new connection is made for each call and closed in the finally block on every
            // path.
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();
                // Name, Config and the username are sent as parameters, with null replaced by an
                // empty string. Kind and the three flags are written into the SQL text as an int
                // and as the bit values from Conversion.GetBitFromBoolean.
                cmd.Parameters.AddWithValue("@Name", name ?? "");
                cmd.Parameters.AddWithValue("@Config", config ?? "");
                cmd.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");
                // Only -1 selects the insert path; any other value, including 0, is treated as an
                // existing row to update.
                if (ID == -1)
                {
                    // Insert
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_LOGICS(Kind,Name,Config,Active,Updated,Deleted,USERNAME,[TIMESTAMP]) VALUES(" +
                                      kind.ToString() + ",@Name,@Config," +
                                      Conversion.GetBitFromBoolean(active).ToString() + "," +
                                      Conversion.GetBitFromBoolean(updated).ToString() + "," +
                                      Conversion.GetBitFromBoolean(deleted).ToString() + ",@Username, GETDATE()) " +
                                      "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The batch ends with SELECT SCOPE_IDENTITY(), and SET NOCOUNT ON suppresses
                    // the insert's row-count message, so ExecuteScalar returns the new identity.
                    // Convert.ToInt32 turns that into the new ID.
                    ID = Convert.ToInt32(cmd.ExecuteScalar());
                    bReturn = true;
                    // The insert trace passes true, so it lists every field, not just the changed
                    // ones.
                    if (traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + ID + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // Update
                    string sTraceProperties = GetSaveChangesTraceNotes();
                    // The UPDATE runs only when at least one field differs from its previous_*
                    // copy. With no differences the method reports success without touching the
                    // database or writing a trace.
                    if (sTraceProperties.Length > 0)
                    {
                        cmd.CommandText = "UPDATE CUSTOM_LOGICS SET Kind=" + kind + ", Name=@Name, Config=@Config,Active=" + Conversion.GetBitFromBoolean(active).ToString() + ",Updated=" + Conversion.GetBitFromBoolean(updated).ToString() + ",Deleted=" + Conversion.GetBitFromBoolean(deleted).ToString() + ", USERNAME = @Username, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // Success means at least one row matched the ID; if no row matches, the
                        // result is false, but the previous_* values are still refreshed
                        // afterwards.
                        bReturn = cmd.ExecuteNonQuery() > 0;

                        if (traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, sTraceProperties);
                    }
                    else
                    {
                        bReturn = true;
                    }
                }
                // Update the "previous_*" variables
                UpdatePreviousValues();
            }
            catch (Exception EX)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", EX.Message);
                // The message reaches the caller through ExceptionMessage. Because the exception
                // skips UpdatePreviousValues, the next call sees the same differences again.
                ExceptionMessage = EX.Message;
                bReturn = false;
            }
            finally
            {
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return bReturn;
        }
        //=========================================================================================================
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bReturn = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();
                // Deletes by ID alone. The affected row count is ignored, so the method returns
                // true whenever the statement runs, including when ID is -1 and no row matches.
                cmd.CommandText = "DELETE FROM CUSTOM_LOGICS WHERE ID=" + ID.ToString();
                cmd.ExecuteNonQuery();
                // The trace is written before ID is reset, so it records the removed ID and every
                // field value.
                if (traceActive) this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + ID + " " + GetSaveChangesTraceNotes(true));

                // With ID back at -1, the next SaveChanges takes the insert path. The field values
                // and previous_* copies are left as they were.
                this.ID = -1;
                bReturn = true;
            }
            catch (Exception EX)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", EX.Message);
                // Unlike SaveChanges, Delete has no out message; a failure is only logged and
                // reported as false.
                bReturn = false;
            }
            finally
            {
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return bReturn;
        }
    }
}

using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class that contains all properties and methods to work with CUSTOM MACROS database table
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGCustomMacroDB : BIGAbstractClassDB, IBIGCustomMacroDB
    {
        /// <summary>
        /// The linked macro whose ID is written to ID_MACRO; it must be set before SaveChanges,
        /// since the insert and update read _base.ID directly.
        /// </summary>
        IBIGMacroDB _base;
        /// <summary>
        /// Compared by reference, not by ID, so assigning a different object with the same ID still
        /// counts as a change and forces an update.
        /// </summary>
        private IBIGMacroDB previous__base;
        public IBIGMacroDB Base { get => _base; set => _base = value; }

        private string customName = "";
        /// <summary>
        /// Incoming values pass through DelphiValueToString, so the stored text may differ from
        /// what the caller assigned; change detection compares the converted value.
        /// </summary>
        public string CustomName { get => customName; set => customName = BIG.Static.Conversion.DelphiValueToString(value); }

        private string customDescription = "";
        public string CustomDescription { get => customDescription; set => customDescription = BIG.Static.Conversion.DelphiValueToString(value); }

        //Previous values
        private string previous_customName = "";
        /// <summary>
        /// These snapshots are what GetSaveChangesTraceNotes compares against; they start empty, so
        /// a freshly built object reports every non-empty field as changed.
        /// </summary>
        private string previous_customDescription = "";
        #region " Constructors "
        public BIGCustomMacroDB() : base() { }

        /// <summary>
        /// Constructor requires a Connection String to connect with the database
        /// </summary>
        /// <param name="DBConnectionString">String connection</param>
        /// <param name="TraceActive">Param to indicate if we want to trace changes made in this method</param>
        public BIGCustomMacroDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// Constructor requires a Connection String to connect with the database
        /// </summary>
        /// <param name="DBConnectionString">String connection</param>
        /// <param name="TraceActive">param to indicate If we want to trace the changes or not</param>
        public BIGCustomMacroDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        /// <summary>
        /// Copy the current property values to the previous values properties
        /// </summary>
        public override void UpdatePreviousValues()
        {
            //Properties
            previous__base = _base;
            // Called after every successful save, so the next SaveChanges only sees edits made
            // since then.
            previous_customName = customName;
            previous_customDescription = customDescription;
        }

        /// <summary>
        /// Determines the properties that had their current values modified, and assemble trace text with old and new values
        /// </summary>
        /// <returns>Multi-line string with the trace text</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // An empty result from this overload is what tells SaveChanges to skip the UPDATE
            // entirely.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Determines the properties that had their current values modified, and assemble trace text with old and new values
        /// </summary>
        /// <param name="bTraceAll">Indicate if I need to include ALL property values</param>
        /// <returns>Multi-line string with the trace text</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string SaveChangesTraceNotes = "";

            try
            {
                // With bTraceAll set, every field is written to the note even when unchanged,
                // giving a full snapshot for inserts and deletes.
                if (bTraceAll || previous__base != _base)
                {
                    AddDifferenceToTraceNote("ID_MACRO", previous__base, _base, ref SaveChangesTraceNotes);
                }
                if (bTraceAll || previous_customName != customName)
                {
                    AddDifferenceToTraceNote("CUSTOM_NAME", previous_customName, customName, ref SaveChangesTraceNotes);
                }
                if (bTraceAll || previous_customDescription != customDescription)
                {
                    AddDifferenceToTraceNote("CUSTOM_DESCRIPTION", previous_customDescription, customDescription, ref SaveChangesTraceNotes);
                }
            }
            catch (Exception Ex)
            {
                // Errors while building the note are only logged; the caller gets whatever text
                // was assembled so far, possibly empty, which SaveChanges then reads as "nothing
                // changed".
                if (bigLogger != null)
                {
                    bigLogger.Log(99,
                        this.GetType().Name, MethodInfo.GetCurrentMethod().Name, Ex.Message);
                }
            }
            return SaveChangesTraceNotes;
        }

        /// <summary>
        /// Establish the values to be logged in the Trace object when a trace is requested
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.CONFIGURATION;
            traceSection = BIG.Static.Enum.BlackBox.Section.SHARED;
            traceCategory = BIG.Static.Enum.BlackBox.Category.UNDEFINED;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.UNDEFINED;
            tableTrace = "CUSTOM_MACROS";
        }

        /// <summary>
        /// Get Trace Keywords value
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Keywords joined with a pipe, for example "Start|Runs at boot" for name "Start" and
            // description "Runs at boot".
            return customName + "|" + customDescription;
        }

        /// <summary>
        /// Saves changes to the database, executing an insert or an update
        /// </summary>
        /// <param name="CurrentUsernameEdit">Username that makes the change</param>
        /// <param name="ExceptionMessage">OPTIONAL Returns as text any exception that could be raised</param>
        /// <returns>True PF the insertion or update were successful</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRes = true;
            SqlConnection cn = new SqlConnection();
            ExceptionMessage = "";


            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = System.Data.CommandType.Text;
                cn.Open();

                // An id of -1 marks a record not yet in the table; any other value is treated as
                // an existing row to update.
                if (id == -1)
                {
                    // NOCOUNT stops the insert's row count from coming back ahead of the SELECT,
                    // so ExecuteScalar returns the new identity value.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_MACROS(ID_MACRO, CUSTOM_NAME, CUSTOM_DESCRIPTION, TIMESTAMP, USERNAME) VALUES ("
                        + _base.ID.ToString() + ", @CUSTOM_NAME, @CUSTOM_DESCRIPTION, getdate(), @USERNAME) SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@CUSTOM_NAME", customName);
                    cmd.Parameters.AddWithValue("@CUSTOM_DESCRIPTION", customDescription);
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // SCOPE_IDENTITY comes back as a decimal; Convert.ToInt32 narrows it, and the
                    // new id is kept so later saves take the update path.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    //Trace new record
                    if (traceActive)
                    {
                        // The full field list is traced here because the snapshots still hold the
                        // values from before the insert.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText,
                            "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // This must run before UpdatePreviousValues, which would otherwise erase the
                    // differences it reports.
                    string sSaveTraceText = GetSaveChangesTraceNotes();
                    if (sSaveTraceText.Length > 0)
                    {
                        cmd.CommandText = "UPDATE CUSTOM_MACROS SET ID_MACRO=" + _base.ID.ToString() + ", CUSTOM_NAME=@CUSTOM_NAME, CUSTOM_DESCRIPTION=@CUSTOM_DESCRIPTION"
                                            + ", TIMESTAMP=getdate(), USERNAME=@USERNAME WHERE ID=" + id.ToString() + ";";
                        cmd.Parameters.AddWithValue("@CUSTOM_NAME", customName);
                        cmd.Parameters.AddWithValue("@CUSTOM_DESCRIPTION", customDescription);
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        // Zero affected rows means no row has this id, and the save is reported as
                        // failed even though no exception was raised.
                        bRes = (cmd.ExecuteNonQuery() > 0);

                        //Trace changes
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, sSaveTraceText);
                        }
                    }
                    else
                    {
                        // No field changed, so no database write is made and the save still counts
                        // as successful.
                        bRes = true;
                    }
                }
                // Reached only when no exception was thrown; after a failure the snapshots keep
                // their old values so the same changes are found on the next attempt.
                UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99,
                        this.GetType().Name, MethodInfo.GetCurrentMethod().Name, Ex.Message);
                }
                // The out message is set only on failure and stays empty on success.
                ExceptionMessage = Ex.Message;
                bRes = false;
            }
            finally
            {
                if (cn != null)
                {
                    if (cn.State != System.Data.ConnectionState.Closed)
                    {
                        cn.Close();
                    }
                }
            }
            
            return bRes;
        }
        
        /// <summary>
        /// Deletes the current record
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlConnection cn = new SqlConnection();

            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = System.Data.CommandType.Text;
                cn.Open();
                // Detail rows are removed first because they refer to this macro through
                // ID_CUSTOM_MACRO; deleting the parent first could be rejected by a foreign key.
                cmd.CommandText = "DELETE FROM CUSTOM_MACRO_DETAILS WHERE ID_CUSTOM_MACRO=" + id.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM CUSTOM_MACROS WHERE ID=" + id.ToString();
                // The two deletes run without a transaction, so a failure here leaves the details
                // already gone.
                cmd.ExecuteNonQuery();


                if (traceActive)
                {
                    // CommandText now holds only the second statement, so the trace records the
                    // CUSTOM_MACROS delete and not the detail delete.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmd.CommandText,
                        "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting to -1 means a later SaveChanges on this object inserts a new row
                // instead of updating the deleted one.
                id = -1;
                // True even when no row matched the id, since the affected-row count is not
                // checked.
                bRes = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99,
                        this.GetType().Name, MethodInfo.GetCurrentMethod().Name, Ex.Message);
                }
                bRes = false;
            }
            finally
            {
                if (cn != null)
                {
                    if (cn.State != System.Data.ConnectionState.Closed)
                    {
                        cn.Close();
                    }
                }
            }

            return bRes;
        }
    }
}

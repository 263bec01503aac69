using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class that contains all properties and methods to work with CUSTOM MACRO DETAILS database table
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGCustomMacroDetailDB : BIGAbstractClassDB, IBIGCustomMacroDetailDB
    {
        /// <summary>
        /// Parent macro ID written to ID_CUSTOM_MACRO; -1 until the caller sets it.
        /// </summary>
        public int ID_CustomMacro { get => idCustomMacro; set => idCustomMacro = value; }

        public int ID_MacroDetail { get => idMacroDetail; set => idMacroDetail = value; }

        private string customName = "";
        public string CustomName { get => customName; set => customName = BIG.Static.Conversion.DelphiValueToString(value); }

        /// <summary>
        /// Defaults to -1; saving without setting it sends -1 as the parent macro ID.
        /// </summary>
        private int idCustomMacro = -1;

        private int idMacroDetail = -1;

        private string _value = "";
        public string Value { get => _value; set => _value = BIG.Static.Conversion.DelphiValueToString(value); }

        //Previous values
        private string previous_customName = "";
        /// <summary>
        /// Snapshots used for change detection; the ID snapshots start at -1 to match the field
        /// defaults, so untouched IDs are not reported as changed.
        /// </summary>
        private int previous_idCustomMacro = -1;
        private int previous_idMacroDetail = -1;
        private string previous__value = "";
        #region " Constructors "
        public BIGCustomMacroDetailDB() : base() { }

        /// <summary>
        /// Constructor requires a Connection String to connect with the database
        /// </summary>
        /// <param name="DBConnectionString">String connection</param>
        /// <param name="TraceActive">Param to indicate if we want to trace changes made in this method</param>
        public BIGCustomMacroDetailDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// Constructor requires a Connection String to connect with the database
        /// </summary>
        /// <param name="DBConnectionString">String connection</param>
        /// <param name="TraceActive">param to indicate If we want to trace the changes or not</param>
        public BIGCustomMacroDetailDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        /// <summary>
        /// Copy the current property values to the previous values properties
        /// </summary>
        public override void UpdatePreviousValues()
        {
            //Properties
            previous_customName = customName;
            // Called after each successful save so only later edits are reported as changes.
            previous_idCustomMacro = idCustomMacro;
            previous_idMacroDetail = idMacroDetail;
            previous__value = _value;
        }

        /// <summary>
        /// Determines the properties that had their current values modified, and assemble trace text with old and new values
        /// </summary>
        /// <returns>Multi-line string with the trace text</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // An empty result makes SaveChanges skip the UPDATE.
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
                // With bTraceAll, every field is included whether or not it changed, as needed for
                // insert and delete traces.
                if (bTraceAll || previous_customName != customName)
                {
                    AddDifferenceToTraceNote("CUSTOM_NAME", previous_customName, customName, ref SaveChangesTraceNotes);
                }
                if (bTraceAll || previous_idCustomMacro != idCustomMacro)
                {
                    AddDifferenceToTraceNote("ID_CUSTOM_MACRO", previous_idCustomMacro, idCustomMacro, ref SaveChangesTraceNotes);
                }
                if (bTraceAll || previous_idMacroDetail != idMacroDetail)
                {
                    AddDifferenceToTraceNote("ID_MACRODETAIL", previous_idMacroDetail, idMacroDetail, ref SaveChangesTraceNotes);
                }
                if (bTraceAll || previous__value != _value)
                {
                    AddDifferenceToTraceNote("VALUE", previous__value, _value, ref SaveChangesTraceNotes);
                }
            }
            catch (Exception Ex)
            {
                // A failure here is only logged and can return a partial or empty note, which
                // SaveChanges treats as "no changes".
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
            tableTrace = "CUSTOM_MACRO_DETAILS";
        }

        /// <summary>
        /// Get Trace Keywords value
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Only the custom name is used as the keyword; the value is not included.
            return customName;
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

                // -1 means the row does not exist yet and must be inserted.
                if (id == -1)
                {
                    // NOCOUNT keeps the insert's row count from displacing the SELECT result, so
                    // ExecuteScalar gets the identity.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_MACRO_DETAILS(ID_CUSTOM_MACRO, CUSTOM_NAME, ID_MACRODETAIL, VALUE, TIMESTAMP, USERNAME) VALUES ("
                        + idCustomMacro.ToString() + ", @CUSTOM_NAME, "
                        + idMacroDetail .ToString()+ ", @VALUE, getdate(), @USERNAME) SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@CUSTOM_NAME", customName);
                    cmd.Parameters.AddWithValue("@VALUE", _value);
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // The decimal identity is narrowed to int and stored so the next save updates
                    // this row.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    //Trace new record
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText,
                            "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // Read before UpdatePreviousValues resets the snapshots.
                    string sSaveTraceText = GetSaveChangesTraceNotes();
                    if (sSaveTraceText.Length > 0)
                    {
                        cmd.CommandText = "UPDATE CUSTOM_MACRO_DETAILS SET ID_CUSTOM_MACRO=" + idCustomMacro.ToString() + ", CUSTOM_NAME=@CUSTOM_NAME"
                                            + ", ID_MACRODETAIL=" + idMacroDetail.ToString() + ", VALUE=@VALUE"
                                            + ", TIMESTAMP=getdate(), USERNAME=@USERNAME WHERE ID=" + id.ToString() + ";";
                        cmd.Parameters.AddWithValue("@CUSTOM_NAME", customName);
                        cmd.Parameters.AddWithValue("@VALUE", _value);
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        // Zero affected rows, meaning no row with this id, counts as failure with
                        // no exception message.
                        bRes = (cmd.ExecuteNonQuery() > 0);

                        //Trace changes
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, sSaveTraceText);
                        }
                    }
                    else
                    {
                        // Nothing changed, so nothing is written and the save still reports
                        // success.
                        bRes = true;
                    }
                }
                // Skipped on exception, so unsaved edits are still seen as changes on retry.
                UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99,
                        this.GetType().Name, MethodInfo.GetCurrentMethod().Name, Ex.Message);
                }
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
                // Only this single detail row is removed; the parent macro row stays.
                cmd.CommandText = "DELETE FROM CUSTOM_MACRO_DETAILS WHERE ID=" + id.ToString();
                cmd.ExecuteNonQuery();
                

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmd.CommandText,
                        "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // After deletion the object reverts to the new-record state, so saving again
                // inserts a fresh row.
                id = -1;
                // Success is reported even if no row had this id, since the affected count is
                // ignored.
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

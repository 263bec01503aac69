/*
 * Keeps one master-function default value in memory and writes it to MASTERFUNCTION_DEFAULTS,
 * reading back the server timestamp and recording the editing user after each write. SaveChanges
 * inserts when fi is -1. Otherwise it updates, but only when GetSaveChangesTraceNotes reports a
 * difference from the snapshot taken by UpdatePreviousValues. The UPDATE is conditioned on the
 * timestamp last read, so it changes the row only if TIMESTAMP still holds that value. Delete
 * removes the row and sets fi back to -1.
 */
namespace BIG.Database.Classes
{
    using BIG.Shared.Classes;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Enum = BIG.Static.Enum;

    public class BIGMasterFunctionDefaultDB : BIGAbstractClassDB
    {
        private int idMasterFunction = -1;
        public int IDMasterFunction
        {
            get { return idMasterFunction; }
            set { idMasterFunction = value; }
        }
        private string name = "";
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }
        private string defaultValue = "";
        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// These start equal to the live fields' defaults, so a new object reports no differences
        /// until a property changes.
        /// </summary>
        int previous_idMasterFunction = -1;
        string previous_name = "";
        string previous_defaultValue = "";

        public BIGMasterFunctionDefaultDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) :
            base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override void UpdatePreviousValues()
        {
            previous_idMasterFunction = idMasterFunction;
            previous_name = name;
            previous_defaultValue = defaultValue;
        }

        /// <summary>
        /// SaveChanges also uses the note's length as its dirty check. Changing only DefaultValue
        /// gives a non-empty note and triggers the UPDATE, while an unchanged object skips the
        /// database and still counts as a success.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string TraceNote = "";
            if (previous_idMasterFunction != idMasterFunction)
                AddDifferenceToTraceNote("ID_MASTERFUNCTION", previous_idMasterFunction, idMasterFunction, ref TraceNote);
            if (previous_name != name)
                AddDifferenceToTraceNote("NAME", previous_name, name, ref TraceNote);
            if (previous_defaultValue != defaultValue)
                AddDifferenceToTraceNote("DEFAULTVALUE", previous_defaultValue, defaultValue, ref TraceNote);

            return TraceNote;
        }    

        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.General;
            traceSection = Enum.BlackBox.Section.General;
            traceCategory = Enum.BlackBox.Category.General;
            traceSubCategory = Enum.BlackBox.SubCategory.General;
            fj = "MASTERFUNCTION_DEFAULTS";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool success = true;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();
                // Only exactly -1 selects the insert; any other value, 0 included, takes the
                // update path.
                if (fi == -1)
                {
                    // Text values go through parameters, with null replaced by "". The new row's
                    // identity comes back through ExecuteScalar from SCOPE_IDENTITY().
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MASTERFUNCTION_DEFAULTS(ID_MASTERFUNCTION,NAME,DEFAULTVALUE,USERNAME,TIMESTAMP)" +
                        "VALUES(" + idMasterFunction.ToString() + ",@NAME,@DEFAULTVALUE,@USERNAME,GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@NAME", name ?? "");
                    cmd.Parameters.AddWithValue("@DEFAULTVALUE", defaultValue ?? "");
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    fi = System.Convert.ToInt32(cmd.ExecuteScalar());
                    // Reads back the GETDATE() value the server stored, so the next update's
                    // TIMESTAMP condition compares against what the row holds.
                    cmd.CommandText = "SELECT TIMESTAMP FROM MASTERFUNCTION_DEFAULTS WHERE ID=" + fi.ToString();
                    timeStamp = System.Convert.ToDateTime(cmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    success = true;
                }
                else
                {
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // The UPDATE matches only while TIMESTAMP still equals the value last
                        // read, or is NULL when TimeStamp is DateTime.MinValue. If the row changed
                        // since then, no row matches and success is false.
                        string sTimeStampStr = "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(TimeStamp);
                        if (TimeStamp == DateTime.MinValue) sTimeStampStr = "TIMESTAMP IS NULL";
                        cmd.CommandText = "UPDATE MASTERFUNCTION_DEFAULTS SET ID_MASTERFUNCTION=" + idMasterFunction.ToString() +
                            ", NAME=@NAME, DEFAULTVALUE=@DEFAULTVALUE, USERNAME=@USERNAME,TIMESTAMP=GETDATE() WHERE " +
                            sTimeStampStr + " AND ID=" + fi.ToString() + ";";
                        cmd.Parameters.AddWithValue("@NAME", name ?? "");
                        cmd.Parameters.AddWithValue("@DEFAULTVALUE", defaultValue ?? "");
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        success = cmd.ExecuteNonQuery() > 0;

                        if (success)
                        {
                            // Refreshes the stored timestamp after a successful update, so a
                            // second save from this object still passes the TIMESTAMP condition.
                            cmd.CommandText = "SELECT TIMESTAMP FROM MASTERFUNCTION_DEFAULTS WHERE ID = " + ID.ToString();
                            timeStamp = System.Convert.ToDateTime(cmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            success = true;
                        }
                    }
                    else
                        success = true;
                }
                // Runs only when the save succeeded, so a failed concurrency check leaves the
                // edits pending for the next save.
                if (success)
                    UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged with code 99 and returned through ExceptionMessage, and the
                // snapshot is left unchanged.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                success = false;
            }
            finally
            {
                if ((cn != null) && (cn.State != ConnectionState.Closed))
                    cn.Close();
            }
            return success;
        }

        /// <summary>
        /// Returns true whenever the DELETE runs without an exception, even if no row matched.
        /// Unlike SaveChanges, it checks no timestamp.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool success = false;
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();

                cmd.CommandText = "DELETE FROM MASTERFUNCTION_DEFAULTS WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                // Reset so a later SaveChanges inserts a new row instead of updating the deleted
                // one.
                fi = -1;

                success = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                success = false;
            }
            finally
            {
                if ((cn != null) && (cn.State != ConnectionState.Closed))
                    cn.Close();
            }
            return success;
        }
    }
}

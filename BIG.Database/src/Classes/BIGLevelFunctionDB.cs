/*
 * Stores one row of the LEVELS_FUNCTIONS table, which links an ID_LEVEL to an ID_FUNCTION, on top
 * of the BIGAbstractClassDB base. Callers set IDLevel and IDFunction and then call SaveChanges.
 * SaveChanges inserts when fi is -1; otherwise it sends an UPDATE only if GetSaveChangesTraceNotes
 * finds a field that differs from the previous_ snapshot. After a successful insert or update,
 * UpdatePreviousValues copies the current values into that snapshot, so the next comparison starts
 * from what was last written. Delete removes the row matched by fi and sets fi back to -1, so a
 * later SaveChanges on the same object inserts again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class BIGLevelFunctionDB
    /// 
    /// Description:    BIG database class LEVELS_FUNCTIONS
    /// 
    /// </summary>
    public class BIGLevelFunctionDB : BIGAbstractClassDB
    {
        /// <summary>
        /// Formatted straight into the INSERT and UPDATE SQL text; it stays -1 until a caller sets
        /// it.
        /// </summary>
        public int IDLevel
        {
            get { return idLevel; }
            set { idLevel = value; }
        }

        public int IDFunction
        {
            get { return idFunction; }
            set { idFunction = value; }
        }

        // Class variables
        private int idLevel = -1;
        /// <summary>
        /// Live value compared against previous_idFunction; like idLevel it starts at -1.
        /// </summary>
        private int idFunction = -1;

        // Previous values (used to make the trace)
        private int previous_idLevel = -1;
        /// <summary>
        /// Both snapshot fields start at -1, the same as the live fields, so a new object reports
        /// no difference until a caller sets a value.
        /// </summary>
        private int previous_idFunction = -1;

        #region Constructors/Destructors

        /// <summary>
        /// Passes the logger, connection string and trace flag straight to the base and sets
        /// nothing else, so both ids stay -1 here.
        /// </summary>
        public BIGLevelFunctionDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            
        }

        #endregion

        /// <summary>
        /// Makes the current values the baseline for change detection; SaveChanges calls this only
        /// after its database step succeeds, and callers can also call it because it is public.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idLevel = idLevel;
            previous_idFunction = idFunction;
        }

        /// <summary>
        /// An empty result means no field differs from its snapshot, and SaveChanges uses that to
        /// skip the UPDATE. Example: previous_idLevel 2 and idLevel 3 with idFunction unchanged
        /// adds only an ID_LEVEL entry.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string traceNotes = "";

            if (previous_idLevel != idLevel) { AddDifferenceToTraceNote("ID_LEVEL", previous_idLevel, idLevel, ref traceNotes); }
            if (previous_idFunction != idFunction) { AddDifferenceToTraceNote("ID_FUNCTION", previous_idFunction, idFunction, ref traceNotes); }

            return traceNotes;
        }

        /// <summary>
        /// Sets the trace classification and the fj value to LEVELS_FUNCTIONS for this record type.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.ADMIN;
            traceSection = BIG.Static.Enum.BlackBox.Section.ADMIN_LEVELS_CREATE;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ADMIN;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NOT_SPECIFIED;

            fj = "LEVELS_FUNCTIONS";
        }

        /// <summary>
        /// Returns true after an insert, after an UPDATE that matched at least one row, or when
        /// nothing changed. Any exception is logged, its message is returned through
        /// ExceptionMessage and the result is false; the connection is closed in finally either
        /// way.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = false;
            // Create connection
            SqlConnection myConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                // Only the username goes in as a parameter, and null becomes an empty string; both
                // ids are formatted into the SQL text.
                myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                myConnection.Open();

                // fi of -1 selects the INSERT path; any other value selects the UPDATE path.
                if (fi == -1)
                {
                    // The trailing SELECT SCOPE_IDENTITY() returns the identity created by this
                    // INSERT in the same batch, and ExecuteScalar reads it into fi.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO LEVELS_FUNCTIONS(ID_LEVEL, ID_FUNCTION, USERNAME, [TIMESTAMP]) VALUES(" + idLevel.ToString() + ", " + idFunction.ToString() + ", @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(myCommand.ExecuteScalar());
                    if (traceActive)
                    {
                        // The notes are built before the snapshot refresh, so they list every
                        // field that differs from the snapshot; on a new object these are the
                        // fields set away from -1.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, myCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes());
                    }
                    usernameEdit = CurrentUsernameEdit;
                    retVal = true;
                }
                else
                {
                    // Empty notes mean nothing changed since the last save or baseline, so no SQL
                    // is sent.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        myCommand.CommandText = "UPDATE LEVELS_FUNCTIONS SET ID_LEVEL=" + idLevel.ToString() + ", ID_FUNCTION=" + idFunction.ToString() + ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // True only when the WHERE matched at least one row; a row that no longer
                        // exists gives false without an exception.
                        retVal = myCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                        {
                            // Called again before the snapshot refresh, so it returns the same
                            // notes that triggered this UPDATE.
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, myCommand.CommandText, GetSaveChangesTraceNotes());
                        }
                    }
                    else
                    {
                        // No update need cause nothing change
                        retVal = true;
                    }
                }

                // Update the values of private variables used to trace log
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The snapshot refresh is skipped on failure, so the next attempt sees the same
                // differences.
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", ex.Message); }
                ExceptionMessage = ex.Message;
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            // Return execution code
            return retVal;
        }

        /// <summary>
        /// Deletes by fi and ignores the affected-row count, so it returns true even when no row
        /// matched. Exceptions are logged and give false; unlike SaveChanges, there is no message
        /// out parameter.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool retVal = false;
            // Create connection
            SqlConnection myConnection = new SqlConnection();

            try
            {
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                myCommand.CommandText = "DELETE FROM LEVELS_FUNCTIONS WHERE ID=" + fi.ToString();
                myCommand.ExecuteNonQuery();

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed record ID = " + fi.ToString());
                }

                // Reset only after the DELETE and the trace succeed, so a later SaveChanges takes
                // the INSERT path.
                fi = -1;
                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            // Return execution code
            return retVal;
        }

    } // Final Class
} // Final Namespace

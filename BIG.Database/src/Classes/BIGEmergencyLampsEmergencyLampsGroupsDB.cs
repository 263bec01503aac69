/*
 * Keeps one lamp-to-group link row of EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS in step with two
 * integer fields. SaveChanges inserts when fi is -1 and stores the returned identity in fi.
 * Otherwise it asks GetSaveChangesTraceNotes for differences against the previous_ baseline and
 * sends an UPDATE only when that text is non-empty. After a save that throws nothing,
 * UpdatePreviousValues moves the baseline to the current IDs. Delete removes the row matched by fi
 * and sets fi to -1 so the next save inserts. SaveChanges and Delete each open their own
 * connection and close it in finally.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Link row joining one emergency lamp to one lamp group in
    /// EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS. Both IDs default to -1 and are written as given.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGEmergencyLampsEmergencyLampsGroupsDB : BIGAbstractClassDB, IBIGEmergencyLampEmergencyLampGroupDB
    {

        #region Private variables
        private int idEmergencyLamp = -1;
        private int idEmergencyLampGroup = -1;
       
        /// <summary>
        /// The baseline starts at -1, like the current values. If the IDs are set from a stored row
        /// without calling UpdatePreviousValues, the baseline stays at -1. An update of IDs 12 and
        /// 3 would then list both fields as changed and rewrite the row.
        /// </summary>
        private int previous_idEmergencyLamp = -1;
        private int previous_idEmergencyLampGroup = -1;

        #endregion Private variables

        #region Public variables

        public int IdEmergencyLamp { get { return idEmergencyLamp; } set { idEmergencyLamp = value; } }
        public int IdEmergencyLampGroup { get { return idEmergencyLampGroup; } set { idEmergencyLampGroup = value; } }

        /// <summary>
        /// Public setters let a caller set the baseline directly, which changes whether the next
        /// SaveChanges sees any differences.
        /// </summary>
        public int Previous_IdEmergencyLamp { get { return previous_idEmergencyLamp; } set { previous_idEmergencyLamp = value; } }
        public int Previous_IdEmergencyLampGroup { get { return previous_idEmergencyLampGroup; } set { previous_idEmergencyLampGroup = value; } }
        #endregion Public variables

        #region Constructors
        public BIGEmergencyLampsEmergencyLampsGroupsDB() : base()
        {

        }

        public BIGEmergencyLampsEmergencyLampsGroupsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGEmergencyLampsEmergencyLampsGroupsDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion Constructors


        /// <summary>
        /// SaveChanges calls this at the end of every save that throws nothing, including an update
        /// that matched no row.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idEmergencyLamp = idEmergencyLamp;
            previous_idEmergencyLampGroup = idEmergencyLampGroup;

        }

        /// <summary>
        /// Passes false, so only changed IDs are listed. SaveChanges treats a non-empty result as
        /// the sign that an UPDATE is needed and reuses the same text as the trace note.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Empty notes mean both IDs match the last saved values. When bTraceAll is true, both IDs
        /// are listed.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";

            try
            {
                

                // Example: with baseline 12 and 3 and current values 12 and 5, only the second
                // test passes, one note is added, and SaveChanges sends the UPDATE.
                if (bTraceAll == true || this.previous_idEmergencyLamp != idEmergencyLamp) { AddDifferenceToTraceNote("ID_EMERGENCY_LAMP", previous_idEmergencyLamp, idEmergencyLamp, ref notes); }
                // The note label here is ID_EMERGENCY_LAMP_GROUP, while the SQL below writes the
                // column ID_EMERGENCY_LAMPS_GROUP.
                if (bTraceAll == true || this.previous_idEmergencyLampGroup != this.idEmergencyLampGroup) { AddDifferenceToTraceNote("ID_EMERGENCY_LAMP_GROUP", previous_idEmergencyLampGroup, idEmergencyLampGroup, ref notes); }
              
            }
            catch (Exception ex)
            {
                // The notes built before the exception are returned. If none were built,
                // SaveChanges gets an empty string, skips the UPDATE and returns true.
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return notes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = BlackBox.Area.Application;
            this.traceSection = BlackBox.Section.EmergencyLamps;
            this.traceCategory = BlackBox.Category.EmergencyLampsEmergencyLampsGroupsDB;
            this.traceSubCategory = BlackBox.SubCategory.Basic;
            this.fj = "EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS";
        }

        protected override string GetTraceKeywords()
        {
            // Example: lamp 12 in group 3 gives "12|3".
            return this.idEmergencyLamp.ToString()+"|"+this.idEmergencyLampGroup.ToString();
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected a row, or when nothing
        /// changed. Returns false when the update matched no row or anything threw, and
        /// ExceptionMessage is filled only when something threw.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRes = false;
            // Created before the try so that finally can still close it when Open or a command
            // throws.
            SqlConnection connection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                connection.Open();

                if (this.fi == -1)//INSERT
                {
                    // The property is named IdEmergencyLampGroup, but the column is
                    // ID_EMERGENCY_LAMPS_GROUP. SET NOCOUNT ON lets ExecuteScalar return the
                    // SCOPE_IDENTITY of this insert.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS (ID_EMERGENCY_LAMP, ID_EMERGENCY_LAMPS_GROUP) " +
                        " VALUES(" + idEmergencyLamp.ToString() + ", " + idEmergencyLampGroup.ToString()+ "); SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar yields the SCOPE_IDENTITY value selected by the batch, and
                    // Convert.ToInt32 turns it into the int kept in fi.
                    this.fi = Convert.ToInt32(command.ExecuteScalar());

                    if (this.traceActive == true)
                    {
                        // The baseline has not been updated yet, so passing true lists both IDs as
                        // they stood before this insert and as they were inserted.
                        this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Insert, command.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // The edit time and user are set only after a successful insert or an update
                    // that affected rows.
                    this.timeStamp = DateTime.Now;
                    this.usernameEdit = CurrentUsernameEdit;
                    bRes = true;
                }
                else //UPDATE
                {
                    string traceNotes = this.GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0) // if there are differences
                    {
                        // The row is chosen by this.ID, while the insert-or-update decision above
                        // uses fi.
                        command.CommandText = "UPDATE EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS SET " +
                                              "  ID_EMERGENCY_LAMP = " + idEmergencyLamp.ToString() +"," +
                                              " ID_EMERGENCY_LAMPS_GROUP = " + idEmergencyLampGroup.ToString() +
                                              " WHERE ID=" + this.ID.ToString()+";";

                        // With zero rows affected the method returns false, yet the baseline is
                        // still moved to the current IDs after this branch. Retrying the same save
                        // then finds no differences and returns true without sending SQL.
                        bRes = (command.ExecuteNonQuery() > 0);

                        if (this.traceActive == true)
                        {
                            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, command.CommandText, traceNotes);
                        }


                        if (bRes == true)
                        {
                            this.timeStamp = DateTime.Now;
                            this.usernameEdit = CurrentUsernameEdit;
                            bRes = true;
                        }
                    }
                    else
                    {
                        // Nothing changed, so no SQL is sent, and timeStamp and usernameEdit keep
                        // their old values.
                        bRes = true;
                    }
                }

                // Not reached when an exception is thrown, so the unsaved differences stay
                // pending.
                this.UpdatePreviousValues();
                

            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // Closes only when the connection is not already closed, on both the success path
                // and the exception path.
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }

        /// <summary>
        /// Sets fi back to -1 after the delete, so the object will insert again if it is saved.
        /// Returns true whether or not a row matched.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                connection.Open();

                // The WHERE uses fi, not ID. When fi is already -1, the statement still runs and a
                // Delete trace is still written.
                command.CommandText = "DELETE FROM EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS WHERE ID=" + this.fi.ToString();
                command.ExecuteNonQuery();


                if (this.traceActive == true)
                {
                    // Built before fi is reset, so the note carries the removed row's ID.
                    this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, command.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // Only fi is reset. The IDs and the baseline keep the deleted row's values, so
                // saving again inserts the same link as a new row.
                fi = -1;

                bRes = true;
            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                bRes = false;
            }
            finally
            {
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }
    }
}

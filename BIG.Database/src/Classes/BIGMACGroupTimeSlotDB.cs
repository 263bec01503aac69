/*
 * Stores one link between a group and a time slot as a row of MAC_GROUPS_TIME_SLOTS and traces
 * each change. The caller sets IDGroup and IDTimeSlot; SaveChanges inserts when fi is -1 and
 * otherwise updates the row whose ID equals fi, while Delete removes that row. The previous_
 * fields hold the ids from the last save, which limits the trace notes to changed columns and lets
 * an unchanged record skip the UPDATE. Each save or delete ends by calling
 * SharedFunctions.RefreshMACTimeSlotDeviceRelations with the time-slot id and -1 in the device
 * position.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMACGroupTimeSlotDB : BIGAbstractClassDB, IBIGMACGroupTimeSlotDB
    {
        #region Props

        /// <summary>
        /// SaveChanges writes only when both ids are greater than -1; as plain ints they start at
        /// 0.
        /// </summary>
        private int idGroup;
        private int idTimeSlot;

        /// <summary>
        /// Baseline copied by UpdatePreviousValues; compared with the current ids for trace notes
        /// and for the update-or-skip choice, and 0 until the first copy.
        /// </summary>
        private int previous_idGroup;
        private int previous_idTimeSlot;
        public int IDGroup
        {
            get { return idGroup; }
            set { idGroup = value; }
        }
        public int IDTimeSlot
        {
            get { return idTimeSlot; }
            set { idTimeSlot = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor da classe
        /// </summary>
        public BIGMACGroupTimeSlotDB(
        ) : base()
        {
        }

        public BIGMACGroupTimeSlotDB(
            string DBConnectionString,
            bool TraceActive

        )
            : base(DBConnectionString, TraceActive)
        { }

        public BIGMACGroupTimeSlotDB(
            ref BIG.Shared.Classes.Logger BIGLogger,
            string DBConnectionString,
            bool TraceActive
        )
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Called at the end of each valid save, so later diffs are measured against the values
        /// last written.
        /// </summary>
        public override void UpdatePreviousValues(
        )
        {
            previous_idGroup = idGroup;
            previous_idTimeSlot = idTimeSlot;
        }

        /// <summary>
        /// Returns only the changed columns; an empty string tells SaveChanges to skip the UPDATE.
        /// </summary>
        protected override string GetSaveChangesTraceNotes(
        )
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// bTraceAll true lists both columns unconditionally, as used by the insert and delete
        /// traces. An exception is logged and whatever notes were built so far are returned,
        /// possibly empty.
        /// </summary>
        protected string GetSaveChangesTraceNotes(
            bool bTraceAll
        )
        {
            string TraceNotes = "";

            try
            {
                if (bTraceAll || previous_idGroup != idGroup)
                    AddDifferenceToTraceNote("ID_GROUP", previous_idGroup, idGroup, ref TraceNotes);
                if (bTraceAll || previous_idTimeSlot != idTimeSlot)
                    AddDifferenceToTraceNote("ID_TIME_SLOT", previous_idTimeSlot, idTimeSlot, ref TraceNotes);
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
            }

            return TraceNotes;
        }

        /// <summary>
        /// Sets the trace classification and assigns fj the same string as the table used in the
        /// SQL below.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.CLOUD_DATABASE;
            traceSection = BIG.Static.Enum.BlackBox.Section.ANAGRAPHICS;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ANA_DEVICES;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.UNKNOWN;
            fj = "MAC_GROUPS_TIME_SLOTS";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bReturn = false;
            SqlConnection con = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                con.ConnectionString = this.connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;

                con.Open();

                // A negative id skips the SQL, the refresh and the baseline copy; the method then
                // returns false with an empty ExceptionMessage.
                if (idGroup > -1 && idTimeSlot > -1)
                {
                    // fi of -1 means insert; otherwise fi is used as the WHERE ID key of the
                    // update.
                    if (fi == -1)
                    {
                        // SET NOCOUNT ON suppresses the insert's row count so ExecuteScalar
                        // returns SCOPE_IDENTITY() from the SELECT; an inserted ID of 12 makes fi
                        // 12.
                        cmd.CommandText = "SET NOCOUNT ON; " +
                            "INSERT INTO MAC_GROUPS_TIME_SLOTS (ID_GROUP, " +
                              "ID_TIME_SLOT, " +
                              "USERNAME, [TIMESTAMP])" +
                            "VALUES(" +
                            idGroup.ToString() + ", " +
                            idTimeSlot.ToString() + ", " +
                            "@USERNAME, " +
                            "GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                        // Only the username is parameterised; a null username is stored as an
                        // empty string.
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        fi = Convert.ToInt32(cmd.ExecuteScalar());

                        bReturn = true;

                        // Insert trace text is "New record ID = 12 " plus both columns, because
                        // bTraceAll is true.
                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INS, cmd.CommandText,
                                "New record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }
                    else
                    {
                        // Built before any SQL; if neither id differs from its previous value
                        // nothing is written and the save still succeeds.
                        string TraceNotes = this.GetSaveChangesTraceNotes();

                        if (TraceNotes.Length > 0)
                        {
                            cmd.CommandText = "UPDATE MAC_GROUPS_TIME_SLOTS SET " +
                                "ID_TIME_SLOT=" + idTimeSlot.ToString() + ", " +
                                "ID_GROUP=" + idGroup.ToString() + ", " +
                                "USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() " +
                                "WHERE ID=" + fi.ToString() + ";";
                            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                            // Succeeds only when a row with ID equal to fi exists; with zero rows
                            // affected, the refresh and the baseline copy still follow.
                            bReturn = cmd.ExecuteNonQuery() > 0;

                            if (this.traceActive)
                                SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPD, cmd.CommandText, TraceNotes);
                        }
                        else
                        {
                            bReturn = true;
                        }
                    }

                    // Called after an insert, an update or an unchanged save, with -1 for the
                    // device and false as the fourth argument; Delete passes true.
                    SharedFunctions.RefreshMACTimeSlotDeviceRelations(idGroup, idTimeSlot, -1, false, this.connectionString, CurrentUsernameEdit);

                    // Placed last in the try, so an exception leaves the old baseline for the next
                    // diff.
                    this.UpdatePreviousValues();
                }
            }
            catch (Exception Ex)
            {
                // Logs only when a logger exists; ExceptionMessage carries the text back to the
                // caller either way.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", Ex.Message);

                ExceptionMessage = Ex.Message;

                bReturn = false;
            }
            finally
            {
                // Closes the connection on every path, including the negative-id path where it was
                // opened but not used.
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bReturn;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bReturn = false;
            SqlConnection con = new SqlConnection();

            try
            {
                con.ConnectionString = this.connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;

                con.Open();

                // Targets the row only by fi; the affected-row count is not read, so true is
                // returned even if nothing was deleted.
                cmd.CommandText = "DELETE FROM MAC_GROUPS_TIME_SLOTS WHERE ID=" + fi.ToString() + ";";
                cmd.ExecuteNonQuery();

                // This refresh passes true as the fourth argument and an empty username, unlike
                // the one in SaveChanges.
                SharedFunctions.RefreshMACTimeSlotDeviceRelations(idGroup, idTimeSlot, -1, true, this.connectionString, "");

                // The note is built while fi still holds the removed ID, before the reset below.
                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DEL, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // After the reset, a later SaveChanges on this object inserts a new row; the
                // previous_ fields are not touched.
                fi = -1;

                bReturn = true;
            }
            catch (Exception Ex)
            {
                // A failed delete returns only false and keeps fi unchanged.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", Ex.Message);

                bReturn = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bReturn;
        }


        #endregion
    }
}

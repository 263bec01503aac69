/*
 * Stores one link between a group and a device as a row of MAC_GROUPS_DEVICES and writes trace
 * entries for each change. The caller sets IDGroup and IDDevice, then calls SaveChanges, which
 * inserts a row when fi is -1 and otherwise updates the row whose ID equals fi; Delete removes
 * that row. The previous_ fields keep the ids as they were at the last save, so the trace notes
 * list only changed columns and an unchanged record needs no UPDATE. After saving or deleting,
 * SharedFunctions.RefreshMACTimeSlotDeviceRelations is called with the device id and -1 in the
 * time-slot position.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMACGroupDeviceDB : BIGAbstractClassDB, IBIGMACGroupDeviceDB
    {
        #region Props

        /// <summary>
        /// SaveChanges writes only when both ids are greater than -1; as plain ints they start at
        /// 0.
        /// </summary>
        private int idGroup;
        private int idDevice;

        /// <summary>
        /// Baseline taken by UpdatePreviousValues and compared with the current ids to build trace
        /// notes and to decide whether an UPDATE is needed; both stay 0 until the first call.
        /// </summary>
        private int previous_idGroup;
        private int previous_idDevice;
        public int IDGroup
        {
            get { return idGroup; }
            set { idGroup = value; }
        }
        public int IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor da classe
        /// </summary>
        public BIGMACGroupDeviceDB(
        ) : base()
        {
        }

        public BIGMACGroupDeviceDB(
            string DBConnectionString,
            bool TraceActive

        )
            : base(DBConnectionString, TraceActive)
        { }

        public BIGMACGroupDeviceDB(
            ref BIG.Shared.Classes.Logger BIGLogger,
            string DBConnectionString,
            bool TraceActive
        )
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// SaveChanges calls this as its last step, so the next diff starts from the values just
        /// written.
        /// </summary>
        public override void UpdatePreviousValues(
        )
        {
            previous_idGroup = idGroup;
            previous_idDevice = idDevice;
        }

        /// <summary>
        /// Reports only changed columns; SaveChanges treats an empty result as nothing to update.
        /// </summary>
        protected override string GetSaveChangesTraceNotes(
        )
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, both columns are appended whether or not they changed, as the
        /// insert and delete traces require. On an exception the error is logged and the notes
        /// built so far are returned, which may be partial or empty.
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
                if (bTraceAll || previous_idDevice != idDevice)
                    AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref TraceNotes);
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
            }

            return TraceNotes;
        }

        /// <summary>
        /// Fixes the trace classification fields and sets fj to the same string as the table named
        /// in the SQL below.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.CLOUD_DATABASE;
            traceSection = BIG.Static.Enum.BlackBox.Section.ANAGRAPHICS;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ANA_DEVICES;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.UNKNOWN;
            fj = "MAC_GROUPS_DEVICES";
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

                // With a negative id no SQL, refresh or baseline update runs, and the method
                // returns false with an empty ExceptionMessage.
                if (idGroup > -1 && idDevice > -1)
                {
                    // fi of -1 selects the insert; any other value becomes the WHERE ID key of the
                    // update.
                    if (fi == -1)
                    {
                        // SET NOCOUNT ON drops the insert's row count, so ExecuteScalar reads the
                        // SCOPE_IDENTITY() value from the trailing SELECT; a new row with ID 57
                        // sets fi to 57.
                        cmd.CommandText = "SET NOCOUNT ON; " +
                            "INSERT INTO MAC_GROUPS_DEVICES (ID_GROUP, " +
                              "ID_DEVICE, " +
                              "USERNAME, [TIMESTAMP])" +
                            "VALUES(" +
                            idGroup.ToString() + ", " +
                            idDevice.ToString() + ", " +
                            "@USERNAME, " +
                            "GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                        // The username is the only bound parameter; null is sent as an empty
                        // string.
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        fi = Convert.ToInt32(cmd.ExecuteScalar());

                        bReturn = true;

                        // The insert trace reads "New record ID = 57 " followed by both columns,
                        // because bTraceAll is true.
                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INS, cmd.CommandText,
                                "New record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }
                    else
                    {
                        // Computed before any SQL; when both ids equal their previous values the
                        // notes are empty, no UPDATE runs and the save counts as a success.
                        string TraceNotes = this.GetSaveChangesTraceNotes();

                        if (TraceNotes.Length > 0)
                        {
                            cmd.CommandText = "UPDATE MAC_GROUPS_DEVICES SET " +
                                "ID_DEVICE=" + idDevice.ToString() + ", " +
                                "ID_GROUP=" + idGroup.ToString() + ", " +
                                "USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() " +
                                "WHERE ID=" + fi.ToString() + ";";
                            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                            // True only if a row with ID equal to fi was updated; with zero rows
                            // affected the refresh and UpdatePreviousValues below still run.
                            bReturn = cmd.ExecuteNonQuery() > 0;

                            if (this.traceActive)
                                SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPD, cmd.CommandText, TraceNotes);
                        }
                        else
                        {
                            bReturn = true;
                        }
                    }

                    // Runs after an insert, an update or an unchanged save alike, passing -1 for
                    // the time slot and false as the fourth argument, where Delete passes true.
                    SharedFunctions.RefreshMACTimeSlotDeviceRelations(idGroup, -1, idDevice, false, this.connectionString, CurrentUsernameEdit);

                    // Last step in the try, so after an exception the baseline keeps its old
                    // values and the next save diffs against them.
                    this.UpdatePreviousValues();
                }
            }
            catch (Exception Ex)
            {
                // Logging happens only when a logger exists; the caller still receives the message
                // through ExceptionMessage.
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

                // The row is chosen only by fi, and the affected-row count is ignored, so the
                // method returns true even when no row matched.
                cmd.CommandText = "DELETE FROM MAC_GROUPS_DEVICES WHERE ID=" + fi.ToString() + ";";
                cmd.ExecuteNonQuery();

                // Unlike SaveChanges, this call passes true as the fourth argument and an empty
                // username.
                SharedFunctions.RefreshMACTimeSlotDeviceRelations(idGroup, -1, idDevice, true, this.connectionString, "");

                // The note is built before fi is reset, so it still shows the removed ID and both
                // column values.
                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DEL, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // With fi back at -1, a later SaveChanges on this object inserts a new row; the
                // previous_ fields are left as they were.
                fi = -1;

                bReturn = true;
            }
            catch (Exception Ex)
            {
                // Failure is reported only by the false return value, and fi keeps its value.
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

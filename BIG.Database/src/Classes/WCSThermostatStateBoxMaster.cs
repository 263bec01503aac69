/*
 * Maps one row of WCS_THERMOSTAT_STATEBOX_MASTER: visibility, position, size and two owner IDs.
 * Each field has a previous_ copy. UpdatePreviousValues refreshes the copies, and
 * GetSaveChangesTraceNotes compares them with the live fields so SaveChanges can skip an unchanged
 * row. SaveChanges inserts when jv is -1 and keeps the SCOPE_IDENTITY() result in jv; otherwise it
 * updates, writing ID_MASTER_FUNCTION as NULL unless it is positive. Delete removes the row whose
 * ID equals jv and sets jv back to -1.
 */
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The connection string, logger, trace fields, jv and jw are inherited, not declared here;
    /// this class supplies the table-specific SQL and change tracking.
    /// </summary>
    public class WCSThermostatStateBoxMaster : BIGAbstractClassDB
    {
        #region Internal variables

        /// <summary>
        /// Starts at -1 and is written as is; only idMasterFunction gets the NULL mapping.
        /// </summary>
        private int idCustomInterface = -1;
        public int IDCustomInterface { get { return idCustomInterface; } set { idCustomInterface = value; } }

        private bool visible;
        public bool Visible { get { return visible; } set { visible = value; } }

        private int left;
        public int Left { get { return left; } set { left = value; } }

        private int top;
        public int Top { get { return top; } set { top = value; } }

        private int height;
        public int Height { get { return height; } set { height = value; } }

        private int width;
        public int Width { get { return width; } set { width = value; } }

        /// <summary>
        /// Starts at -1. SaveChanges writes any value below 1 as NULL in ID_MASTER_FUNCTION.
        /// </summary>
        private int idMasterFunction = -1;
        public int IDMasterFunction { get { return idMasterFunction; } set { idMasterFunction = value; } }

        #endregion

        #region Previous values

        /// <summary>
        /// Each previous_ default equals its live field's default, so a newly constructed object
        /// reports no differences until a property is set.
        /// </summary>
        private int previous_idCustomInterface = -1;

        private bool previous_visible;

        private int previous_left;

        private int previous_top;

        private int previous_width;

        private int previous_height;

        private int previous_idMasterFunction = -1;

        #endregion

        #region Constructors and destructors

        public WCSThermostatStateBoxMaster()
        {
        }

        public WCSThermostatStateBoxMaster(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is taken by ref and handed to the base. The catch blocks log through
        /// bigLogger only when it is not null.
        /// </summary>
        public WCSThermostatStateBoxMaster(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        /// <summary>
        /// Snapshots all seven saved fields, so the next comparison runs against the state as of
        /// the last successful save.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idCustomInterface = idCustomInterface;
            previous_visible = visible;
            previous_left = left;
            previous_top = top;
            previous_width = width;
            previous_height = height;
            previous_idMasterFunction = idMasterFunction;
        }

        /// <summary>
        /// For each field that differs from its snapshot, passes the column name, the old value and
        /// the new value to AddDifferenceToTraceNote, with Notes passed by ref. With no differences
        /// the helper is never called, "" is returned, and SaveChanges skips the UPDATE. Example:
        /// Visible going from false to true runs only the VISIBLE branch.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string Notes = "";

            if (previous_idCustomInterface != idCustomInterface)
            {
                AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", previous_idCustomInterface, idCustomInterface, ref Notes);
            }
            if (previous_visible != visible)
            {
                AddDifferenceToTraceNote("VISIBLE", previous_visible, visible, ref Notes);
            }
            if (previous_left != left)
            {
                AddDifferenceToTraceNote("LEFT", previous_left, left, ref Notes);
            }
            if (previous_top != top)
            {
                AddDifferenceToTraceNote("TOP", previous_top, top, ref Notes);
            }
            if (previous_width != width)
            {
                AddDifferenceToTraceNote("WIDTH", previous_width, width, ref Notes);
            }
            if (previous_height != height)
            {
                AddDifferenceToTraceNote("HEIGHT", previous_height, height, ref Notes);
            }
            if (previous_idMasterFunction != idMasterFunction)
            {
                AddDifferenceToTraceNote("ID_MASTER_FUNCTION", previous_idMasterFunction, idMasterFunction, ref Notes);
            }

            return Notes;
        }

        /// <summary>
        /// Sets all four trace enums to NA, and sets jw to the same table name the SQL below
        /// targets.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.NA;
            traceSection = BIG.Static.Enum.BlackBox.Section.NA;
            traceCategory = BIG.Static.Enum.BlackBox.Category.NA;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NA;

            jw = "WCS_THERMOSTAT_STATEBOX_MASTER";
        }

        /// <summary>
        /// Forwards to the two-argument overload and discards the exception message, so callers get
        /// only the bool.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit)
        {
            string ExceptionMessage = "";
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected at least one row, or when
        /// nothing changed. Returns false on any exception and puts the exception's message in
        /// ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            // Created before the try so that the finally block can close it, whether Open, the
            // command or the ID conversion throws.
            SqlConnection sc = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                sc.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sc;
                cmd.CommandType = CommandType.Text;
                // Only the username is a SQL parameter, and null becomes an empty string. Every
                // other value is concatenated into the command text.
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                sc.Open();

                // Example: idMasterFunction 7 gives "7", while 0 or -1 gives the SQL literal NULL.
                string strIDmasterFunction = "";
                if (idMasterFunction > 0)
                {
                    strIDmasterFunction = Convert.ToString(idMasterFunction);
                }
                else
                {
                    strIDmasterFunction = "NULL";
                }

                // If jv is -1, the INSERT path runs; any other value takes the UPDATE path.
                if (jv == -1)
                {
                    // SET NOCOUNT ON suppresses the INSERT's row-count message. The trailing
                    // SELECT returns SCOPE_IDENTITY(), the identity value this INSERT generated,
                    // as the scalar. TIMESTAMP comes from GETDATE() on the server.
                    cmd.CommandText =
                        "SET NOCOUNT ON; INSERT INTO" +
                        " WCS_THERMOSTAT_STATEBOX_MASTER" +
                        " ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP])" +
                        " VALUES(" +
                        idCustomInterface.ToString() + "," +
                        BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                        left.ToString() + "," +
                        top.ToString() + "," +
                        width.ToString() + "," +
                        height.ToString() + "," +
                        strIDmasterFunction + "," +
                        "@USERNAME, " +
                        "GETDATE())" + " SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY() comes back as a decimal, so Convert.ToInt32 narrows it
                    // before it is stored in jv.
                    jv = Convert.ToInt32(cmd.ExecuteScalar());
                    result = true;
                }
                else
                {
                    // An existing row is rewritten only when at least one field differs from its
                    // snapshot. Otherwise the call succeeds without sending any SQL.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Rewrites every column and refreshes USERNAME and TIMESTAMP. The row is
                        // matched on the ID property.
                        cmd.CommandText =
                            "UPDATE WCS_THERMOSTAT_STATEBOX_MASTER SET " +
                            "[ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() + "," +
                            "[VISIBLE]=" + BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                            "[LEFT]=" + left.ToString() + "," +
                            "[TOP]=" + top.ToString() + "," +
                            "[WIDTH]=" + width.ToString() + "," +
                            "[HEIGHT]=" + height.ToString() + "," +
                            "[ID_MASTER_FUNCTION]=" + strIDmasterFunction + ", [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE()" +
                            " WHERE ID=" + ID + ";";

                        // If no rows are affected, the result is false, but no exception is
                        // thrown, so UpdatePreviousValues below still runs.
                        result = (cmd.ExecuteNonQuery() > 0);
                    }
                    else
                    {
                        result = true;
                    }
                }

                // Reached only when nothing threw. A failed save therefore keeps the old snapshot,
                // and the next attempt finds the same differences.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logging happens only when bigLogger is set; the message is returned through
                // ExceptionMessage either way.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }

                ExceptionMessage = ex.Message;

                result = false;
            }
            finally
            {
                // The state check skips Close when Open never succeeded.
                if (sc != null && sc.State != ConnectionState.Closed)
                {
                    sc.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the row whose ID equals jv. Returns true whenever the command runs without an
        /// exception, even if it matched no rows. On failure it logs and returns false, and jv is
        /// left unchanged.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sc = new SqlConnection();

            try
            {
                sc.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand { Connection = sc, CommandType = CommandType.Text };

                sc.Open();

                cmd.CommandText = "DELETE FROM WCS_THERMOSTAT_STATEBOX_MASTER WHERE ID=" + jv;
                cmd.ExecuteNonQuery();
                // Setting jv to -1 makes a later SaveChanges on this object take the INSERT path.
                jv = -1;
                result = true;

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                result = false;
            }
            finally
            {
                if (sc != null && sc.State != ConnectionState.Closed)
                {
                    sc.Close();
                }
            }

            return result;
        }
    }
}

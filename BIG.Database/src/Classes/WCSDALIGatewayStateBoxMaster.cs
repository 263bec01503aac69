/*
 * Maps one row of WCS_DALIGATEWAY_STATEBOX_MASTER: visibility, position, size, two owner IDs and a
 * Kind enum, each kept in a field behind a property. Every field has a previous_ twin.
 * UpdatePreviousValues copies the live values into the twins, and GetSaveChangesTraceNotes
 * compares the two sets so SaveChanges can skip an unchanged row. SaveChanges inserts when jv is
 * -1 and stores the SCOPE_IDENTITY() result in jv; otherwise it updates, and on success it
 * refreshes the twins. Delete removes the row whose ID equals jv and then sets jv back to -1, so
 * the next SaveChanges inserts again.
 */
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The connection string, logger, trace fields, jv and jw are not declared here, so they come
    /// from BIGAbstractClassDB or its ancestors; this class overrides its members with
    /// table-specific SQL and change tracking.
    /// </summary>
    public class WCSDALIGatewayStateBoxMaster : BIGAbstractClassDB
    {
        #region Internal variables
        /// <summary>
        /// Starts at -1 and is written into the row exactly as held; this class does not turn -1
        /// into NULL.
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
        /// Starts at -1 and is concatenated into the SQL unchanged, so -1 is stored as -1. The
        /// other two state-box classes in this document write values below 1 as NULL instead.
        /// </summary>
        private int idMasterFunction = -1;
        public int IDMasterFunction { get { return idMasterFunction; } set { idMasterFunction = value; } }

        /// <summary>
        /// Saved in the KIND column as the enum's integer value through an (int) cast. Starts as
        /// States_NA.
        /// </summary>
        private BIG.Static.Enum.WCSStateBoxKind kind = BIG.Static.Enum.WCSStateBoxKind.States_NA;
        public BIG.Static.Enum.WCSStateBoxKind Kind { get { return kind; } set { kind = value; } }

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

        private BIG.Static.Enum.WCSStateBoxKind previous_kind = BIG.Static.Enum.WCSStateBoxKind.States_NA;

        #endregion

        #region Constructors and destructors

        public WCSDALIGatewayStateBoxMaster()
        {
        }

        public WCSDALIGatewayStateBoxMaster(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is taken by ref and handed to the base. The catch blocks below log through
        /// bigLogger only when it is not null.
        /// </summary>
        public WCSDALIGatewayStateBoxMaster(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        /// <summary>
        /// Snapshots all eight tracked fields, so the next GetSaveChangesTraceNotes compares
        /// against this state. SaveChanges calls it after a successful insert, after an update, or
        /// when no update was needed.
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
            previous_kind = kind;
        }

        /// <summary>
        /// For each field that differs from its snapshot, passes the column name, the old value and
        /// the new value to AddDifferenceToTraceNote, with Notes passed by ref. When no field
        /// differs, the helper is never called and "" is returned; SaveChanges reads that as "no
        /// UPDATE needed". Example: if only Left moved from 10 to 25, only the LEFT branch runs.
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
            if (previous_kind != kind)
            {
                AddDifferenceToTraceNote("KIND", previous_kind, kind, ref Notes);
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

            jw = "WCS_DALIGATEWAY_STATEBOX_MASTER";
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
                // Only the username goes in as a SQL parameter, and null becomes an empty string.
                // Every other value is concatenated into the command text.
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                sc.Open();

                // If jv is -1, the INSERT path runs; any other value takes the UPDATE path.
                if (jv == -1)
                {
                    // SET NOCOUNT ON suppresses the INSERT's row-count message. The trailing
                    // SELECT returns SCOPE_IDENTITY(), the identity value this INSERT generated,
                    // as the scalar. TIMESTAMP comes from the server clock through GETDATE().
                    cmd.CommandText =
                        "SET NOCOUNT ON; INSERT INTO" +
                        " WCS_DALIGATEWAY_STATEBOX_MASTER" +
                        " ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP], KIND)" +
                        " VALUES(" +
                        idCustomInterface.ToString() + "," +
                        BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                        left.ToString() + "," +
                        top.ToString() + "," +
                        width.ToString() + "," +
                        height.ToString() + "," +
                        idMasterFunction + "," +
                        "@USERNAME, " +
                        "GETDATE()," + (int)this.kind + ")" + " SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY() comes back as a decimal, so Convert.ToInt32 narrows it
                    // before it is stored in jv.
                    jv = Convert.ToInt32(cmd.ExecuteScalar());
                    result = true;
                }
                else
                {
                    // An existing row is rewritten only when at least one tracked field differs
                    // from its snapshot. Otherwise the call succeeds without sending any SQL.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Rewrites every column, not just the changed ones, and refreshes USERNAME
                        // and TIMESTAMP. The row is matched on the ID property.
                        cmd.CommandText =
                            "UPDATE WCS_DALIGATEWAY_STATEBOX_MASTER SET " +
                            "[ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() + "," +
                            "[VISIBLE]=" + BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                            "[LEFT]=" + left.ToString() + "," +
                            "[TOP]=" + top.ToString() + "," +
                            "[WIDTH]=" + width.ToString() + "," +
                            "[HEIGHT]=" + height.ToString() + "," +
                            "[ID_MASTER_FUNCTION]=" + idMasterFunction + ", [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), KIND = " + (int)this.kind +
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

                cmd.CommandText = "DELETE FROM WCS_DALIGATEWAY_STATEBOX_MASTER WHERE ID=" + jv;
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

/*
 * Stores one master function as a row of MASTER_FUNCTIONS using the BIGAbstractClassDB pattern.
 * Property setters fill fields, UpdatePreviousValues snapshots them, and GetSaveChangesTraceNotes
 * compares the two to decide whether an update is needed. SaveChanges inserts when fi is -1 and
 * otherwise updates under an optimistic check on TIMESTAMP, rereading the timestamp after success;
 * the default function and toolbar flag are then written by a separate parameterized statement.
 * Delete removes dependent rows in three link tables before the master row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Master function class
    /// </summary>
    public class BIGMasterFunctionDB : BIGAbstractClassDB
    {
        private string name = "";
        private int timing = 0;
        private BIG.Static.Enum.MasterFunctionKind kind = 0;
        private int idMelvetoDevice = 0;
        private int idDeviceKind = 0;
        private bool neutralArea = false;
        private bool running = false;
        private int idMasterFunctionDefault = 0;
        /// <summary>
        /// Both this field and its snapshot start at 1, so a fresh object shows no difference on
        /// this field until it is changed.
        /// </summary>
        private int showOnToolBar = 1;

        //properties

        public string Name { get => name; set => name = BIG.Static.Conversion.DelphiValueToString(value); }

        public int Timing { get => timing; set => timing = value; }

        /// <summary>
        /// Kind
        /// </summary>
        public BIG.Static.Enum.MasterFunctionKind Kind { get => kind; set => kind = value; }

        /// <summary>
        /// Written to and traced under the column name IDVIMARDEVICE.
        /// </summary>
        public int IDMelvetoDevice { get => idMelvetoDevice; set => idMelvetoDevice = value; }

        public int IDDeviceKind { get => idDeviceKind; set => idDeviceKind = value; }

        public bool NeutralArea { get => neutralArea; set => neutralArea = value; }

        /// <summary>
        /// Written to the RUNNING column as a bit through Conversion.GetBitFromBoolean, in the same
        /// way as NeutralArea.
        /// </summary>
        public bool Running { get => running; set => running = value; }

        /// <summary>
        /// The default master function of this one (0 = none), as BIGDeviceDB has it; column
        /// ID_MASTERFUNCTIONDEFAULT.
        /// </summary>
        public int IDMasterFunctionDefault { get => idMasterFunctionDefault; set => idMasterFunctionDefault = value; }

        /// <summary>
        /// 1 = the function is shown on the console's toolbar, 0 = hidden; column SHOW_ON_TOOLBAR
        /// (a row without a value counts as shown).
        /// </summary>
        public int ShowOnToolBar { get => showOnToolBar; set => showOnToolBar = value; }

        //Previous values
        private string previous_name = "";
        private int previous_timing = 0;

        private BIG.Static.Enum.MasterFunctionKind previous_kind = 0;

        private int previous_idMelvetoDevice = 0;

        private int previous_idDeviceKind = 0;
        private bool previous_neutralArea = false;
        private bool previous_running = false;
        private int previous_idMasterFunctionDefault = 0;
        private int previous_showOnToolBar = 1;

        /// <summary>
        /// Constructor
        /// </summary>
        public BIGMasterFunctionDB() : base()
        {
        }

        public BIGMasterFunctionDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Copies every field SaveChanges writes; the follow-up statement for the default function
        /// and toolbar flag decides whether to run by comparing against this snapshot.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_timing = timing;
            previous_kind = kind;
            previous_idMelvetoDevice = idMelvetoDevice;
            previous_idDeviceKind = idDeviceKind;
            previous_neutralArea = neutralArea;
            previous_running = running;
            previous_idMasterFunctionDefault = idMasterFunctionDefault;
            previous_showOnToolBar = showOnToolBar;
        }

        /// <summary>
        /// A non-empty result is what lets SaveChanges send the main UPDATE. Because the default
        /// function and toolbar flag are compared too, changing only those still runs the main
        /// UPDATE, with its timestamp check, before their own statement.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            var toret = "";

            if (previous_name != name) AddDifferenceToTraceNote("NAME", previous_name, name, ref toret);
            if (previous_timing != timing) AddDifferenceToTraceNote("TIMING", previous_timing, timing, ref toret);
            if (previous_kind != kind) AddDifferenceToTraceNote("KIND", previous_kind, kind, ref toret);
            if (previous_idMelvetoDevice != idMelvetoDevice) AddDifferenceToTraceNote("IDVIMARDEVICE", previous_idMelvetoDevice, idMelvetoDevice, ref toret);
            if (previous_idDeviceKind != idDeviceKind) AddDifferenceToTraceNote("IDDEVICEKIND", previous_idDeviceKind, idDeviceKind, ref toret);
            if (previous_neutralArea != neutralArea) AddDifferenceToTraceNote("NEUTRAL_AREA", previous_neutralArea, neutralArea, ref toret);
            if (previous_running != running) AddDifferenceToTraceNote("RUNNING", previous_running, running, ref toret);
            if (previous_idMasterFunctionDefault != idMasterFunctionDefault) AddDifferenceToTraceNote("ID_MASTERFUNCTIONDEFAULT", previous_idMasterFunctionDefault, idMasterFunctionDefault, ref toret);
            if (previous_showOnToolBar != showOnToolBar) AddDifferenceToTraceNote("SHOW_ON_TOOLBAR", previous_showOnToolBar, showOnToolBar, ref toret);

            return toret;
        }

        /// <summary>
        /// All trace categories are 0 here; fj is set to the same name as the table the SQL
        /// statements use.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = 0;
            traceSection = 0;
            traceCategory = 0;
            traceSubCategory = 0;
            fj = "MASTER_FUNCTIONS";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            var toret = true;

            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                conn.Open();

                // Captured before the insert overwrites fi, because afterwards fi is no longer -1
                // and the follow-up statement could not tell that the row is new.
                bool isNew = fi == -1;
                if (fi == -1)
                {
                    // The insert leaves out ID_MASTERFUNCTIONDEFAULT and SHOW_ON_TOOLBAR, which
                    // the parameterized statement further down fills once the new identity is
                    // known. SET NOCOUNT ON lets ExecuteScalar return the SCOPE_IDENTITY value.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MASTER_FUNCTIONS(NAME,TIMING,KIND,IDVIMARDEVICE,IDDEVICEKIND,USERNAME,TIMESTAMP,NEUTRAL_AREA,RUNNING)VALUES('" + Conversion.StrToSQL(name) + "'," + timing.ToString() + "," + Convert.ToInt32(kind).ToString() + "," + idMelvetoDevice.ToString() + "," + idDeviceKind.ToString() + ",@USERNAME,GETDATE()," + Conversion.GetBitFromBoolean(neutralArea).ToString() + "," + Conversion.GetBitFromBoolean(running).ToString() + ")SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());

                    // Reads back the server-side GETDATE value so the next update can match on it.
                    cmd.CommandText = "SELECT TIMESTAMP FROM MASTER_FUNCTIONS WHERE ID=" + fi.ToString();
                    timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    toret = true;
                }
                else
                {
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Optimistic concurrency: the update matches only if TIMESTAMP still
                        // equals the value read at the last save or load, and an object whose
                        // timeStamp is DateTime.MinValue matches a NULL TIMESTAMP instead. If
                        // another writer saved in between, 0 rows are affected and the method
                        // returns false.
                        var timestampClause = "TIMESTAMP=" + Conversion.DateTimeToSQL(TimeStamp);
                        if (timeStamp == DateTime.MinValue) timestampClause = "TIMESTAMP IS NULL";
                        cmd.CommandText = "UPDATE MASTER_FUNCTIONS SET NAME='" + Conversion.StrToSQL(name) + "', TIMING=" + timing.ToString() + ", KIND=" + Convert.ToInt32(kind).ToString() + ", IDVIMARDEVICE=" + idMelvetoDevice.ToString() + ", IDDEVICEKIND=" + idDeviceKind.ToString() + ",RUNNING=" + Conversion.GetBitFromBoolean(running).ToString() + ", USERNAME=@USERNAME,TIMESTAMP=GETDATE(), NEUTRAL_AREA=" + Conversion.GetBitFromBoolean(neutralArea).ToString() + " WHERE " + timestampClause + " AND ID=" + fi.ToString() + ";";
                        toret = (cmd.ExecuteNonQuery() > 0);
                        if (toret)
                        {
                            // Rereads the timestamp just set by GETDATE so a following save passes
                            // the check above.
                            cmd.CommandText = "SELECT TIMESTAMP FROM MASTER_FUNCTIONS WHERE ID = " + ID.ToString();
                            timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            toret = true;
                        }
                    }
                    else
                        toret = true;
                }

                // The default function and the toolbar flag go in their own statement, after the
                // row is inserted or updated.
                if (toret && (isNew || previous_idMasterFunctionDefault != idMasterFunctionDefault || previous_showOnToolBar != showOnToolBar))
                {
                    // Clears @USERNAME left from the earlier statement so the command carries only
                    // the three parameters this UPDATE uses. For example, a row just inserted as
                    // ID 42 gets its default function and toolbar flag here with @ID 42. The
                    // affected row count is not checked.
                    cmd.Parameters.Clear();
                    cmd.CommandText = "UPDATE MASTER_FUNCTIONS SET ID_MASTERFUNCTIONDEFAULT=@ID_MASTERFUNCTIONDEFAULT, SHOW_ON_TOOLBAR=@SHOW_ON_TOOLBAR WHERE ID=@ID";
                    cmd.Parameters.AddWithValue("@ID_MASTERFUNCTIONDEFAULT", idMasterFunctionDefault);
                    cmd.Parameters.AddWithValue("@SHOW_ON_TOOLBAR", showOnToolBar);
                    cmd.Parameters.AddWithValue("@ID", fi);
                    cmd.ExecuteNonQuery();
                }

                // This runs only after a successful save, so values left unsaved by an update that
                // matched no row still count as changes.
                if (toret) UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged at level 99, passed out through ExceptionMessage and returned
                // as false; the snapshot is not refreshed, so the same differences are found on
                // the next attempt.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                toret = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            var toret = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // Rows in MASTERFUNCTION_DEFAULTS, MASTERFUNCTION_OBJECTS and MASTERZONE_FUNCTION
                // that point at this function are deleted first, then the master row. The
                // statements share no transaction: if one throws, earlier deletes stay done, fi
                // keeps its value and the method returns false.
                cmd.CommandText = "DELETE FROM MASTERFUNCTION_DEFAULTS WHERE ID_MASTERFUNCTION=" + fi.ToString();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION=" + fi.ToString();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM MASTERZONE_FUNCTION WHERE ID_MASTERFUNCTION=" + fi.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM MASTER_FUNCTIONS WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                // Setting fi to -1 makes a later SaveChanges insert a fresh row; row counts are
                // not checked, so true comes back even when nothing matched.
                fi = -1;
                toret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                toret = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }
    }
}

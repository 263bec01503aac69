/*
 * Maps one row of WCS_THERMOSTAT_STATEBOX_MASTER to an object that holds style record id,
 * visibility, position, size and master-function id. LoadFromReader fills the fields from a data
 * reader. SaveChanges inserts a row when iD is -1 and otherwise updates the row keyed by ID, and
 * it writes NULL for ID_MASTER_FUNCTION whenever the id is 0 or less. UpdatePreviousValues keeps a
 * snapshot in the _previous_ fields, which GetSaveChangesTraceNotes compares against so unchanged
 * objects skip the UPDATE. Delete removes the row and resets iD to -1.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Static.Enum.BlackBox;

namespace BIG.Database.WCS.DBClasses
{
    public class WCSThermostatStateBoxMaster : BIGAbstractClassDB
    {
        #region Parameters
        /// <summary>
        /// -1 means no style record and is written to the table unchanged, unlike the
        /// master-function id.
        /// </summary>
        private int _idCustomInterface = -1;
        private bool _visible;
        private int _left;
        private int _top;
        private int _width;
        private int _height;
        /// <summary>
        /// The default of -1 is stored as NULL by SaveChanges, because any value of 0 or less is
        /// written that way.
        /// </summary>
        private int _idMasterFunction = -1;

        /// <summary>
        /// Snapshot compared by GetSaveChangesTraceNotes. The defaults equal those of the current
        /// fields, so a new object has no pending changes.
        /// </summary>
        private int _previous_idCustomInterface = -1;
        private bool _previous_visible;
        private int _previous_left;
        private int _previous_top;
        private int _previous_width;
        private int _previous_height;
        private int _previous_idMasterFunction = -1;

        /// <summary>
        /// Number of the kind of state box, matched with the StateBoxNumeration of the widget on
        /// the console's zone view when the layout is saved; the master boxes' widgets carry none (0).
        /// </summary>
        public int StateBoxNum { get { return 0; } }

        /// <summary>
        /// Gets or sets the Id of the CustomInterface style record
        /// </summary>
        public int IDCustomInterface 
        { 
          get { return _idCustomInterface; }
          set { _idCustomInterface = value; }
        }

        /// <summary>
        /// Gets or sets Visible
        /// </summary>
        public bool Visible 
        { 
          get { return _visible; }
          set { _visible = value; }
        }

        /// <summary>
        /// Gets or sets Left
        /// </summary>
        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Gets or sets Top
        /// </summary>
        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// Gets or sets Height
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets Width
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the Id of the stateBox showed in this objects
        /// </summary>
        public int IDMasterFunction
        {
            get { return _idMasterFunction; }
            set { _idMasterFunction = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WCSThermostatStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        public WCSThermostatStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WCSThermostatStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        /// <param name="Reader">The reader.</param>
        public WCSThermostatStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
            : base(BIGLogger, BIGQuery, Reader)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates the previous values.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies each tracked field into its snapshot. SaveChanges calls this after an insert
            // or update that throws nothing, which empties the next trace note.
            _previous_idCustomInterface = _idCustomInterface;
            _previous_visible = _visible;
            _previous_left = _left;
            _previous_top = _top;
            _previous_width = _width;
            _previous_height = _height;
            _previous_idMasterFunction = _idMasterFunction;
        }

        /// <summary>
        /// Gets the save changes trace notes.
        /// </summary>
        /// <returns>System.String.</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Built up one entry per changed field through AddDifferenceToTraceNote. For example,
            // if Width goes from 80 to 120, a WIDTH entry is added, and the non-empty string tells
            // SaveChanges to run the UPDATE.
            string s = "";

            if (_previous_idCustomInterface != _idCustomInterface) AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", _previous_idCustomInterface, _idCustomInterface, ref s);
            if (_previous_visible != _visible) AddDifferenceToTraceNote("VISIBLE", _previous_visible, _visible, ref s);
            if (_previous_left != _left) AddDifferenceToTraceNote("LEFT", _previous_left, _left, ref s);
            if (_previous_top != _top) AddDifferenceToTraceNote("TOP", _previous_top, _top, ref s);
            if (_previous_width != _width) AddDifferenceToTraceNote("WIDTH", _previous_width, _width, ref s);
            if (_previous_height != _height) AddDifferenceToTraceNote("HEIGHT", _previous_height, _height, ref s);
            // Compares the raw ids, so changing from -1 to 0 counts as a change even though both
            // are stored as NULL.
            if (_previous_idMasterFunction != _idMasterFunction) AddDifferenceToTraceNote("ID_MASTER_FUNCTION", _previous_idMasterFunction, _idMasterFunction, ref s);

            return s;
        }

        /// <summary>
        /// Sets the trace details.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Area.SNEsatta;
            traceSection = Section.Miscellanea;
            traceCategory = Category.Database;
            traceSubCategory = SubCategory.MasterDB;
            // Same classification as the other state-box master classes, with this table's name.
            traceTableName = "WCS_THERMOSTAT_STATEBOX_MASTER";
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <param name="ExceptionMessage">The exception message.</param>
        /// <returns>System.Boolean.</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool b = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                // A null username is bound as an empty string. Only @USERNAME travels as a
                // parameter; the other values are concatenated into the SQL.
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                con.Open();
                // Used by both the INSERT and the UPDATE. Positive ids are written as digits and
                // anything else as the SQL literal NULL: for example, 12 gives "12", while the
                // default -1 or 0 gives NULL.
                string s_master_function = "";
                if ( _idMasterFunction > 0 )
                {
                    s_master_function = Convert.ToString( _idMasterFunction );
                }
                else
                {
                    s_master_function = "NULL";
                }
                // -1 marks an object without a row, so an INSERT is built; any other iD is treated
                // as an existing row's key.
                if (iD == -1)
                {
                    // The VALUES order must match the column list. SET NOCOUNT ON suppresses the
                    // row count, so SELECT SCOPE_IDENTITY() is the only row returned and supplies
                    // the new identity.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_THERMOSTAT_STATEBOX_MASTER ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP]) VALUES(" +
                                        _idCustomInterface.ToString() + "," +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                                        _left.ToString() + "," +
                                        _top.ToString() + "," +
                                        _width.ToString() + "," +
                                        _height.ToString() + "," +
                                        s_master_function + "," +
                                        "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The identity becomes iD. If the command throws, iD stays -1 and the INSERT
                    // is retried on the next call.
                    iD = Convert.ToInt32(cmd.ExecuteScalar());

                    b = true;
                }
                else
                {
                    // When no tracked field differs from the snapshot, no UPDATE is sent and the
                    // method reports success, although the connection has already been opened.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Rewrites every column, with ID_MASTER_FUNCTION taken from
                        // s_master_function, and refreshes USERNAME and TIMESTAMP each time.
                        cmd.CommandText = "UPDATE WCS_THERMOSTAT_STATEBOX_MASTER SET [ID_CUSTOM_INTERFACE]=" +
                                        _idCustomInterface.ToString() + ",[VISIBLE]=" +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + ",[LEFT]=" +
                                        _left.ToString() + ",[TOP]=" +
                                        _top.ToString() + ",[WIDTH]=" + 
                                        _width.ToString() + ",[HEIGHT]=" +
                                        _height.ToString() + ",[ID_MASTER_FUNCTION]=" +
                                        s_master_function + ", [USERNAME] = " +
                                        "@USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" +
                                        ID.ToString() + ";";
                        // True only when a row with this ID was updated. A missing row gives
                        // false, but the snapshot is still refreshed below.
                        b = cmd.ExecuteNonQuery() > 0;
                    }
                    else b = true;
                }
                // Not reached after an exception, so pending changes stay visible to the next
                // save.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logged with code 99 and passed back through ExceptionMessage instead of being
                // rethrown.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                b = false;
            }
            finally
            {
                // Closes the connection whichever way the try block ended.
                if (con != null && con.State != System.Data.ConnectionState.Closed) con.Close();
            }
            return b;
        }

        /// <summary>
        /// Deletes the specified current username edit.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The current username edit.</param>
        /// <returns>System.Boolean.</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool b = false;
            SqlConnection con = new SqlConnection();

            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();
                // Deletes by the current iD, and the statement runs even when iD is -1.
                cmd.CommandText = "DELETE FROM WCS_THERMOSTAT_STATEBOX_MASTER WHERE ID=" + iD.ToString();
                cmd.ExecuteNonQuery();
                // With iD at -1 the object looks unsaved, so a later SaveChanges inserts a new
                // row. True is returned whenever no error is thrown, whether or not a row matched.
                iD = -1;
                b = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                b = false;
            }
            finally
            {
                if (con != null && con.State != System.Data.ConnectionState.Closed) con.Close();
            }
            return b;
        }

        /// <summary>
        /// Loads from reader.
        /// </summary>
        /// <param name="Reader">The reader.</param>
        /// <returns>System.Boolean.</returns>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            // The base class reads its own columns first. Its result stands unless a column below
            // fails.
            bool b = base.LoadFromReader(Reader);

            try
            {
                // Columns the reader lacks are skipped and leave their fields unchanged. Each
                // present column is converted directly, with no check for NULL.
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE")) _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                if (HasColumn(Reader, "VISIBLE")) _visible = Static.Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                if (HasColumn(Reader, "LEFT")) _left = Convert.ToInt32(Reader["LEFT"]);
                if (HasColumn(Reader, "TOP")) _top = Convert.ToInt32(Reader["TOP"]);
                if (HasColumn(Reader, "WIDTH")) _width  = Convert.ToInt32(Reader["WIDTH"]);
                if (HasColumn(Reader, "HEIGHT")) _height  = Convert.ToInt32(Reader["HEIGHT"]);
                // A NULL here, which SaveChanges writes for ids of 0 or less, makes
                // Convert.ToInt32 throw. The catch then logs the exception and returns false, and
                // _idMasterFunction keeps its earlier value.
                if (HasColumn(Reader, "ID_MASTER_FUNCTION")) _idMasterFunction = Convert.ToInt32(Reader["ID_MASTER_FUNCTION"]);
            }
            catch(Exception ex)
            {
                // Logs the exception with the method name and reports failure through the return
                // value only.
                if (bigLogger != null) bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                b = false;
            }
            return b;
        }
        #endregion
    }
}

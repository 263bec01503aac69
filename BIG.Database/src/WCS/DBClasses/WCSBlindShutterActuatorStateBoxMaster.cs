/*
 * Maps one row of WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER to an object that holds a box's style
 * record id, visibility, position, size and master-function id. LoadFromReader fills the fields
 * from a data reader. SaveChanges inserts a row when iD is -1 and otherwise updates the row keyed
 * by ID. Delete removes the row and resets iD to -1. UpdatePreviousValues copies the fields into a
 * second set of _previous_ fields, and GetSaveChangesTraceNotes compares the two sets so
 * SaveChanges can skip an UPDATE when nothing changed.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Static.Enum.BlackBox;

namespace BIG.Database.WCS.DBClasses
{
    public class WCSBlindShutterActuatorStateBoxMaster : BIGAbstractClassDB
    {
        #region Parameters
        /// <summary>
        /// -1 means no style record has been set; SaveChanges writes it unchanged into
        /// ID_CUSTOM_INTERFACE.
        /// </summary>
        private int _idCustomInterface = -1;
        private bool _visible;
        private int _left;
        private int _top;
        private int _width;
        private int _height;
        private int _idMasterFunction = -1;

        /// <summary>
        /// Snapshot of the editable fields taken by UpdatePreviousValues. The id defaults match
        /// those of the current fields, so a newly built object reports no differences until a
        /// property is changed.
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
        /// Initializes a new instance of the <see cref="WCSBlindShutterActuatorStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        public WCSBlindShutterActuatorStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WCSBlindShutterActuatorStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        /// <param name="Reader">The reader.</param>
        public WCSBlindShutterActuatorStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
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
            // After this runs, GetSaveChangesTraceNotes returns an empty string until a field
            // changes again. SaveChanges calls it after every insert or update that throws
            // nothing.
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
            // Starts empty, and each field that differs from its snapshot appends an entry through
            // AddDifferenceToTraceNote. For example, if Left moves from 10 to 25, a LEFT entry is
            // added, and SaveChanges treats the non-empty result as the signal to run the UPDATE.
            string s = "";

            if (_previous_idCustomInterface != _idCustomInterface) AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", _previous_idCustomInterface, _idCustomInterface, ref s);
            if (_previous_visible != _visible) AddDifferenceToTraceNote("VISIBLE", _previous_visible, _visible, ref s);
            if (_previous_left != _left) AddDifferenceToTraceNote("LEFT", _previous_left, _left, ref s);
            if (_previous_top != _top) AddDifferenceToTraceNote("TOP", _previous_top, _top, ref s);
            if (_previous_width != _width) AddDifferenceToTraceNote("WIDTH", _previous_width, _width, ref s);
            if (_previous_height != _height) AddDifferenceToTraceNote("HEIGHT", _previous_height, _height, ref s);
            if (_previous_idMasterFunction != _idMasterFunction) AddDifferenceToTraceNote("ID_MASTER_FUNCTION", _previous_idMasterFunction, _idMasterFunction, ref s);

            return s;
        }

        /// <summary>
        /// Sets the trace details.
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Same classification as the other state-box master classes; only the table name
            // differs.
            traceArea = Area.SNEsatta;
            traceSection = Section.Miscellanea;
            traceCategory = Category.Database;
            traceSubCategory = SubCategory.MasterDB;
            traceTableName = "WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER";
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
                // A null username is bound as an empty string. @USERNAME is the only value sent as
                // a parameter, and the other values are concatenated into the SQL text.
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                con.Open();
                // iD of -1 marks an object with no row yet, so an INSERT is built; any other value
                // is treated as the key of an existing row.
                if (iD == -1)
                {
                    // The column list and the value list must stay in the same order. SET NOCOUNT
                    // ON stops the INSERT from reporting a row count, the trailing SELECT
                    // SCOPE_IDENTITY() returns the new identity, and GETDATE() stamps TIMESTAMP
                    // with the server clock.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION], [USERNAME], [TIMESTAMP]) VALUES(" +
                                        _idCustomInterface.ToString() + "," +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                                        _left.ToString() + "," +
                                        _top.ToString() + "," +
                                        _width.ToString() + "," +
                                        _height.ToString() + "," +
                                        _idMasterFunction.ToString() + "," +
                                        "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // ExecuteScalar reads the first column of the first row, which is the
                    // identity, and Convert.ToInt32 turns it into the new iD. If the command
                    // throws, iD stays -1 and the next call tries the INSERT again.
                    iD = Convert.ToInt32(cmd.ExecuteScalar());

                    b = true;
                }
                else
                {
                    // An empty trace note means every tracked field matches its snapshot. In that
                    // case the UPDATE is skipped and the save reports success without sending a
                    // command, though the connection was already opened.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        cmd.CommandText = "UPDATE WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER SET [ID_CUSTOM_INTERFACE]=" +
                                        _idCustomInterface.ToString() + ",[VISIBLE]=" +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + ",[LEFT]=" +
                                        _left.ToString() + ",[TOP]=" +
                                        _top.ToString() + ",[WIDTH]=" + 
                                        _width.ToString() + ",[HEIGHT]=" +
                                        _height.ToString() + ",[ID_MASTER_FUNCTION]=" +
                                        _idMasterFunction.ToString() + ", [USERNAME] = " +
                                        "@USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" +
                                        ID.ToString() + ";";
                        // Success means at least one row matched ID. If no row matched, false is
                        // returned but the snapshot below is still refreshed, because no exception
                        // was thrown.
                        b = cmd.ExecuteNonQuery() > 0;
                    }
                    else b = true;
                }
                // Reached only when nothing threw. After a failure the snapshot keeps its old
                // values, so the next SaveChanges still sees the pending changes.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged with code 99 and handed back through ExceptionMessage instead
                // of being rethrown.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                b = false;
            }
            finally
            {
                // Runs on both paths, so the connection opened in the try block is closed either
                // way.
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
                // Deletes by the current iD; the statement is sent even when iD is -1.
                cmd.CommandText = "DELETE FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER WHERE ID=" + iD.ToString();
                cmd.ExecuteNonQuery();
                // Resetting iD makes the object look new, so a later SaveChanges inserts a fresh
                // row. True is returned whenever the command runs without error, even if no row
                // matched.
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
            // The base class reads its own columns first. Its result stands unless one of the
            // columns below fails.
            bool b = base.LoadFromReader(Reader);

            try
            {
                // Each column is read only if the reader contains it, so a query that returns
                // fewer columns leaves the other fields unchanged. A NULL in any of these integer
                // columns makes Convert.ToInt32 throw, and fields assigned before that column keep
                // their new values.
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE")) _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                if (HasColumn(Reader, "VISIBLE")) _visible = Static.Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                if (HasColumn(Reader, "LEFT")) _left = Convert.ToInt32(Reader["LEFT"]);
                if (HasColumn(Reader, "TOP")) _top = Convert.ToInt32(Reader["TOP"]);
                if (HasColumn(Reader, "WIDTH")) _width  = Convert.ToInt32(Reader["WIDTH"]);
                if (HasColumn(Reader, "HEIGHT")) _height  = Convert.ToInt32(Reader["HEIGHT"]);
                if (HasColumn(Reader, "ID_MASTER_FUNCTION")) _idMasterFunction = Convert.ToInt32(Reader["ID_MASTER_FUNCTION"]);
            }
            catch(Exception ex)
            {
                // Logs the exception with the method name and returns false instead of rethrowing.
                if (bigLogger != null) bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                b = false;
            }
            return b;
        }
        #endregion
    }
}

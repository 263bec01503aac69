/*
 * Maps one row of WCS_DALIGATEWAY_STATEBOX_MASTER to an object that holds style record id,
 * visibility, position, size, master-function id and a box Kind. LoadFromReader reads whichever of
 * these columns the reader contains. SaveChanges inserts a row when iD is -1, otherwise it updates
 * the row keyed by ID, and it skips the update when GetSaveChangesTraceNotes finds no difference
 * from the snapshot. UpdatePreviousValues keeps that snapshot in the _previous_ fields, Delete
 * removes the row and resets iD to -1, and the connection string, logger and helpers come from
 * BIGAbstractClassDB.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Static.Enum.BlackBox;

namespace BIG.Database.WCS.DBClasses
{
    public class WCSDALIGatewayStateBoxMaster : BIGAbstractClassDB
    {
        #region Parameters
        /// <summary>
        /// -1 means no style record; it is written to the table as-is.
        /// </summary>
        private int _idCustomInterface = -1;
        private bool _visible;
        private int _left;
        private int _top;
        private int _width;
        private int _height;
        /// <summary>
        /// -1 until assigned, and stored unchanged in ID_MASTER_FUNCTION.
        /// </summary>
        private int _idMasterFunction = -1;
        /// <summary>
        /// New objects start as Light, and the field keeps that value when a loaded reader has no
        /// KIND column. It is stored in the table as its integer value.
        /// </summary>
        private Static.Enum.WCSStateBoxKind _kind = Static.Enum.WCSStateBoxKind.Light;

        private int _previous_idCustomInterface = -1;
        private bool _previous_visible;
        private int _previous_left;
        private int _previous_top;
        private int _previous_width;
        private int _previous_height;
        private int _previous_idMasterFunction = -1;
        /// <summary>
        /// Snapshot of every editable field, Kind included. The defaults mirror the current fields,
        /// so a new object shows no pending change until a property is set.
        /// </summary>
        private Static.Enum.WCSStateBoxKind _previous_kind = Static.Enum.WCSStateBoxKind.Light;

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
            get => _height;
            set => _height = value;
        }

        /// <summary>
        /// Gets or sets Width
        /// </summary>
        public int Width
        {
            get => _width;
            set => _width = value;
        }

        /// <summary>
        /// Gets or sets the Id of the stateBox showed in this objects
        /// </summary>
        public int IDMasterFunction
        {
            get { return _idMasterFunction; }
            set { _idMasterFunction = value; }
        }

        /// <summary>
        /// Gets or sets the Kind of the box
        /// </summary>
        public Static.Enum.WCSStateBoxKind Kind
        {
            get => _kind;
            set => _kind = value;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WCSDALIGatewayStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        public WCSDALIGatewayStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WCSDALIGatewayStateBoxMaster" /> class.
        /// </summary>
        /// <param name="BIGLogger">The bigLogger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        /// <param name="Reader">The reader.</param>
        public WCSDALIGatewayStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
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
            _previous_idCustomInterface = _idCustomInterface;
            _previous_visible = _visible;
            _previous_left = _left;
            _previous_top = _top;
            _previous_width = _width;
            _previous_height = _height;
            _previous_idMasterFunction = _idMasterFunction;
            // Including _kind here means a change of Kind alone is enough to make the next
            // SaveChanges run its UPDATE.
            _previous_kind = _kind;
        }

        /// <summary>
        /// Gets the save changes trace notes.
        /// </summary>
        /// <returns>System.String.</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Collects one entry per field that differs from its snapshot. For example, if only
            // Kind changes from Light to another value, the result holds just a KIND entry, and
            // its non-zero length is what SaveChanges checks.
            string s = "";

            if (_previous_idCustomInterface != _idCustomInterface) AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", _previous_idCustomInterface, _idCustomInterface, ref s);
            if (_previous_visible != _visible) AddDifferenceToTraceNote("VISIBLE", _previous_visible, _visible, ref s);
            if (_previous_left != _left) AddDifferenceToTraceNote("LEFT", _previous_left, _left, ref s);
            if (_previous_top != _top) AddDifferenceToTraceNote("TOP", _previous_top, _top, ref s);
            if (_previous_width != _width) AddDifferenceToTraceNote("WIDTH", _previous_width, _width, ref s);
            if (_previous_height != _height) AddDifferenceToTraceNote("HEIGHT", _previous_height, _height, ref s);
            if (_previous_idMasterFunction != _idMasterFunction) AddDifferenceToTraceNote("ID_MASTER_FUNCTION", _previous_idMasterFunction, _idMasterFunction, ref s);
            // KIND is compared by enum value and passed to AddDifferenceToTraceNote as the enum,
            // not as its integer.
            if (_previous_kind != _kind) AddDifferenceToTraceNote("KIND", _previous_kind, _kind, ref s);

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
            traceTableName = "WCS_DALIGATEWAY_STATEBOX_MASTER";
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
                // A null username becomes an empty string. @USERNAME is the only value bound as a
                // parameter; the rest are concatenated into the SQL.
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                con.Open();
                // -1 marks an object never saved, so an INSERT is built; any other iD is treated
                // as an existing row's key.
                if (iD == -1)
                {
                    // KIND comes after TIMESTAMP in the column list, so its value has to follow
                    // GETDATE() in the VALUES list. SET NOCOUNT ON suppresses the INSERT's row
                    // count, leaving SELECT SCOPE_IDENTITY() as the only returned row.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_DALIGATEWAY_STATEBOX_MASTER ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP], KIND) VALUES(" +
                                        _idCustomInterface.ToString() + "," +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                                        _left.ToString() + "," +
                                        _top.ToString() + "," +
                                        _width.ToString() + "," +
                                        _height.ToString() + "," +
                                        _idMasterFunction.ToString() + "," +
                                        "@USERNAME, GETDATE()," +
                                        ((int)_kind).ToString() +
                                        ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The identity is read from the first column of the first row and becomes iD.
                    // If this throws, iD stays -1 and the INSERT is attempted again on the next
                    // call.
                    iD = Convert.ToInt32(cmd.ExecuteScalar());

                    b = true;
                }
                else
                {
                    // No differences from the snapshot means no UPDATE is sent and the save counts
                    // as successful; the connection has already been opened at this point.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Every column is rewritten, KIND included, not only the changed ones.
                        // USERNAME and TIMESTAMP are refreshed on every update.
                        cmd.CommandText = "UPDATE WCS_DALIGATEWAY_STATEBOX_MASTER SET [ID_CUSTOM_INTERFACE]=" +
                                        _idCustomInterface.ToString() + ",[VISIBLE]=" +
                                        Static.Conversion.GetBitFromBoolean(_visible).ToString() + ",[LEFT]=" +
                                        _left.ToString() + ",[TOP]=" +
                                        _top.ToString() + ",[WIDTH]=" + 
                                        _width.ToString() + ",[HEIGHT]=" + 
                                        _height.ToString() + ",[ID_MASTER_FUNCTION]=" +
                                        _idMasterFunction.ToString() + ", [USERNAME] = " +
                                        "@USERNAME, [TIMESTAMP] = GETDATE(), KIND = " +
                                        ((int)_kind).ToString() +
                                        " WHERE ID=" +
                                        ID.ToString() + ";";
                        // True only if a row with this ID was found. A missing row gives false,
                        // yet the snapshot is still refreshed below, since nothing threw.
                        b = cmd.ExecuteNonQuery() > 0;
                    }
                    else b = true;
                }
                // Skipped when an exception is thrown, so unsaved changes remain visible to the
                // next SaveChanges.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logged with code 99 and returned through ExceptionMessage; nothing is rethrown.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                b = false;
            }
            finally
            {
                // Closes the connection on every path out of the try block.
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
                // The row is chosen by the current iD, and the command runs even when iD is -1.
                cmd.CommandText = "DELETE FROM WCS_DALIGATEWAY_STATEBOX_MASTER WHERE ID=" + iD.ToString();
                cmd.ExecuteNonQuery();
                // With iD back at -1, a later SaveChanges inserts a new row. True is returned
                // whenever the command runs without error, whether or not a row matched.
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
            // The base class's columns are loaded first. Its result is kept unless a column below
            // fails.
            bool b = base.LoadFromReader(Reader);

            try
            {
                // Columns missing from the reader are skipped and leave their fields unchanged. A
                // NULL in an integer column makes Convert.ToInt32 throw, and fields assigned
                // before that column keep their new values.
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE")) _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                if (HasColumn(Reader, "VISIBLE")) _visible = Static.Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                if (HasColumn(Reader, "LEFT")) _left = Convert.ToInt32(Reader["LEFT"]);
                if (HasColumn(Reader, "TOP")) _top = Convert.ToInt32(Reader["TOP"]);
                if (HasColumn(Reader, "WIDTH")) _width  = Convert.ToInt32(Reader["WIDTH"]);
                if (HasColumn(Reader, "HEIGHT")) _height  = Convert.ToInt32(Reader["HEIGHT"]);
                if (HasColumn(Reader, "ID_MASTER_FUNCTION")) _idMasterFunction = Convert.ToInt32(Reader["ID_MASTER_FUNCTION"]);
                // The integer is cast to the enum without checking it against the defined members,
                // so any stored number becomes a Kind value.
                if (HasColumn(Reader, "KIND")) _kind = (Static.Enum.WCSStateBoxKind) Convert.ToInt32(Reader["KIND"]);
            }
            catch(Exception ex)
            {
                // Logs the exception with the method name and returns false rather than
                // rethrowing.
                if (bigLogger != null) bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                b = false;
            }
            return b;
        }
        #endregion
    }
}

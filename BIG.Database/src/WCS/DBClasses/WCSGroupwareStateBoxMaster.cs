using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Static.Enum.BlackBox;

namespace BIG.Database.WCS.DBClasses
{
    /// <summary>
    /// Data class for one row of WCS_GROUPWARE_STATEBOX_MASTER, the widget of a groupware master
    /// function on a master zone's interface. Same layout columns as the other master state boxes
    /// (see WCSBlindShutterActuatorStateBoxMaster); each is held as a current and a previous
    /// value, so that a save can tell what changed.
    /// </summary>
    public class WCSGroupwareStateBoxMaster : BIGAbstractClassDB
    {
        #region Parameters
        private int _idCustomInterface = -1;
        private bool _visible;
        private int _left;
        private int _top;
        private int _width;
        private int _height;
        private int _idMasterFunction = -1;

        private int _previous_idCustomInterface = -1;
        private bool _previous_visible;
        private int _previous_left;
        private int _previous_top;
        private int _previous_width;
        private int _previous_height;
        private int _previous_idMasterFunction = -1;

        /// <summary>
        /// Gets or sets the Id of the CustomInterface style record
        /// </summary>
        public int IDCustomInterface
        {
            get { return _idCustomInterface; }
            set { _idCustomInterface = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the Id of the master function shown in this box
        /// </summary>
        public int IDMasterFunction
        {
            get { return _idMasterFunction; }
            set { _idMasterFunction = value; }
        }
        #endregion

        #region Constructors
        public WCSGroupwareStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }

        public WCSGroupwareStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
            : base(BIGLogger, BIGQuery, Reader)
        {
        }
        #endregion

        #region Methods
        public override void UpdatePreviousValues()
        {
            _previous_idCustomInterface = _idCustomInterface;
            _previous_visible = _visible;
            _previous_left = _left;
            _previous_top = _top;
            _previous_width = _width;
            _previous_height = _height;
            _previous_idMasterFunction = _idMasterFunction;
        }

        protected override string GetSaveChangesTraceNotes()
        {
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

        protected override void SetTraceDetails()
        {
            traceArea = Area.SNEsatta;
            traceSection = Section.Miscellanea;
            traceCategory = Category.Database;
            traceSubCategory = SubCategory.MasterDB;
            traceTableName = "WCS_GROUPWARE_STATEBOX_MASTER";
        }

        /// <summary>
        /// Inserts the row when the id is -1, otherwise updates it when a column changed; true
        /// also when nothing changed.
        /// </summary>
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
                cmd.Parameters.AddWithValue("@ID_CUSTOM_INTERFACE", _idCustomInterface);
                cmd.Parameters.AddWithValue("@VISIBLE", _visible);
                cmd.Parameters.AddWithValue("@LEFT", _left);
                cmd.Parameters.AddWithValue("@TOP", _top);
                cmd.Parameters.AddWithValue("@WIDTH", _width);
                cmd.Parameters.AddWithValue("@HEIGHT", _height);
                cmd.Parameters.AddWithValue("@ID_MASTER_FUNCTION", _idMasterFunction);
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                con.Open();
                if (iD == -1)
                {
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_GROUPWARE_STATEBOX_MASTER ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP]) " +
                                      "VALUES(@ID_CUSTOM_INTERFACE,@VISIBLE,@LEFT,@TOP,@WIDTH,@HEIGHT,@ID_MASTER_FUNCTION,@USERNAME,GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    iD = Convert.ToInt32(cmd.ExecuteScalar());
                    b = true;
                }
                else
                {
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        cmd.Parameters.AddWithValue("@ID", iD);
                        cmd.CommandText = "UPDATE WCS_GROUPWARE_STATEBOX_MASTER SET [ID_CUSTOM_INTERFACE]=@ID_CUSTOM_INTERFACE,[VISIBLE]=@VISIBLE,[LEFT]=@LEFT,[TOP]=@TOP,[WIDTH]=@WIDTH,[HEIGHT]=@HEIGHT," +
                                          "[ID_MASTER_FUNCTION]=@ID_MASTER_FUNCTION,[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE() WHERE ID=@ID;";
                        b = cmd.ExecuteNonQuery() > 0;
                    }
                    else b = true;
                }
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                b = false;
            }
            finally
            {
                if (con != null && con.State != System.Data.ConnectionState.Closed) con.Close();
            }
            return b;
        }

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
                cmd.Parameters.AddWithValue("@ID", iD);
                con.Open();
                cmd.CommandText = "DELETE FROM WCS_GROUPWARE_STATEBOX_MASTER WHERE ID=@ID";
                cmd.ExecuteNonQuery();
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

        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            bool b = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE")) _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                if (HasColumn(Reader, "VISIBLE")) _visible = Static.Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                if (HasColumn(Reader, "LEFT")) _left = Convert.ToInt32(Reader["LEFT"]);
                if (HasColumn(Reader, "TOP")) _top = Convert.ToInt32(Reader["TOP"]);
                if (HasColumn(Reader, "WIDTH")) _width = Convert.ToInt32(Reader["WIDTH"]);
                if (HasColumn(Reader, "HEIGHT")) _height = Convert.ToInt32(Reader["HEIGHT"]);
                if (HasColumn(Reader, "ID_MASTER_FUNCTION")) _idMasterFunction = Convert.ToInt32(Reader["ID_MASTER_FUNCTION"]);
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                b = false;
            }
            return b;
        }
        #endregion
    }
}

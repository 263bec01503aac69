/*
 * Maps one row of the WCS_STATEBOX_MASTER table to an object that holds a box's interface ID,
 * visibility, position, size, image ID, master-function ID and, optionally, its image bytes.
 * LoadFromReader fills the fields from whichever columns a query returns, UpdatePreviousValues
 * snapshots them, and GetSaveChangesTraceNotes compares the live fields against that snapshot.
 * SaveChanges inserts when fi is -1, otherwise runs an UPDATE only if the comparison found a
 * difference, then refreshes the snapshot. Delete removes the row and sets fi back to -1, so a
 * later save inserts again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.WCS.DBClasses
{
    /// <summary>
    /// SaveChanges and Delete each open their own SqlConnection and close it in finally, so no
    /// connection is held between calls.
    /// </summary>
    public class WCSStateBoxMaster : BIGAbstractClassDB
    {
        /// <summary>
        /// Number of the kind of state box, matched with the StateBoxNumeration of the widget on
        /// the console's zone view when the layout is saved; the master boxes' widgets carry none (0).
        /// </summary>
        public int StateBoxNum { get { return 0; } }

        public int IDCustomInterface { get { return _idCustomInterface; } set { _idCustomInterface = value; } }
        /// <summary>
        /// -1 is the unset value, and SaveChanges writes it as it is, unlike the image and
        /// master-function IDs, which become NULL at 0 or below.
        /// </summary>
        private int _idCustomInterface = -1;
        public bool Visible { get { return _visible; } set { _visible = value; } }
        private bool _visible = false;
        public int Left { get { return _left; } set { _left = value; } }
        private int _left = 0;
        public int Top { get { return _top; } set { _top = value; } }
        private int _top = 0;
        public int Height { get { return _height; } set { _height = value; } }
        private int _height = 0;
        public int Width { get { return _width; } set { _width = value; } }
        private int _width = 0;
        public int IDImage { get { return _idImage; } set { _idImage = value; } }
        
        /// <summary>
        /// Write-only: the bytes are read back only through Image, and SaveChanges writes ID_IMAGE
        /// but never these bytes.
        /// </summary>
        public byte[] ImageByteArray
        {
            set
            {
                _streamByteArray = value;
            }
        }
        /// <summary>
        /// Decodes the bytes again on every get, building a new Image from a new MemoryStream each
        /// time; returns null while no bytes were set or loaded from the IMAGE column.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_streamByteArray != null)
                {
                    return Image.FromStream(new System.IO.MemoryStream(_streamByteArray));
                }
                else
                {
                    return null;
                }
            }
        }

        private byte[] _streamByteArray = null;
        private int _idImage = -1;
        public int IDMasterFunction { get { return _idMasterFunction; } set { _idMasterFunction = value; } }

        private int _idMasterFunction = -1;
        /// <summary>
        /// Snapshot of the last saved or loaded state; every default equals the live default above,
        /// so a freshly constructed object shows no differences until a property changes.
        /// </summary>
        private bool _previous_visible = false;
        private int _previous_left = 0;
        private int _previous_top = 0;
        private int _previous_width = 0;
        private int _previous_height = 0;
        private int _previous_idCustomInterface = -1;
        private int _previous_idImage = -1;
        private int _previous_idMasterFunction = -1;

        public WCSStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery) : base(BIGLogger, BIGQuery)
        {
        }

        public WCSStateBoxMaster(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader) : base(BIGLogger, BIGQuery, Reader)
        {
        }

        /// <summary>
        /// The image bytes have no previous copy and are never compared. SaveChanges calls this
        /// after a successful write, so the next save writes again only if a property changes
        /// afterwards.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            _previous_idCustomInterface = _idCustomInterface;
            _previous_visible = _visible;
            _previous_left = _left;
            _previous_top = _top;
            _previous_width = _width;
            _previous_height = _height;
            _previous_idImage = _idImage;
            _previous_idMasterFunction = _idMasterFunction;
        }

        /// <summary>
        /// Adds one entry per field whose live value differs from the snapshot; an empty result
        /// means nothing changed, which SaveChanges reads as no UPDATE needed. For example, moving
        /// Left from 10 to 25 with nothing else touched yields a note for LEFT only.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string res = "";

            if (_previous_idCustomInterface != _idCustomInterface)
            {
                AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", _previous_idCustomInterface, _idCustomInterface, ref res);
            }

            if (_previous_visible != _visible)
            {
                AddDifferenceToTraceNote("VISIBLE", _previous_visible, _visible, ref res);
            }

            if (_previous_left != _left)
            {
                AddDifferenceToTraceNote("LEFT", _previous_left, _left, ref res);
            }
            if (_previous_top != _top)
            {
                AddDifferenceToTraceNote("TOP", _previous_top, _top, ref res);
            }
            if (_previous_width != _width)
            {
                AddDifferenceToTraceNote("WIDTH", _previous_width, _width, ref res);
            }
            if (_previous_height != _height)
            {
                AddDifferenceToTraceNote("HEIGHT", _previous_height, _height, ref res);
            }
            if (_previous_idImage != _idImage)
            {
                AddDifferenceToTraceNote("ID_IMAGE", _previous_idImage, _idImage, ref res);
            }
            if (_previous_idMasterFunction != _idMasterFunction)
            {
                AddDifferenceToTraceNote("ID_MASTER_FUNCTION", _previous_idMasterFunction, _idMasterFunction, ref res);
            }

            return res;
        }

        protected override void SetTraceDetails()
        {
            traceArea = 0;
            traceSection = 0;
            traceCategory = 0;
            traceSubCategory = 0;
            /// METTO SEMPRE GENERICI PERCHE' IN QUERY TABELLA NON DEVE CONTENERE QUESTI CAMPI
            fj = "WCS_STATEBOX_MASTER";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool res = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                con.Open();

                // An ID of 0 or below is written as SQL NULL: -1 gives the literal NULL, while 7
                // gives 7.
                string idimage = "";
                if (_idImage > 0)
                {
                    idimage = Convert.ToString(_idImage);
                }
                else
                {
                    idimage = "NULL";
                }
                string idmasterfunction = "";
                if (_idMasterFunction > 0)
                {
                    idmasterfunction = Convert.ToString(_idMasterFunction);
                }
                else
                {
                    idmasterfunction = "NULL";
                }

                if (fi == -1)
                {
                    // SET NOCOUNT ON keeps the INSERT's row count out of the results, so
                    // ExecuteScalar returns the SCOPE_IDENTITY value of the trailing SELECT, and
                    // that value becomes fi.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_STATEBOX_MASTER " +
                        "([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_IMAGE],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP]) VALUES(" +
                        _idCustomInterface.ToString() + "," +
                        Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                        _left.ToString() + "," + _top.ToString() + "," + _width.ToString() + "," + _height.ToString() + "," +
                        idimage + "," +
                        idmasterfunction + "," +
                        "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    res = true;
                }
                else
                {
                    // With no differences the method returns true without touching the table,
                    // although the connection is already open.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        cmd.CommandText = "UPDATE WCS_STATEBOX_MASTER SET [ID_CUSTOM_INTERFACE]=" + _idCustomInterface.ToString() + "," +
                            "[VISIBLE]=" + Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                            "[LEFT]=" + _left.ToString() + "," +
                            "[TOP]=" + _top.ToString() + "," +
                            "[WIDTH]=" + _width.ToString() + "," +
                            "[HEIGHT]=" + _height.ToString() + "," +
                            "[ID_IMAGE]=" + idimage + "," +
                            "[ID_MASTER_FUNCTION]=" + idmasterfunction + "," +
                            "USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() " +
                            "WHERE ID=" + fi.ToString() + ";";
                        // True only if a row with this ID still exists; a missing row gives false,
                        // yet UpdatePreviousValues below still runs.
                        res = (cmd.ExecuteNonQuery() > 0);
                    }
                    else
                    {
                        res = true;
                    }
                }
                // Reached only when no statement threw, so a failed save keeps the old snapshot
                // and the next call still sees the pending differences.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", exc.Message);
                }
                ExceptionMessage = exc.Message;
                res = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Deletes by fi without checking how many rows were removed, then sets fi to -1 either
        /// way, so a later SaveChanges inserts the object as a new row; on an error it logs,
        /// returns false and leaves fi unchanged.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool res = false;
            SqlConnection con = new SqlConnection();

            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;

                con.Open();

                cmd.CommandText = "DELETE FROM WCS_STATEBOX_MASTER WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                fi = -1;
                res = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", exc.Message);
                }
                res = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Runs the base loader first, then reads each column only if the reader has it, so a query
        /// that returns fewer columns leaves the other fields at their current values. A conversion
        /// failure, such as a NULL converted to int, stops at that column, is logged and returns
        /// false, while fields read before it stay set.
        /// </summary>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            bool res = base.LoadFromReader(Reader);
            try
            {
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE"))
                {
                    _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                }
                if (HasColumn(Reader, "VISIBLE"))
                {
                    _visible = Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                }
                if (HasColumn(Reader, "LEFT"))
                {
                    _left = Convert.ToInt32(Reader["LEFT"]);
                }
                if (HasColumn(Reader, "TOP"))
                {
                    _top = Convert.ToInt32(Reader["TOP"]);
                }
                if (HasColumn(Reader, "WIDTH"))
                {
                    _width = Convert.ToInt32(Reader["WIDTH"]);
                }
                if (HasColumn(Reader, "HEIGHT"))
                {
                    _height = Convert.ToInt32(Reader["HEIGHT"]);
                }
                if (HasColumn(Reader, "ID_IMAGE"))
                {
                    _idImage = Convert.ToInt32(Reader["ID_IMAGE"]);
                }
                if (HasColumn(Reader, "IMAGE"))
                {
                    // The cast needs binary data in IMAGE; a NULL value makes it throw, and
                    // control goes to the catch.
                    _streamByteArray = (byte[])Reader["IMAGE"];
                }
                if (HasColumn(Reader, "ID_MASTER_FUNCTION"))
                {
                    _idMasterFunction = Convert.ToInt32(Reader["ID_MASTER_FUNCTION"]);
                }
            }
            catch (Exception exc)
            {
                bigLogger?.LogException(exc, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                res = false;
            }

            return res;
        }
    }
}

/*
 * Abstract base for the state boxes placed on a custom interface. It holds the fields they share
 * (interface id, visibility, position, size, header text and visibility, function), each paired
 * with a previous value. Subclasses override UpdatePreviousValues, GetSaveChangesTraceNotes,
 * SetTraceDetails and LoadFromReader, call this version first, and then handle their own fields.
 * That chaining lets a subclass's SaveChanges compare the current values against the last snapshot
 * and skip the database when nothing changed. FunctionName is loaded from a joined column but
 * never saved or tracked.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System.Reflection;
using BIG.Static;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.WCS.DBClasses
{
    //***********************************************************
    public abstract class WCSRootStateBox : BIGAbstractClassDB, IWCSRootStateBox, IBIGAbstractClassDB
    {
        //***********************************************************
        protected int _idCustomInterface = -1, _previous_idCustomInterface = -1;
        /// <summary>
        /// Visibility, position and size default to false and 0 in both the current and previous
        /// copies, so a new box reports no layout change until a value is set.
        /// </summary>
        protected bool _visible, _previous_visible;
        protected int _left, _previous_left;
        protected int _top, _previous_top;
        protected int _width, _previous_width;
        protected int _height, _previous_height;
        /// <summary>
        /// The header text starts as "" in both copies, never null, so the string comparison in
        /// GetSaveChangesTraceNotes works from the start.
        /// </summary>
        protected string _headerText = "", _previous_headerText = "";
        /// <summary>
        /// The header is shown by default, in both copies.
        /// </summary>
        protected bool _headerVisible = true, _previous_headerVisible = true;
        /// <summary>
        /// Function id, -1 until set or loaded.
        /// </summary>
        protected int _function = -1, _previous_function = -1;
        //*******************************************************
        protected string _functionName = "", _previous_functionName = "";

        //***********************************************************
        /// <summary>
        /// Number of the kind of state box, matched with the StateBoxNumeration of the widget on
        /// the console's room view when the layout is saved: 0 for the boxes whose widgets carry no
        /// number; the DALI gateway (3), dimmer (5) and blind shutter actuator (6) boxes override
        /// it with the numbers the console looks them up by.
        /// </summary>
        public virtual int StateBoxNum { get { return 0; } }

        public int IDCustomInterface
        {
            get { return _idCustomInterface; }
            set { _idCustomInterface = value; }
        }
        //***********************************************************
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        //***********************************************************
        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }
        //***********************************************************
        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }
        //***********************************************************
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        //***********************************************************
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
        //***********************************************************
        public string HeaderText
        {
            get { return _headerText; }
            // The setter converts through DelphiValueToString, while LoadFromReader writes the raw
            // column into the field.
            set { _headerText = Conversion.DelphiValueToString(value); }
        }
        //***********************************************************
        public bool HeaderVisible
        {
            get { return _headerVisible; }
            set { _headerVisible = value; }
        }
        //***********************************************************
        public int Function
        {
            get { return _function; }
            set { _function = value; }
        }

        /// <summary>
        /// Read-only: only LoadFromReader fills it, from FUNCTION_NAME.
        /// </summary>
        public string FunctionName
        {
            get
            {
                return _functionName;
            }
        }

        //***********************************************************
        public WCSRootStateBox(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }
        //***********************************************************
        public WCSRootStateBox(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
            : base(BIGLogger, BIGQuery, Reader)
        {
        }





        //***********************************************************
        public override void UpdatePreviousValues()
        {
            // Copies every tracked layout field; subclasses call this first and then copy their
            // own fields, so after a save the notes come back empty.
            _previous_idCustomInterface = _idCustomInterface;
            _previous_visible = _visible;
            _previous_left = _left;
            _previous_top = _top;
            _previous_width = _width;
            _previous_height = _height;
            _previous_headerText = _headerText;
            _previous_headerVisible = _headerVisible;
            _previous_function = _function;
        }
        //***********************************************************
        protected override string GetSaveChangesTraceNotes()
        {
            // Starts empty and gains an entry only for each field that differs from its snapshot,
            // so an empty result means nothing needs saving; C# string != compares by value.
            string Notes = "";

            if (_previous_idCustomInterface != _idCustomInterface)
                AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", _previous_idCustomInterface, _idCustomInterface, ref Notes);

            if (_previous_visible != _visible)
                AddDifferenceToTraceNote("VISIBLE", _previous_visible, _visible, ref Notes);

            if (_previous_left != _left)
                AddDifferenceToTraceNote("LEFT", _previous_left, _left, ref Notes);

            if (_previous_top != _top)
                AddDifferenceToTraceNote("TOP", _previous_top, _top, ref Notes);

            if (_previous_width != _width)
                AddDifferenceToTraceNote("WIDTH", _previous_width, _width, ref Notes);

            if (_previous_height != _height)
                AddDifferenceToTraceNote("HEIGHT", _previous_height, _height, ref Notes);
            //*********************************************
            if (_previous_headerText != _headerText)
                AddDifferenceToTraceNote("HEADER_TEXT", _previous_headerText, _headerText, ref Notes);

            if (_previous_headerVisible != _headerVisible)
                AddDifferenceToTraceNote("HEADER_VISIBLE", _previous_headerVisible, _headerVisible, ref Notes);

            if (_previous_function != _function)
                AddDifferenceToTraceNote("FUNCTION", _previous_function, _function, ref Notes);

            return Notes;
        }
        //***********************************************************
        protected override void SetTraceDetails()
        {
            // All four trace fields are reset to NotSet; subclasses call this and then set
            // traceFunction.
            this.traceArea = BlackBox.Area.NotSet;
            this.traceSection = BlackBox.Section.NotSet;
            this.traceCategory = BlackBox.Category.NotSet;
            this.traceSubCategory = BlackBox.SubCategory.NotSet;
        }
        //***********************************************************
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            // Each column is applied only when the reader contains it, so partial queries leave
            // the other fields at their defaults.
            bool Ret = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE"))
                    _idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);

                if (HasColumn(Reader, "VISIBLE"))
                    _visible = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());

                if (HasColumn(Reader, "LEFT"))
                    _left = Convert.ToInt32(Reader["LEFT"]);

                if (HasColumn(Reader, "TOP"))
                    _top = Convert.ToInt32(Reader["TOP"]);

                if (HasColumn(Reader, "WIDTH"))
                    _width = Convert.ToInt32(Reader["WIDTH"]);

                if (HasColumn(Reader, "HEIGHT"))
                    _height = Convert.ToInt32(Reader["HEIGHT"]);
                //*********************************************
                if (HasColumn(Reader, "HEADER_TEXT"))
                    _headerText = Convert.ToString(Reader["HEADER_TEXT"]);

                if (HasColumn(Reader, "HEADER_VISIBLE"))
                    _headerVisible = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["HEADER_VISIBLE"].ToString());

                //***************
                if (HasColumn(Reader, "FUNCTION"))
                    _function = Convert.ToInt32(Reader["FUNCTION"]);

                // Filled only when the query joins the function name; nothing else sets it.
                if (HasColumn(Reader, "FUNCTION_NAME"))
                {
                    _functionName = Convert.ToString(Reader["FUNCTION_NAME"]);
                }
            }
            catch (Exception ex)
            {
                // Logs only when a logger exists and then returns false, which the subclass
                // versions carry into their own result.
                if (bigLogger != null)
                    bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                Ret = false;
            }

            return Ret;
        }
     

       

     }
    //***********************************************************
}

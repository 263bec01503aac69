/*
 * Holds one chart series' display settings as a row of CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES:
 * it loads them from an open SqlDataReader and writes them back by insert, update or delete. Each
 * setting that SaveChanges writes has a previous_ copy, and UpdatePreviousValues refreshes those
 * copies. Both the trace notes and the partial UPDATE text find changes by comparing current
 * values with their copies, so the copies must be refreshed after every load or successful save.
 * SaveChanges and Delete run their SQL at once on a connection they open themselves.
 * GetInsertUpdateDeleteQuery instead returns SQL text for the caller to run, picked by Operation,
 * except that Create saves at once. Duplicate makes an unsaved copy marked Create, and
 * MakeChartSerieNode writes the settings out as one XML element.
 */
using BIG.Shared.Classes;
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Xml;
using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Because no class interface is generated, COM clients reach this object only through
    /// IBIGComponentGUIChartSerieDB; its other public members are not exposed to COM.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIChartSerieDB : BIGAbstractClassDB, IBIGComponentGUIChartSerieDB
    {

        #region private properties
        /// <summary>
        /// -1 means no parent component is set. The reader constructor keeps this value when the
        /// column is NULL, and Duplicate never copies it, so a duplicate keeps -1 until the caller
        /// sets it.
        /// </summary>
        private int idCustominterfaceComponent = -1;
        private int idChartSerie = -1;
        /// <summary>
        /// There is no initializer, so this holds the enum's zero value until a row is loaded or
        /// the property is set.
        /// </summary>
        private BIG.Static.Enum.ChartSerieKind kind;
        private bool visible = true;
        private int order = 1;
        private int transparency = 0;
        private int penWidth = 1;
        private int penColor = 0;
        private int pointSize = 0;
        /// <summary>
        /// Also the value kept when POINT_STYLE is NULL in the row being read.
        /// </summary>
        private BIG.Static.Enum.ChartSeriePointStyle pointStyle = BIG.Static.Enum.ChartSeriePointStyle.E;
        private bool pointVisible = false;
        private bool smoothed = false;
        private bool stairs = false;
        private bool stairsInverted = false;
        private int yAxisUsed = 0;
        private int xAxisUsed = 0;
        /// <summary>
        /// SaveChanges and MakeChartSerieNode send this text as a parameter or attribute.
        /// GetInsertUpdateDeleteQuery instead places it in the SQL text with its quotes doubled.
        /// </summary>
        private string legendText = "";
        private bool showInLegend = true;
        /// <summary>
        /// The reader constructor fills this field and the four after it. SaveChanges, the change
        /// checks, UpdatePreviousValues and Duplicate do not touch any of the five, and none of
        /// them has a previous_ copy.
        /// </summary>
        private string instanceGUID = "";
        private string address = "";
        private int idDataProcess = -1;
        private string name = "";
        private string description= "";
        /// <summary>
        /// Picks the branch in GetInsertUpdateDeleteQuery. It is neither read from nor written to
        /// the table, so a loaded object starts with the enum's zero value.
        /// </summary>
        private BIG.Static.Enum.CustomInterfaceOperation operation;
        /// <summary>
        /// The previous_ fields from here down hold the values as of the last load, successful save
        /// or query build. Their initializers match the current-value initializers, so a new object
        /// reports a change only for settings the caller has altered.
        /// </summary>
        private int previous_idCustominterfaceComponent = -1;
        private int previous_idChartSerie = -1;
        /// <summary>
        /// No initializer, so on a new object this and kind both start at the enum's zero value and
        /// do not count as a change.
        /// </summary>
        private BIG.Static.Enum.ChartSerieKind previous_kind;
        private bool previous_visible = true;
        private int previous_order = 1;
        private int previous_transparency = 0;
        private int previous_penWidth = 1;
        private int previous_penColor = 0;
        private int previous_pointSize = 0;
        private BIG.Static.Enum.ChartSeriePointStyle previous_pointStyle = BIG.Static.Enum.ChartSeriePointStyle.E;
        private bool previous_pointVisible = false;
        private bool previous_smoothed = false;
        private bool previous_stairs = false;
        private bool previous_stairsInverted = false;
        private int previous_yAxisUsed = 0;
        private int previous_xAxisUsed = 0;
        private string previous_legendText = "";
        private bool previous_showInLegend = true;
        #endregion

        #region properties
        /// <summary>
        /// A plain field accessor. Setting it does nothing until GetInsertUpdateDeleteQuery reads
        /// it.
        /// </summary>
        public BIG.Static.Enum.CustomInterfaceOperation Operation
        {
            get { return this.operation; }
            set { this.operation = value; }
        }

        /// <summary>
        /// Setters do not mark the object dirty. Changes are found only by comparing each field
        /// with its previous_ copy when a save or query is built.
        /// </summary>
        public int IdCustominterfaceComponent
        {
            get { return this.idCustominterfaceComponent; }
            set { this.idCustominterfaceComponent = value; }
        }

        public int IdChartSerie
        {
            get { return this.idChartSerie; }
            set { this.idChartSerie = value; }
        }

        public BIG.Static.Enum.ChartSerieKind Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        /// <summary>
        /// The column is ORDER, a SQL keyword, so every statement in this class writes it as
        /// [ORDER].
        /// </summary>
        public int Order
        {
            get { return this.order; }
            set { this.order = value; }
        }

        /// <summary>
        /// No range is enforced here or in the SQL builders; any int is stored and written as
        /// given.
        /// </summary>
        public int Transparency
        {
            get { return this.transparency; }
            set { this.transparency = value; }
        }

        public int PenWidth
        {
            get { return this.penWidth; }
            set { this.penWidth = value; }
        }

        /// <summary>
        /// Stored as an int and written to SQL and XML as its decimal text, with no conversion.
        /// </summary>
        public int PenColor
        {
            get { return this.penColor; }
            set { this.penColor = value; }
        }

        public int PointSize
        {
            get { return this.pointSize; }
            set { this.pointSize = value; }
        }

        /// <summary>
        /// SaveChanges and GetInsertUpdateDeleteQuery write the enum's underlying int, and the
        /// reader constructor casts an int back.
        /// </summary>
        public BIG.Static.Enum.ChartSeriePointStyle PointStyle
        {
            get { return this.pointStyle; }
            set { this.pointStyle = value; }
        }

        public bool PointVisible
        {
            get { return this.pointVisible; }
            set { this.pointVisible = value; }
        }

        public bool Smoothed
        {
            get { return this.smoothed; }
            set { this.smoothed = value; }
        }

        public bool Stairs
        {
            get { return this.stairs; }
            set { this.stairs = value; }
        }

        public bool StairsInverted
        {
            get { return this.stairsInverted; }
            set { this.stairsInverted = value; }
        }

        public int YAxisUsed
        {
            get { return this.yAxisUsed; }
            set { this.yAxisUsed = value; }
        }

        public int XAxisUsed
        {
            get { return this.xAxisUsed; }
            set { this.xAxisUsed = value; }
        }

        public string LegendText
        {
            get { return this.legendText; }
            set { this.legendText = value; }
        }

        public bool ShowInLegend
        {
            get { return this.showInLegend; }
            set { this.showInLegend = value; }
        }

        public string InstanceGUID
        {
            get { return this.instanceGUID; }
            set { this.instanceGUID = value; }
        }

        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        /// <summary>
        /// Exposes idDataProcess; the property name is spelled differently from the field.
        /// </summary>
        public int IDDataprocess
        {
            get { return this.idDataProcess; }
            set { this.idDataProcess = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }


        #endregion

        #region constructors
        /// <summary>
        /// Only this class's field initializers apply here. Connection string, logger and trace
        /// flag are not set by this constructor.
        /// </summary>
        public BIGComponentGUIChartSerieDB()
        {
        }

        public BIGComponentGUIChartSerieDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is passed by reference to the base constructor, so this object logs through
        /// the caller's logger instance.
        /// </summary>
        public BIGComponentGUIChartSerieDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Reads the row the reader is already on and never calls Read, so the caller must advance
        /// the reader first. Every column named below must be in the result set, because a
        /// SqlDataReader name lookup throws for an unknown column. No base constructor with
        /// arguments is called, so logger, connection string and trace flag are assigned here
        /// directly.
        /// </summary>
        public BIGComponentGUIChartSerieDB(ref SqlDataReader Reader, ref BIG.Shared.Classes.Logger BIGLogger,
                                        string DBConnectionString, bool TraceActive)
        {
            this.bigLogger = BIGLogger;
            this.connectionString = DBConnectionString;
            this.traceActive = TraceActive;

            // Each column is read only when it is not NULL. A NULL column keeps the field's
            // initializer; for example, a NULL ORDER leaves order at 1 and a NULL PEN_WIDTH leaves
            // penWidth at 1.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
            {
                this.id = Convert.ToInt32(Reader["ID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_CUSTOMINTERFACE_COMPONENT"]))
            {
                // Goes through the property setter, which only assigns the field, so the effect is
                // the same as the direct field writes around it.
                this.IdCustominterfaceComponent = Convert.ToInt32(Reader["ID_CUSTOMINTERFACE_COMPONENT"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_CHART_SERIE"]))
            {
                this.idChartSerie = Convert.ToInt32(Reader["ID_CHART_SERIE"]);
            }

            if (!System.DBNull.Value.Equals(Reader["KIND"]))
            {
                // The int is cast to the enum with no range check, so a number with no named
                // member is kept as that number.
                this.kind = (BIG.Static.Enum.ChartSerieKind) Convert.ToInt32(Reader["KIND"]);
            }

            if (!System.DBNull.Value.Equals(Reader["VISIBLE"]))
            {
                // Flag columns are turned into text first and then passed to
                // Conversion.GetBoolFromObjectValue, so whatever text form that helper accepts
                // decides the result.
                this.visible = Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["TRANSPARENCY"]))
            {
                this.transparency = Convert.ToInt32(Reader["TRANSPARENCY"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ORDER"]))
            {
                this.order = Convert.ToInt32(Reader["ORDER"]);
            }

            if (!System.DBNull.Value.Equals(Reader["PEN_WIDTH"]))
            {
                this.penWidth = Convert.ToInt32(Reader["PEN_WIDTH"]);
            }

            if (!System.DBNull.Value.Equals(Reader["PEN_COLOR"]))
            {
                this.penColor = Convert.ToInt32(Reader["PEN_COLOR"]);
            }

            if (!System.DBNull.Value.Equals(Reader["POINT_SIZE"]))
            {
                this.pointSize = Convert.ToInt32(Reader["POINT_SIZE"]);
            }

            if (!System.DBNull.Value.Equals(Reader["POINT_STYLE"]))
            {
                this.pointStyle = (BIG.Static.Enum.ChartSeriePointStyle)Convert.ToInt32(Reader["POINT_STYLE"]);
            }

            if (!System.DBNull.Value.Equals(Reader["POINT_VISIBLE"]))
            {
                this.pointVisible = Conversion.GetBoolFromObjectValue(Reader["POINT_VISIBLE"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["SMOOTHED"]))
            {
                this.smoothed = Conversion.GetBoolFromObjectValue(Reader["SMOOTHED"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["STAIRS"]))
            {
                this.stairs = Conversion.GetBoolFromObjectValue(Reader["STAIRS"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["STAIRS_INVERTED"]))
            {
                this.stairsInverted = Conversion.GetBoolFromObjectValue(Reader["STAIRS_INVERTED"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["Y_AXIS_USED"]))
            {
                this.yAxisUsed = Convert.ToInt32(Reader["Y_AXIS_USED"]);
            }

            if (!System.DBNull.Value.Equals(Reader["X_AXIS_USED"]))
            {
                this.xAxisUsed = Convert.ToInt32(Reader["X_AXIS_USED"]);
            }

            if (!System.DBNull.Value.Equals(Reader["LEGEND_TEXT"]))
            {
                // LEGEND_TEXT is the only text column passed through Conversion.SQLToStr; the
                // other text columns below use Convert.ToString directly.
                this.legendText = Conversion.SQLToStr(Reader["LEGEND_TEXT"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["SHOW_IN_LEGEND"]))
            {
                this.showInLegend = Conversion.GetBoolFromObjectValue(Reader["SHOW_IN_LEGEND"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["TIMESTAMP"]))
            {
                // The loaded TIMESTAMP becomes the concurrency condition in SaveChanges' UPDATE.
                // When the column is NULL, timeStamp stays at its base value, and SaveChanges
                // checks for DateTime.MinValue to match a NULL TIMESTAMP.
                this.timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"]);
            }

            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                this.instanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                this.address = Convert.ToString(Reader["ADDRESS"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_DATAPROCESS"]))
            {
                this.idDataProcess = Convert.ToInt32(Reader["ID_DATAPROCESS"]);
            }

            if (!System.DBNull.Value.Equals(Reader["NAME"]))
            {
                this.name = Convert.ToString(Reader["NAME"]);
            }

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                this.description = Convert.ToString(Reader["DESCRIPTION"]);
            }
            

            // Without this snapshot, the loaded values would be compared with the initializers. A
            // row with ORDER 5 would then look changed from 1, and the first SaveChanges would
            // write an UPDATE even though nothing was edited.
            UpdatePreviousValues();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Copies the 18 saved settings into their previous_ fields. It runs after the reader load,
        /// after a successful SaveChanges and at the end of every GetInsertUpdateDeleteQuery call.
        /// If it runs between an edit and a save, the edit no longer shows as a change and is not
        /// written.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idCustominterfaceComponent = this.idCustominterfaceComponent;
            this.previous_idChartSerie = this.idChartSerie;
            this.previous_kind = this.kind;
            this.previous_visible = this.visible;
            this.previous_order = this.order;
            this.previous_transparency = this.transparency;
            this.previous_penWidth = this.penWidth;
            this.previous_penColor = this.penColor;
            this.previous_pointSize = this.pointSize;
            this.previous_pointStyle = this.pointStyle;
            this.previous_pointVisible = this.pointVisible;
            this.previous_smoothed = this.smoothed;
            this.previous_stairs = this.stairs;
            this.previous_stairsInverted = this.stairsInverted;
            this.previous_yAxisUsed = this.yAxisUsed;
            this.previous_xAxisUsed = this.xAxisUsed;
            this.previous_legendText = this.legendText;
            this.previous_showInLegend = this.showInLegend;
        }

        /// <summary>
        /// The base-class hook routes to the overload below with false.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Produces a note for each of the 18 settings whose current value differs from its
        /// previous_ copy, in a fixed order, by calling AddDifferenceToTraceNote. An empty result
        /// means no difference, and SaveChanges uses that to skip its UPDATE. For example, a new
        /// object whose order was set to 3 gets an order note with 1 as the old value and 3 as the
        /// new one.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            // Any exception while the notes are built is logged, and whatever notes were built up
            // to that point are returned.
            try
            {
                if (this.previous_idCustominterfaceComponent != this.idCustominterfaceComponent)
                {
                    AddDifferenceToTraceNote("idCustominterfaceComponent", this.previous_idCustominterfaceComponent, this.idCustominterfaceComponent, ref traceNotes);
                }

                if (this.previous_idChartSerie != this.idChartSerie)
                {
                    AddDifferenceToTraceNote("idChartSerie", this.previous_idChartSerie, this.idChartSerie, ref traceNotes);
                }

                if (this.previous_kind != this.kind)
                {
                    AddDifferenceToTraceNote("kind", this.previous_kind, this.kind, ref traceNotes);
                }

                if (this.previous_visible != this.visible)
                {
                    AddDifferenceToTraceNote("_visible", this.previous_visible, this.visible, ref traceNotes);
                }

                if (this.previous_order != this.order)
                {
                    AddDifferenceToTraceNote("order", this.previous_order, this.order, ref traceNotes);
                }

                if (this.previous_transparency != this.transparency)
                {
                    AddDifferenceToTraceNote("transparency", this.previous_transparency, this.transparency, ref traceNotes);
                }

                if (this.previous_penWidth != this.penWidth)
                {
                    AddDifferenceToTraceNote("penWidth", this.previous_penWidth, this.penWidth, ref traceNotes);
                }

                if (this.previous_penColor != this.penColor)
                {
                    AddDifferenceToTraceNote("penColor", this.previous_penColor, this.penColor, ref traceNotes);
                }

                if (this.previous_pointSize != this.pointSize)
                {
                    AddDifferenceToTraceNote("pointSize", this.previous_pointSize, this.pointSize, ref traceNotes);
                }

                if (this.previous_pointStyle != this.pointStyle)
                {
                    AddDifferenceToTraceNote("pointStyle", this.previous_pointStyle, this.pointStyle, ref traceNotes);
                }

                if (this.previous_pointVisible != this.pointVisible)
                {
                    AddDifferenceToTraceNote("pointVisible", this.previous_pointVisible, this.pointVisible, ref traceNotes);
                }

                if (this.previous_smoothed != this.smoothed)
                {
                    AddDifferenceToTraceNote("smoothed", this.previous_smoothed, this.smoothed, ref traceNotes);
                }

                if (this.previous_stairs != this.stairs)
                {
                    AddDifferenceToTraceNote("stairs", this.previous_stairs, this.stairs, ref traceNotes);
                }

                if (this.previous_stairsInverted != this.stairsInverted)
                {
                    AddDifferenceToTraceNote("stairsInverted", this.previous_stairsInverted, this.stairsInverted, ref traceNotes);
                }

                if (this.previous_yAxisUsed != this.yAxisUsed)
                {
                    AddDifferenceToTraceNote("yAxisUsed", this.previous_yAxisUsed, this.yAxisUsed, ref traceNotes);
                }

                if (this.previous_xAxisUsed != this.xAxisUsed)
                {
                    AddDifferenceToTraceNote("xAxisUsed", this.previous_xAxisUsed, this.xAxisUsed, ref traceNotes);
                }

                // String != in C# compares by value, so the same legend text in a different string
                // instance counts as unchanged.
                if (this.previous_legendText != this.legendText)
                {
                    AddDifferenceToTraceNote("legendText", this.previous_legendText, this.legendText, ref traceNotes);
                }

                if (this.previous_showInLegend != this.showInLegend)
                {
                    AddDifferenceToTraceNote("showInLegend", this.previous_showInLegend, this.showInLegend, ref traceNotes);
                }
            }
            catch (Exception err)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", err.Message);
                }
            }

            return traceNotes;
        }

        /// <summary>
        /// Fills in the trace area, section, category and table name that the base trace routines
        /// use for this record type.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.BIGPortal;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.CustomInterfaces;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.MasterData;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            this.tableName = "CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES";
        }
        
        /// <summary>
        /// The legend text is the search keyword stored with trace entries for this record.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return this.legendText;
        }

        /// <summary>
        /// If id is -1, this inserts a new row and takes the new identity. Otherwise it updates
        /// only when some setting differs from its snapshot. The UPDATE matches the row only if
        /// TIMESTAMP still equals the loaded value, so a row changed or deleted since loading gives
        /// false. ExceptionMessage is empty unless an exception is caught.
        /// </summary>
        public override Boolean SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            Boolean bolRet = false;
            // Created before the try so the finally block can close it on every path.
            SqlConnection DBConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                DBConn.ConnectionString = this.connectionString;

                SqlCommand Command = new SqlCommand();
                Command.Connection = DBConn;
                Command.CommandType = System.Data.CommandType.Text;
                DBConn.Open();

                // -1 is the id of a record that has never been saved, whether it was built by a
                // non-reader constructor, made by Duplicate or reset by Delete.
                if (this.id == -1)
                {
                    // Numbers and enums go into the text as plain decimals, and flags go in as
                    // quoted bool text ('True' or 'False'). Only the legend and username are
                    // parameters. SET NOCOUNT ON and the final SELECT SCOPE_IDENTITY() make the
                    // new identity the batch's scalar result. TIMESTAMP takes the server's
                    // GETDATE().
                    Command.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES (" +
                                    "ID_CUSTOMINTERFACE_COMPONENT," +
                                    "ID_CHART_SERIE," +
                                    "KIND," +
                                    "VISIBLE," +
                                    "[ORDER]," +
                                    "TRANSPARENCY," +
                                    "PEN_WIDTH," +
                                    "PEN_COLOR," +
                                    "POINT_SIZE," +
                                    "POINT_STYLE," +
                                    "POINT_VISIBLE," +
                                    "SMOOTHED," +
                                    "STAIRS," +
                                    "STAIRS_INVERTED," +
                                    "Y_AXIS_USED," +
                                    "X_AXIS_USED," +
                                    "LEGEND_TEXT," +
                                    "SHOW_IN_LEGEND," +
                                    " [USERNAME] " + "," +
                                    " [TIMESTAMP] " +
                                    ") " +
                                    " values " + "(" +
                                    this.idCustominterfaceComponent.ToString() + "," +
                                    this.idChartSerie.ToString() + "," +
                                    ((int)this.kind).ToString() + "," +
                                    "'" + this.visible.ToString() + "'," +
                                    this.order.ToString() + "," +
                                    this.transparency.ToString() + "," +
                                    this.penWidth.ToString() + "," +
                                    this.penColor.ToString() + "," +
                                    this.pointSize.ToString() + "," +
                                    ((int)this.pointStyle).ToString() + "," +
                                    "'" + this.pointVisible.ToString() + "'," +
                                    "'" + this.smoothed.ToString() + "'," +
                                    "'" + this.stairs.ToString() + "'," +
                                    "'" + this.stairsInverted.ToString() + "'," +
                                    this.yAxisUsed.ToString() + "," +
                                    this.xAxisUsed.ToString() + "," +
                                    "@LEGEND_TEXT," +
                                    "'" + this.showInLegend.ToString() + "'," +
                                    "@USERNAME," +
                                    " GETDATE() " +
                                    ");" + "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The ?? "" turns a null legend or username into an empty string, so each
                    // parameter always has a value.
                    Command.Parameters.AddWithValue("@LEGEND_TEXT", this.legendText ?? "");
                    Command.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // ExecuteScalar returns the first column of the first row, which is the
                    // SCOPE_IDENTITY value; it is converted to the int id.
                    this.id = Convert.ToInt32(Command.ExecuteScalar());

                    if (this.traceActive)
                    {
                        // This runs before UpdatePreviousValues, so the notes list every setting
                        // that differs from its snapshot at the time of the insert.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Create, Command.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // The command object is reused, so the insert's parameters stay attached and
                    // @ID is added to them. The server-set TIMESTAMP is read back so that a later
                    // UPDATE's timestamp condition matches this row.
                    Command.CommandText = "SELECT TIMESTAMP FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID=@ID";
                    Command.Parameters.AddWithValue("@ID", this.id);
                    // Converted with BIG.ITCultureInfo() as the format provider, so the read-back
                    // value is parsed under that culture rather than the thread's culture.
                    this.timeStamp = Convert.ToDateTime(Command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    bolRet = true;

                }
                else
                {
                    // The trace notes also serve as change detection: an empty string means
                    // nothing differs, and no SQL is run.
                    string sTraceNotes = this.GetSaveChangesTraceNotes();

                    if (sTraceNotes.Length > 0)
                    {
                        // Built from the timestamp held since the last load or save, through
                        // Conversion.DateTimeToSQL, and placed directly in the WHERE clause.
                        string sTimeStampCondition = "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(this.TimeStamp);

                        // A MinValue timestamp means none was ever loaded or read back, so the row
                        // is matched by a NULL TIMESTAMP instead.
                        if (this.timeStamp == DateTime.MinValue)
                        {
                            sTimeStampCondition = "TIMESTAMP IS NULL";
                        }

                        // Writes all 18 settings, not only the changed ones, plus USERNAME and a
                        // fresh GETDATE() TIMESTAMP. The extra timestamp condition in the WHERE
                        // means the UPDATE touches the row only if no one has saved it since this
                        // object last read its timestamp.
                        Command.CommandText = "UPDATE CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES SET " +
                                        "ID_CUSTOMINTERFACE_COMPONENT" + " = " + this.idCustominterfaceComponent.ToString() + "," +
                                        "ID_CHART_SERIE" + " = " + this.idChartSerie.ToString() + "," +
                                        "KIND" + " = " + ((int)this.kind).ToString() + "," +
                                        "VISIBLE" + " = " + "'" + this.visible.ToString() + "'," +
                                        "[ORDER]" + " = " + this.order.ToString() + "," +
                                        "TRANSPARENCY" + " = " + this.transparency.ToString() + "," +
                                        "PEN_WIDTH" + " = " + this.penWidth.ToString() + "," +
                                        "PEN_COLOR" + " = " + this.penColor.ToString() + "," +
                                        "POINT_SIZE" + " = " + this.pointSize.ToString() + "," +
                                        "POINT_STYLE" + " = " + ((int)this.pointStyle).ToString() + "," +
                                        "POINT_VISIBLE" + " = " + "'" + this.pointVisible.ToString() + "'," +
                                        "SMOOTHED" + " = " + "'" + this.smoothed.ToString() + "'," +
                                        "STAIRS" + " = " + "'" + this.stairs.ToString() + "'," +
                                        "STAIRS_INVERTED" + " = " + "'" + this.stairsInverted.ToString() + "'," +
                                        "Y_AXIS_USED" + " = " + this.yAxisUsed.ToString() + "," +
                                        "X_AXIS_USED" + " = " + this.xAxisUsed.ToString() + "," +
                                        "LEGEND_TEXT" + " = " + "@LEGEND_TEXT," +
                                        "SHOW_IN_LEGEND" + " = " + "'" + this.showInLegend.ToString() + "'," +
                                        " [USERNAME] = " + "@USERNAME," +
                                        " [TIMESTAMP] = GETDATE() " +
                                        " WHERE " + sTimeStampCondition + " AND ID=" + this.ID.ToString();
                        Command.Parameters.AddWithValue("@LEGEND_TEXT", this.legendText ?? "");
                        Command.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                        // Zero rows affected, because the id is gone or the timestamp no longer
                        // matches, gives false. The snapshot is then left as it is, so the edits
                        // still show as pending.
                        bolRet = (Command.ExecuteNonQuery() > 0) ? true : false;

                        // The trace is written before the row count is checked, so an UPDATE that
                        // matched no row is traced too.
                        if (this.traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Update, Command.CommandText, sTraceNotes);
                        }

                        if (bolRet == true)
                        {
                            bolRet = true;
                            // After a successful update, the new server timestamp is read back so
                            // the next save's WHERE clause matches again. As in the insert branch,
                            // @ID is added to the parameters already on the reused command.
                            Command.CommandText = "SELECT TIMESTAMP FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID=@ID";
                            Command.Parameters.AddWithValue("@ID", this.ID);
                            this.timeStamp = Convert.ToDateTime(Command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                        }
                    }
                    else
                    {
                        // With no differences, the method reports success without touching the
                        // database.
                        bolRet = true;
                    }
                }

                // The snapshot is refreshed only after a successful insert or update, so a failed
                // save leaves every change still detectable for a retry.
                if (bolRet) this.UpdatePreviousValues();
            }
            catch (Exception err)
            {
                // On any failure the error is logged when a logger exists, its message goes to the
                // caller through ExceptionMessage, and false is returned.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", err.Message);
                }

                ExceptionMessage = err.Message;
                bolRet = false;
            }
            finally
            {
                // Closes the connection on every path, including when Open itself threw.
                if (DBConn != null)
                {
                    if (DBConn.State != System.Data.ConnectionState.Closed)
                        DBConn.Close();
                }    
            }

            return bolRet;
        }

        /// <summary>
        /// Deletes by id alone, with no timestamp check. It returns true whenever the command runs
        /// without an exception, whatever the number of rows removed. Errors are only logged, since
        /// this method has no message parameter. It then sets id to -1, so a later SaveChanges on
        /// the same object inserts a new row.
        /// </summary>
        public override Boolean Delete(string CurrentUsernameEdit)
        {
            Boolean bolRet = false;
            SqlConnection DBConn = new SqlConnection();

            try
            {
                DBConn.ConnectionString = this.connectionString;

                SqlCommand Command = new SqlCommand();
                Command.Connection = DBConn;
                Command.CommandType = System.Data.CommandType.Text;
                DBConn.Open();

                Command.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID=" + this.id.ToString();
                Command.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // Called with true so the trace entry carries the removed id and any pending
                    // setting differences.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, Command.CommandText, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // Marks the object as unsaved once the row is gone.
                this.id = -1;
                bolRet = true;
            }
            catch (Exception err)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "Delete", err.Message);
                }

                bolRet = false;
            }
            finally
            {
                if (DBConn != null)
                {
                    if (DBConn.State != System.Data.ConnectionState.Closed)
                        DBConn.Close();
                }    
            }


            return bolRet;
        }

        /// <summary>
        /// Returns SQL text for the caller to run, or an empty string when there is nothing to run.
        /// Only the Create branch touches the database itself. The None/Update branch returns an
        /// UPDATE of the changed columns, and the Delete branch returns a DELETE. Every branch ends
        /// by refreshing the snapshot, so the changes count as handled whether or not the caller
        /// runs the text.
        /// </summary>
        public string GetInsertUpdateDeleteQuery(string CurrentUsernameEdit)
        {
            string result = "";

            switch (this.operation)
            {
                // This branch always returns an empty string. If the save fails, Operation stays
                // Create, so a later call tries the save again.
                case BIG.Static.Enum.CustomInterfaceOperation.Create:
                    // A new series must exist before later statements can refer to its id, so it
                    // is saved directly here and set to None once saved.
                    if (this.SaveChanges(CurrentUsernameEdit))
                        this.operation = BIG.Static.Enum.CustomInterfaceOperation.None;
                    break;
                // None and Update share this code, so even an object marked None produces an
                // UPDATE when its settings differ from the snapshot. idCustominterfaceComponent is
                // not among the compared settings, so changing only that field yields no
                // statement.
                case BIG.Static.Enum.CustomInterfaceOperation.None:
                case BIG.Static.Enum.CustomInterfaceOperation.Update:
                    // Gathers "[COLUMN] = value," pieces for each changed setting. For example, if
                    // only order changed from 1 to 4 and smoothed from false to true on id 12, the
                    // result is "UPDATE CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES SET [ORDER] =
                    // 4,[SMOOTHED] = 'True' WHERE ID = 12; ".
                    string sChanges = "";

                    if (this.previous_kind != this.kind)
                    {
                        sChanges = sChanges + "[KIND]" + " = " + ((int) this.kind).ToString() + ",";
                    }

                    if (this.previous_visible != this.visible)
                    {
                        sChanges = sChanges + "[VISIBLE]" + " = " + "'" + this.visible.ToString() + "',";
                    }

                    if (this.previous_order != this.order)
                    {
                        sChanges = sChanges + "[ORDER]" + " = " + this.order.ToString() + ",";
                    }

                    if (this.previous_transparency != this.transparency)
                    {
                        sChanges = sChanges + "[TRANSPARENCY]" + " = " + this.transparency.ToString() + ",";
                    }

                    if (this.previous_penWidth != this.penWidth)
                    {
                        sChanges = sChanges + "[PEN_WIDTH]" + " = " + this.penWidth.ToString() + ",";
                    }

                    if (this.previous_penColor != this.penColor)
                    {
                        sChanges = sChanges + "[PEN_COLOR]" + " = " + this.penColor.ToString() + ",";
                    }

                    if (this.previous_pointSize != this.pointSize)
                    {
                        sChanges = sChanges + "[POINT_SIZE]" + " = " + this.pointSize.ToString() + ",";
                    }

                    if (this.previous_pointStyle != this.pointStyle)
                    {
                        sChanges = sChanges + "[POINT_STYLE]" + " = " + ((int) this.pointStyle).ToString() + ",";
                    }

                    if (this.previous_pointVisible != this.pointVisible)
                    {
                        sChanges = sChanges + "[POINT_VISIBLE]" + " = " + "'" + this.PointVisible.ToString() + "'" + ",";
                    }

                    if (this.previous_smoothed != this.smoothed)
                    {
                        sChanges = sChanges +  "[SMOOTHED]" + " = " + "'" + this.smoothed.ToString() + "',";
                    }

                    if (this.previous_stairs != this.stairs)
                    {
                        sChanges = sChanges +  "[STAIRS]" + " = " +  "'" + this.stairs.ToString() + "',";
                    }

                    if (this.previous_stairsInverted != this.stairsInverted)
                    {
                        sChanges = sChanges +  "[STAIRS_INVERTED]" + " = " + "'" + this.stairsInverted.ToString() + "',";
                    }

                    if (this.previous_yAxisUsed != this.yAxisUsed)
                    {
                        sChanges = sChanges +  "[Y_AXIS_USED]" + " = " + this.yAxisUsed.ToString() + ",";
                    }

                    if (this.previous_xAxisUsed != this.xAxisUsed)
                    {
                        sChanges = sChanges +  "[X_AXIS_USED]" + " = " + this.xAxisUsed.ToString() + ",";
                    }

                    if (this.previous_legendText != this.legendText)
                    {
                        // The legend is placed directly in the SQL text, so single quotes are
                        // doubled to keep the literal intact; for example, it's becomes 'it''s'. A
                        // null legend is written as an empty string.
                        sChanges = sChanges +  "[LEGEND_TEXT]" + " = " + "'" + (this.legendText ?? "").Replace("'", "''") + "'" + ",";
                    }

                    if (this.previous_showInLegend != this.showInLegend)
                    {
                        sChanges = sChanges +  "[SHOW_IN_LEGEND]" + " = " +  "'" + this.showInLegend.ToString() + "'" + ",";
                    }

                    if (this.previous_idChartSerie != this.idChartSerie)
                    {
                        sChanges = sChanges +  "[ID_CHART_SERIE]" + " = " +  "'" + this.idChartSerie.ToString() + "'" + ",";
                    }

                    // Substring drops the trailing comma of the last piece. It runs only when at
                    // least one piece exists, so the length is never zero here.
                    if (sChanges != "")
                    {
                        // The statement ends in "; " so it can be appended to other statements in
                        // one batch.
                        result = result + "UPDATE CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES SET " + sChanges.Substring(0, sChanges.Length - 1) + " WHERE ID = " + this.id.ToString() + "; ";

                        // The trace is recorded when the text is built, before anyone runs it,
                        // with notes from the snapshot that is about to be refreshed.
                        if (this.traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit,BIG.Static.Enum.BlackBox.Action.Update,result,this.GetSaveChangesTraceNotes());
                        }
                    }

                    break;
                case BIG.Static.Enum.CustomInterfaceOperation.Delete:
                    // Only text is produced here. Unlike Delete(), id is not reset to -1 and no
                    // database call is made.
                    result = result + "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID = " + this.id.ToString() + "; ";

                    if (this.traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, result, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    break;
            }

            // Runs on every branch, including a failed Create. A second call with no new edits
            // therefore returns an empty string for None and Update, even if the caller never ran
            // the first result.
            this.UpdatePreviousValues();
            return result;
        }

        /// <summary>
        /// Returns a new unsaved object marked Create, with the same logger and connection string
        /// and with tracing switched on. Its id and IdCustominterfaceComponent are not copied, and
        /// neither is the instance, address, data-process, name or description data, so the caller
        /// must set the parent component before saving. If an exception occurs, it is logged and
        /// the method may return null.
        /// </summary>
        public BIGComponentGUIChartSerieDB Duplicate()
        {
            BIGComponentGUIChartSerieDB DuplicatedBIGComponentGUIChartSerieDB = null;

            try
            {
                DuplicatedBIGComponentGUIChartSerieDB = new BIGComponentGUIChartSerieDB(ref this.bigLogger, this.connectionString, true);
                // Marking the copy Create makes GetInsertUpdateDeleteQuery save it directly as a
                // new row.
                DuplicatedBIGComponentGUIChartSerieDB.Operation = BIG.Static.Enum.CustomInterfaceOperation.Create;
                
                DuplicatedBIGComponentGUIChartSerieDB.IdChartSerie = this.idChartSerie;
                DuplicatedBIGComponentGUIChartSerieDB.Kind = this.kind;
                DuplicatedBIGComponentGUIChartSerieDB.Visible = this.visible;
                DuplicatedBIGComponentGUIChartSerieDB.Order = this.order;
                DuplicatedBIGComponentGUIChartSerieDB.Transparency = this.transparency;
                DuplicatedBIGComponentGUIChartSerieDB.PenWidth = this.penWidth;
                DuplicatedBIGComponentGUIChartSerieDB.PenColor = this.penColor;
                DuplicatedBIGComponentGUIChartSerieDB.PointSize = this.pointSize;
                DuplicatedBIGComponentGUIChartSerieDB.PointStyle = this.pointStyle;
                DuplicatedBIGComponentGUIChartSerieDB.PointVisible = this.pointVisible;
                DuplicatedBIGComponentGUIChartSerieDB.Smoothed = this.smoothed;
                DuplicatedBIGComponentGUIChartSerieDB.Stairs = this.stairs;
                DuplicatedBIGComponentGUIChartSerieDB.StairsInverted = this.stairsInverted;
                DuplicatedBIGComponentGUIChartSerieDB.YAxisUsed = this.yAxisUsed;
                DuplicatedBIGComponentGUIChartSerieDB.XAxisUsed = this.xAxisUsed;
                DuplicatedBIGComponentGUIChartSerieDB.LegendText = this.legendText;
                DuplicatedBIGComponentGUIChartSerieDB.ShowInLegend = this.showInLegend;
            }
            catch (Exception err)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "Duplicate", err.Message);
                }
            }
            
            return DuplicatedBIGComponentGUIChartSerieDB;
        }

        /// <summary>
        /// Writes one ChartSerie element whose attributes hold the settings: enums as their int
        /// value and flags as "True" or "False". The id and IdCustominterfaceComponent are not
        /// written. The return value is always an empty string; a failure is reported only through
        /// ErrorMessage.
        /// </summary>
        public string MakeChartSerieNode(ref XmlTextWriter xmlWriter, out string ErrorMessage)
        {
            string sRet = "";
            ErrorMessage = "";

            try
            {
                // The writer must be at a point where an element may start, such as inside a
                // parent element the caller has already opened.
                xmlWriter.WriteStartElement("ChartSerie");
                xmlWriter.WriteAttributeString("IDChartSerie", this.idChartSerie.ToString());
                xmlWriter.WriteAttributeString("Kind", ((int)this.kind).ToString());
                xmlWriter.WriteAttributeString("Visible", this.visible.ToString());
                xmlWriter.WriteAttributeString("Order", this.order.ToString());
                xmlWriter.WriteAttributeString("Transparency", this.transparency.ToString());
                xmlWriter.WriteAttributeString("PenWidth", this.penWidth.ToString());
                xmlWriter.WriteAttributeString("PenColor", this.penColor.ToString());
                xmlWriter.WriteAttributeString("PointSize", this.pointSize.ToString());
                xmlWriter.WriteAttributeString("PointStyle", ((int)this.pointStyle).ToString());
                xmlWriter.WriteAttributeString("PointVisible", this.pointVisible.ToString());
                xmlWriter.WriteAttributeString("Smoothed", this.smoothed.ToString());
                xmlWriter.WriteAttributeString("Stairs", this.stairs.ToString());
                xmlWriter.WriteAttributeString("StairsInverted", this.stairsInverted.ToString());
                xmlWriter.WriteAttributeString("YAxisUsed", this.yAxisUsed.ToString());
                xmlWriter.WriteAttributeString("XAxisUsed", this.xAxisUsed.ToString());
                // LegendText is written as is; the writer applies XML attribute escaping to
                // characters such as quotes and ampersands.
                xmlWriter.WriteAttributeString("LegendText", this.legendText);
                xmlWriter.WriteAttributeString("ShowInLegend", this.showInLegend.ToString());
                xmlWriter.WriteEndElement();
            }
            catch(System.Exception err)
            {
                // The exception is caught here without being logged, so its message reaches the
                // caller only through ErrorMessage.
                ErrorMessage = err.Message;
            }

            return sRet;
        }

        #endregion
    }
}

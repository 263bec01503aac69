/*
 * Holds one chart series row attached to a component placed in a custom interface: its row and
 * definition identifiers, pen and point styling, stairs and smoothing flags, axis choice, legend
 * settings, and the data process and address the series draws from. An instance is either built
 * empty and filled through the setters, or filled from the current row of an open SqlDataReader.
 * The reader path copies a column only when it is not DBNull, so the field initializers below act
 * as defaults for null columns. BIGComponentGUI.AddChartSerie collects these objects in a
 * component's list, and PenColorRGB turns the packed integer pen color into an HTML color string.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using BIG.Database.Classes.Web.Interface;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// IBIGComponentGUIChartSerie implementation
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGComponentGUIChartSerie : IBIGComponentGUIChartSerie
    {
        private int id = 0;
        /// <summary>
        /// Identifier of the chart serie row
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private int idChartSerie = 0;
        /// <summary>
        /// Reference to the chart serie definition
        /// </summary>
        public int IDChartSerie
        {
            get { return idChartSerie; }
            set { idChartSerie = value; }
        }

        private int idCustomInterfaceComponent = 0;
        /// <summary>
        /// Reference to the component inside a CustomInterface
        /// </summary>
        public int IDCustomInterfaceComponent
        {
            get { return idCustomInterfaceComponent; }
            set { idCustomInterfaceComponent = value; }
        }

        /// <summary>
        /// Defaults to 5 when built with the empty constructor or when PEN_WIDTH is null.
        /// </summary>
        private int penWidth = 5;
        /// <summary>
        /// Width of the pen
        /// </summary>
        public int PenWidth
        {
            get { return penWidth; }
            set { penWidth = value; }
        }

        /// <summary>
        /// Packed color with red in the lowest byte, green in the second and blue in the third;
        /// PenColorRGB reads only those three bytes and ignores the top byte.
        /// </summary>
        private int penColor = 0;
        /// <summary>
        /// Color of the pen
        /// </summary>
        public int PenColor
        {
            get { return penColor; }
            set { penColor = value; }
        }

        private int transparency = 0;
        /// <summary>
        /// Transparency of the serie
        /// </summary>
        public int Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        /// <summary>
        /// Pen color in html format
        /// </summary>
        public string PenColorRGB
        {
            get
            {
                // Each mask keeps one byte and the shift moves it down, so every channel lands in
                // 0..255, the range Color.FromArgb accepts, even when penColor is negative.
                int red = penColor & 0xFF;
                int green = (penColor & 0xFF00) >> 8;
                int blue = (penColor & 0xFF0000) >> 16;
                // Example: penColor 0xFF8000 gives red 0x00, green 0x80 and blue 0xFF, so the
                // result is "#0080FF"; the alpha from this FromArgb overload is fully opaque.
                return ColorTranslator.ToHtml(Color.FromArgb(red, green, blue));
            }
        }

        private int order = 0;
        /// <summary>
        /// Order of the serie
        /// </summary>
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Defaults to 1 when POINT_SIZE is null.
        /// </summary>
        private int pointSize = 1;
        /// <summary>
        /// Size of the points
        /// </summary>
        public int PointSize
        {
            get { return pointSize; }
            set { pointSize = value; }
        }

        /// <summary>
        /// Circle is the style kept when POINT_STYLE is null or the empty constructor is used.
        /// </summary>
        private BIG.Static.Enum.ChartSeriePointStyle pointStyle = BIG.Static.Enum.ChartSeriePointStyle.Circle;
        /// <summary>
        /// Style of the points
        /// </summary>
        public BIG.Static.Enum.ChartSeriePointStyle PointStyle
        {
            get { return pointStyle; }
            set { pointStyle = value; }
        }

        private bool pointVisible = true;
        /// <summary>
        /// Points visibility
        /// </summary>
        public bool PointVisible
        {
            get { return pointVisible; }
            set { pointVisible = value; }
        }

        private bool stairsInverted = false;
        public bool StairsInverted
        {
            get { return stairsInverted; }
            set { stairsInverted = value; }
        }

        private bool stairs = false;
        public bool Stairs
        {
            get { return stairs; }
            set { stairs = value; }
        }

        private bool smoothed = false;
        public bool Smoothed
        {
            get { return smoothed; }
            set { smoothed = value; }
        }

        /// <summary>
        /// No initializer, so a null Y_AXIS_USED leaves the enum member whose value is 0.
        /// </summary>
        private BIG.Static.Enum.ChartYAxis yAxisUsed;
        /// <summary>
        /// Y axis used by the serie
        /// </summary>
        public BIG.Static.Enum.ChartYAxis YAxisUsed
        {
            get { return yAxisUsed; }
            set { yAxisUsed = value; }
        }

        /// <summary>
        /// Like yAxisUsed, this keeps the enum value 0 when X_AXIS_USED is null.
        /// </summary>
        private BIG.Static.Enum.ChartXAxis xAxisUsed;
        /// <summary>
        /// X axis used by the serie
        /// </summary>
        public BIG.Static.Enum.ChartXAxis XAxisUsed
        {
            get { return xAxisUsed; }
            set { xAxisUsed = value; }
        }

        /// <summary>
        /// Read only from outside; only the reader constructor fills it, from the NAME column, and
        /// it stays empty otherwise.
        /// </summary>
        private string chartSerieName = "";
        public string ChartSerieName
        {
            get { return chartSerieName; }
        }

        /// <summary>
        /// Read only as well; only the reader constructor fills it, from DESCRIPTION.
        /// </summary>
        private string chartSerieDescription = "";
        public string ChartSerieDescription
        {
            get { return chartSerieDescription; }
        }

        private string legendText = "";
        public string LegendText
        {
            get { return legendText; }
            set { legendText = value; }
        }

        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private bool showInLegend = true;
        public bool ShowInLegend
        {
            get { return showInLegend; }
            set { showInLegend = value; }
        }

        /// <summary>
        /// No initializer, so a null KIND column leaves the enum value 0.
        /// </summary>
        private BIG.Static.Enum.ChartSerieKind kind;
        public BIG.Static.Enum.ChartSerieKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private int idDataProcess = 0;
        public int IDDataProcess
        {
            get { return idDataProcess; }
            set { idDataProcess = value; }
        }

        private string dataProcessName = "";
        public string DataProcessName
        {
            get { return dataProcessName; }
            set { dataProcessName = value; }
        }

        private string address = "";
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string instanceGUID = "";
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = value; }
        }

        /// <summary>
        /// Filled from the FULL_NAME column, separate from the ADDRESS column that feeds address.
        /// </summary>
        private string addressFullName = "";
        public string AddressFullName
        {
            get { return addressFullName; }
            set { addressFullName = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BIGComponentGUIChartSerie()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BIGComponentGUIChartSerie(ref SqlDataReader Reader)
        {
            // Reads the row the reader currently points at, so the caller must already have called
            // Read; every column named below must exist in the result set, because the
            // SqlDataReader name indexer throws for an unknown column.
            if (!DBNull.Value.Equals(Reader["ID"])) { id = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_CUSTOMINTERFACE_COMPONENT"])) { idCustomInterfaceComponent = Convert.ToInt32(Reader["ID_CUSTOMINTERFACE_COMPONENT"]); }
            if (!DBNull.Value.Equals(Reader["ID_CHART_SERIE"])) { idChartSerie = Convert.ToInt32(Reader["ID_CHART_SERIE"]); }
            if (!DBNull.Value.Equals(Reader["ID_DATAPROCESS"])) { idDataProcess = Convert.ToInt32(Reader["ID_DATAPROCESS"]); }
            // String columns go through ToString and then Conversion.SQLToStr before they are
            // stored.
            if (!DBNull.Value.Equals(Reader["DATAPROCESS_NAME"])) { dataProcessName = Conversion.SQLToStr(Reader["DATAPROCESS_NAME"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ADDRESS"])) { address = Conversion.SQLToStr(Reader["ADDRESS"].ToString()); }
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"])) { instanceGUID = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString()); }
            if (!DBNull.Value.Equals(Reader["FULL_NAME"])) { addressFullName = Conversion.SQLToStr(Reader["FULL_NAME"].ToString()); }
            // The integer is cast straight to the enum, so a value with no named member is stored
            // as it is.
            if (!DBNull.Value.Equals(Reader["KIND"])) { kind = (BIG.Static.Enum.ChartSerieKind)Convert.ToInt32(Reader["KIND"]); }
            // Boolean columns are turned into text first and then converted with
            // Conversion.GetBoolFromObjectValue.
            if (!DBNull.Value.Equals(Reader["VISIBLE"])) { visible = Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TRANSPARENCY"])) { transparency = Convert.ToInt32(Reader["TRANSPARENCY"]); }
            if (!DBNull.Value.Equals(Reader["ORDER"])) { order = Convert.ToInt32(Reader["ORDER"]); }
            if (!DBNull.Value.Equals(Reader["PEN_WIDTH"])) { penWidth = Convert.ToInt32(Reader["PEN_WIDTH"]); }
            // Stored in the packed byte layout that PenColorRGB unpacks.
            if (!DBNull.Value.Equals(Reader["PEN_COLOR"])) { penColor = Convert.ToInt32(Reader["PEN_COLOR"]); }
            if (!DBNull.Value.Equals(Reader["POINT_SIZE"])) { pointSize = Convert.ToInt32(Reader["POINT_SIZE"]); }
            if (!DBNull.Value.Equals(Reader["POINT_STYLE"])) { pointStyle = (BIG.Static.Enum.ChartSeriePointStyle)Convert.ToInt32(Reader["POINT_STYLE"]); }
            if (!DBNull.Value.Equals(Reader["POINT_VISIBLE"])) { pointVisible = Conversion.GetBoolFromObjectValue(Reader["POINT_VISIBLE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["SMOOTHED"])) { smoothed = Conversion.GetBoolFromObjectValue(Reader["SMOOTHED"].ToString()); }
            if (!DBNull.Value.Equals(Reader["STAIRS"])) { stairs = Conversion.GetBoolFromObjectValue(Reader["STAIRS"].ToString()); }
            if (!DBNull.Value.Equals(Reader["STAIRS_INVERTED"])) { stairsInverted = Conversion.GetBoolFromObjectValue(Reader["STAIRS_INVERTED"].ToString()); }
            if (!DBNull.Value.Equals(Reader["Y_AXIS_USED"])) { yAxisUsed = (BIG.Static.Enum.ChartYAxis)Convert.ToInt32(Reader["Y_AXIS_USED"]); }
            if (!DBNull.Value.Equals(Reader["X_AXIS_USED"])) { xAxisUsed = (BIG.Static.Enum.ChartXAxis)Convert.ToInt32(Reader["X_AXIS_USED"]); }
            if (!DBNull.Value.Equals(Reader["LEGEND_TEXT"])) { legendText = Conversion.SQLToStr(Reader["LEGEND_TEXT"].ToString()); }
            if (!DBNull.Value.Equals(Reader["SHOW_IN_LEGEND"])) { showInLegend = Conversion.GetBoolFromObjectValue(Reader["SHOW_IN_LEGEND"].ToString()); }
            // NAME and DESCRIPTION are the only source of the two read-only text properties.
            if (!DBNull.Value.Equals(Reader["NAME"])) { chartSerieName = Conversion.SQLToStr(Reader["NAME"].ToString()); }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) { chartSerieDescription = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString()); }
        }
    }
}

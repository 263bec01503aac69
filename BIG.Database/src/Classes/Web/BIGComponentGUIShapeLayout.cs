/*
 * Holds one shape layout rule read from a database row: back and border colours, transparency, a
 * single value or a from/to range with inclusion flags, font settings, an SQL column index and
 * horizontal and vertical alignment. The reader constructor fills each field only when its column
 * is non-null, and the parameterless constructor leaves every default in place for callers to set
 * through the properties.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Data.SqlClient;
using BIG.Database.Classes.Web.Interface;
using BIG.Static;


namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// COM clients see this class only through IBIGComponentGUIShapeLayout, because no class
    /// interface is generated.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIShapeLayout : IBIGComponentGUIShapeLayout
    {
        private int id;
        private string backColor = "";
        private string borderColor = "";
        private bool transparent;
        private bool rangeOfValues;
        private string _value = "";
        private string valueFrom = "";
        private string valueTo = "";
        private bool valueFromIncluded;
        private bool valueToIncluded;
        private string fontName = "";
        /// <summary>
        /// This, sqlColumn, hAlignment and vAlignment start at -1, and they keep that value when
        /// their column is null or the parameterless constructor is used.
        /// </summary>
        private int fontSize = -1;
        private string fontColor = "";
        private bool fontBold;
        private bool fontItalic;
        private bool fontUnderline;
        private bool fontStrike;
        private int sqlColumn = -1;
        private int hAlignment = -1;
        private int vAlignment = -1;

        public BIGComponentGUIShapeLayout() { }
        /// <summary>
        /// Every column named here must exist in the current row's result set, because the name
        /// indexer throws for unknown names. A null column simply leaves the field default.
        /// </summary>
        public BIGComponentGUIShapeLayout(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"])) { id = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["BACKGROUND_COLOR"])) { backColor = Conversion.SQLToStr(Reader["BACKGROUND_COLOR"].ToString()); }
            if (!DBNull.Value.Equals(Reader["BORDER_COLOR"])) { borderColor = Conversion.SQLToStr(Reader["BORDER_COLOR"].ToString()); }
            // Flag columns are turned into text first and then interpreted by
            // Conversion.GetBoolFromObjectValue.
            if (!DBNull.Value.Equals(Reader["TRANSPARENT"])) { transparent = Conversion.GetBoolFromObjectValue(Reader["TRANSPARENT"].ToString()); }
            if (!DBNull.Value.Equals(Reader["RANGE_STATE"])) { rangeOfValues = Conversion.GetBoolFromObjectValue(Reader["RANGE_STATE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE"])) { _value = Conversion.SQLToStr(Reader["VALUE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_FROM"])) { valueFrom = Conversion.SQLToStr(Reader["VALUE_FROM"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_TO"])) { valueTo = Conversion.SQLToStr(Reader["VALUE_TO"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_FROM_INCLUDED"])) { valueFromIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_FROM_INCLUDED"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_TO_INCLUDED"])) { valueToIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_TO_INCLUDED"].ToString()); }
            // The font name and colour go through Convert.ToString and skip the SQLToStr
            // conversion applied to the other text columns.
            if (!DBNull.Value.Equals(Reader["FONT_NAME"])) { fontName = Convert.ToString(Reader["FONT_NAME"]); }
            if (!DBNull.Value.Equals(Reader["FONT_SIZE"])) { fontSize = Convert.ToInt32(Reader["FONT_SIZE"]); }
            if (!DBNull.Value.Equals(Reader["FONT_COLOR"])) { fontColor = Convert.ToString(Reader["FONT_COLOR"]); }
            if (!DBNull.Value.Equals(Reader["FONT_BOLD"])) { fontBold = Conversion.GetBoolFromObjectValue(Reader["FONT_BOLD"].ToString()); }
            if (!DBNull.Value.Equals(Reader["FONT_ITALIC"])) { fontItalic = Conversion.GetBoolFromObjectValue(Reader["FONT_ITALIC"].ToString()); }
            if (!DBNull.Value.Equals(Reader["FONT_STRIKE"])) { fontStrike = Conversion.GetBoolFromObjectValue(Reader["FONT_STRIKE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["FONT_UNDERLINE"])) { fontUnderline = Conversion.GetBoolFromObjectValue(Reader["FONT_UNDERLINE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["SQLColumn"])) { sqlColumn = Convert.ToInt32(Reader["SQLColumn"]); }
            if (!DBNull.Value.Equals(Reader["HAlignment"])) { hAlignment = Convert.ToInt32(Reader["HAlignment"]); }
            if (!DBNull.Value.Equals(Reader["VAlignment"])) { vAlignment = Convert.ToInt32(Reader["VAlignment"]); }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        public string BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }
        public string BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
        public bool Transparent
        {
            get { return transparent; }
            set { transparent = value; }
        }
        public bool RangeOfValues
        {
            get { return rangeOfValues; }
            set { rangeOfValues = value; }
        }
        public string Value
        {
            get { return _value; }
            // Only Value, ValueTo and ValueFrom pass assigned text through
            // Conversion.DelphiValueToString. The other setters store what they receive unchanged.
            set { _value = Conversion.DelphiValueToString(value); }
        }
        public string ValueTo
        {
            get { return valueTo; }
            set { valueTo = Conversion.DelphiValueToString(value); }
        }
        public string ValueFrom
        {
            get { return valueFrom; }
            set { valueFrom = Conversion.DelphiValueToString(value); }
        }
        public bool ValueFromIncluded
        {
            get { return valueFromIncluded; }
            set { valueFromIncluded = value; }
        }
        public bool ValueToIncluded
        {
            get { return valueToIncluded; }
            set { valueToIncluded = value; }
        }
        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }
        public int FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }
        public string FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }
        public bool FontBold
        {
            get { return fontBold; }
            set { fontBold = value; }
        }
        public bool FontItalic
        {
            get { return fontItalic; }
            set { fontItalic = value; }
        }
        public bool FontUnderline
        {
            get { return fontUnderline; }
            set { fontUnderline = value; }
        }
        public bool FontStrike
        {
            get { return fontStrike; }
            set { fontStrike = value; }
        }

        public int SQLColumn
        {
            get { return sqlColumn; }
            set { sqlColumn = value; }
        }
        public int HAlignment
        {
            get { return hAlignment; }
            set { hAlignment = value; }
        }
        public int VAlignment
        {
            get { return vAlignment; }
            set { vAlignment = value; }
        }

    }
}

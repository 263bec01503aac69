/*
 * Holds one state image rule read from a database row: an image ID, name and format, a stretch
 * flag, and either a single value or a from/to range with inclusion flags. The reader constructor
 * fills each field only when its column is non-null, and the parameterless constructor leaves the
 * defaults for callers to set through the properties.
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
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIStateImage : IBIGComponentGUIStateImage
    {
        private int id;
        private string imageName = "";
        private int idImage;
        private bool stretchImage;
        private bool rangeOfValues;
        private string _value = "";
        private string valueFrom = "";
        private string valueTo = "";
        private bool valueFromIncluded;
        private bool valueToIncluded;
        private string formatImage = "";

        public BIGComponentGUIStateImage() { }
        /// <summary>
        /// Every column named here must exist in the result set, because the SqlDataReader name
        /// indexer throws for unknown names, and null columns leave the field default.
        /// </summary>
        public BIGComponentGUIStateImage(ref SqlDataReader Reader)
        {

            if (!DBNull.Value.Equals(Reader["ID"])) { id = Convert.ToInt32(Reader["ID"]); }
            if (!DBNull.Value.Equals(Reader["ID_IMAGE"])) { idImage = Convert.ToInt32(Reader["ID_IMAGE"]); }
            if (!DBNull.Value.Equals(Reader["IMAGE_STRETCH"])) { stretchImage = Conversion.GetBoolFromObjectValue(Reader["IMAGE_STRETCH"].ToString()); }
            if (!DBNull.Value.Equals(Reader["RANGE_STATE"])) { rangeOfValues = Conversion.GetBoolFromObjectValue(Reader["RANGE_STATE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE"])) { _value = Conversion.SQLToStr(Reader["VALUE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_FROM"])) { valueFrom = Conversion.SQLToStr(Reader["VALUE_FROM"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_TO"])) { valueTo = Conversion.SQLToStr(Reader["VALUE_TO"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_FROM_INCLUDED"])) { valueFromIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_FROM_INCLUDED"].ToString()); }
            if (!DBNull.Value.Equals(Reader["VALUE_TO_INCLUDED"])) { valueToIncluded = Conversion.GetBoolFromObjectValue(Reader["VALUE_TO_INCLUDED"].ToString()); }
            if (!DBNull.Value.Equals(Reader["NAME"])) { imageName = Conversion.SQLToStr(Reader["NAME"].ToString()); }
            // Unlike the image format on BIGComponentGUIProperty, FORMAT here is passed through
            // SQLToStr.
            if (!DBNull.Value.Equals(Reader["FORMAT"])) { formatImage = Conversion.SQLToStr(Reader["FORMAT"].ToString()); }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Reads always return "", and an assignment only overwrites the setter's own parameter, so
        /// nothing is stored.
        /// </summary>
        public string Base64Image
        {
            get { return "";}
            set { value = ""; }
        }
        public int IDImage
        {
            get { return idImage; }
            set { idImage = value; }
        }
        public bool StretchImage
        {
            get { return stretchImage; }
            set { stretchImage = value; }
        }
        public bool RangeOfValues
        {
            get { return rangeOfValues; }
            set { rangeOfValues = value; }
        }

        /// <summary>
        /// Value, ValueTo and ValueFrom pass assigned text through Conversion.DelphiValueToString,
        /// while the reader constructor uses SQLToStr for the same columns.
        /// </summary>
        public string Value
        {
            get { return _value; }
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
        public string FormatImage
        {
            get { return formatImage; }
            set { formatImage = value; }
        }



    }
}

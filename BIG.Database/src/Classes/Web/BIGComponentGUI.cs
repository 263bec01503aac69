using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using BIG.Database.Classes.Web.Interface;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// IBIGComponentGUI implementation
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGComponentGUI : IBIGComponentGUI
    {
        private int idCustomInterface = 0;
        /// <summary>
        /// Reference to the CustomInterface
        /// </summary>
        public int IDCustomInterface
        {
            get { return idCustomInterface; }
            set { idCustomInterface = value; }
        }

        private int idCustomInterfaceComponent = 0;
        /// <summary>
        /// Connection with the particular representation of a component
        /// inside a CustomInterface
        /// </summary>
        public int IDCustomInterfaceComponent
        {
            get { return idCustomInterfaceComponent; }
        }

        private int idComponent = 0;
        /// <summary>
        /// Connection to the Component table
        /// Identifies which component this GUI represents
        /// </summary>
        public int IDComponent
        {
            get { return idComponent; }
        }

        private int zIndex = -1;
        /// <summary>
        /// Holds the component zIndex
        /// </summary>
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; }
        }

        private string code = "";
        /// <summary>
        /// Dependent on the component, this code is used in API
        /// to identify which component to get/put/issue commands
        /// </summary>
        public string Code { get { return code; } }

        private string name1040 = "";
        private string name1033 = "";
        private string userLanguage = "";
        /// <summary>
        /// Name of the component for specific language
        /// </summary>
        public string Name
        {
            // Picks the Italian name when the language text contains "it", else the English one
            // when it contains "en", else falls back to Italian. The check is a substring test on
            // the lowercased text, so "it-IT" and "Italian" both match; a value holding both "it"
            // and "en" gets Italian because that test runs first. An empty language returns the
            // Italian name.
            get 
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    return name1040;
                }
                else if(userLanguage.ToLower().Contains("en"))
                {
                    return name1033;
                }
                return name1040;
            }
        }

        /// <summary>
        /// English Name read from reader
        /// </summary>
        public string Name1033 { get { return name1033; } }

        private string description1040 = "";
        private string description1033 = "";
        /// <summary>
        /// Description of the component for specific language
        /// </summary>
        public string Description
        {
            // Same selection as Name: "it" wins over "en", and anything else, including an empty
            // language, falls back to the Italian description.
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    return description1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    return description1033;
                }
                return description1040;
            }
        }

        /// <summary>
        /// Custom user defined component name
        /// </summary>
        private string customName = "";
        public string CustomName
        {
            get { return customName; }
            set { customName = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Component visibility state inside a particular CustomInterface
        /// </summary>
        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private List<BIGComponentGUIProperty> properties;
        /// <summary>
        /// List of Generic Properties
        /// </summary>
        public List<BIGComponentGUIProperty> Properties
        {
            get { return properties; }
        }

        private List<BIGComponentGUIStateImage> stateImages;
        /// <summary>
        /// List of State Images
        /// </summary>
        public List<BIGComponentGUIStateImage> StateImages
        {
            get { return stateImages; }
            set { stateImages = value; }
        }

        private List<BIGComponentGUIShapeLayout> shapeLayouts;
        /// <summary>
        /// List of Shape Layout
        /// </summary>
        public List<BIGComponentGUIShapeLayout> ShapeLayouts
        {
            get { return shapeLayouts; }
            set { shapeLayouts = value; }
        }


        private List<BIGComponentGUIChartSerie> chartSeries;
        /// <summary>
        /// List of ChartSeries
        /// </summary>
        public List<BIGComponentGUIChartSerie> ChartSeries
        {
            get { return chartSeries; }
            set { chartSeries = value; }
        }

        /// <summary>
        /// Language used for identifier name and description
        /// </summary>
        public string UserLanguage
        {
            get { return userLanguage; }
            // The new language is pushed down to every property already loaded, so their own
            // language-dependent text follows this component. Properties added afterwards by
            // AddProperty take the language at the time they are created.
            set 
            {
                userLanguage = Conversion.DelphiValueToString(value);
                if (properties != null && properties.Count > 0)
                {
                    for (int i = 0; i < properties.Count; i++)
                    {
                        properties[i].UserLanguage = userLanguage;
                    }
                }
            }
        }

        private bool showGroups = false;
        /// <summary>
        /// If true all properties of type 'group' will be displayed
        /// If false all properties of type 'group' will not be displayed
        /// </summary>
        public bool ShowGroups
        {
            get { return showGroups; }
            // Every property takes the new flag and the list is then re-sorted; the sort order
            // comes from the property's own comparison, which may depend on ShowGroups, so the
            // sort has to run after the flags are updated.
            set 
            {
                showGroups = value;
                if (properties != null && properties.Count > 0)
                {
                    for (int i = 0; i < properties.Count; i++)
                    {
                        properties[i].ShowGroups = showGroups;
                    }
                    properties.Sort();
                }
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public BIGComponentGUI(string UserLanguage, bool ShowGroups, ref SqlDataReader Reader)
        {
            // Language and group flag are stored before anything else so later AddProperty calls
            // can pass them to each new property.
            userLanguage = Conversion.DelphiValueToString(UserLanguage);
            showGroups = ShowGroups;
            //Set all Component properties
            if (!DBNull.Value.Equals(Reader["IDComponent"])) { idComponent = Convert.ToInt32(Reader["IDComponent"]); }
            if (!DBNull.Value.Equals(Reader["IDCustomInterfaceComponent"])) { idCustomInterfaceComponent = Convert.ToInt32(Reader["IDCustomInterfaceComponent"]); }
            if (!DBNull.Value.Equals(Reader["IDCustomInterface"])) { idCustomInterface = Convert.ToInt32(Reader["IDCustomInterface"]); }
            if (!DBNull.Value.Equals(Reader["ComponentCode"])) { code = Conversion.SQLToStr(Reader["ComponentCode"].ToString()); }
            if (!DBNull.Value.Equals(Reader["Z_INDEX"])) { zIndex = Convert.ToInt32(Reader["Z_INDEX"]); }
            if (!DBNull.Value.Equals(Reader["ComponentName1040"])) { name1040 = Conversion.SQLToStr(Reader["ComponentName1040"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ComponentName1033"])) { name1033 = Conversion.SQLToStr(Reader["ComponentName1033"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ComponentDescription1040"])) { description1040 = Conversion.SQLToStr(Reader["ComponentDescription1040"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ComponentDescription1033"])) { description1033 = Conversion.SQLToStr(Reader["ComponentDescription1033"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ComponentVisible"])) { visible = Conversion.GetBoolFromObjectValue(Reader["ComponentVisible"].ToString()); }
            if (!DBNull.Value.Equals(Reader["CustomName"])) { customName = Conversion.SQLToStr(Reader["CustomName"].ToString()); }
        }

        /// <summary>
        /// Builds a property from the current reader row with this component's language and group
        /// flag. The list is created on first use, so before any call Properties returns null while
        /// PropertiesCount returns 0. No sort is done here; only setting ShowGroups sorts the list.
        /// </summary>
        public void AddProperty(ref SqlDataReader Reader)
        {
            //Initialize the list
            if (properties == null)
            {
                properties = new List<BIGComponentGUIProperty>();
            }
            properties.Add(new BIGComponentGUIProperty(userLanguage, showGroups, ref Reader));
        }

        /// <summary>
        /// Number of properties in componente
        /// </summary>
        public int PropertiesCount
        {
            get
            {
                if (properties != null)
                {
                    return properties.Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the property in this position
        /// </summary>
        /// <param name="Index">Index to properties index to get</param>
        /// <returns>Returns the property</returns>
        public BIGComponentGUIProperty PropertyByIndex(int Index)
        {
            // Only the upper bound is checked: an index past the end returns null, but a negative
            // index throws from the list indexer.
            if (properties != null && Index < properties.Count)
            {
                return properties[Index];
            }
            return null;
        }

        /// <summary>
        /// Returns the property with the specific code.
        /// </summary>
        /// <param name="Code">Code of the property to retrieve.</param>
        /// <returns>Returns the property.</returns>
        public BIGComponentGUIProperty PropertyByCode(string Code)
        {
            if (properties != null)
            {
                // Returns the first property whose code matches exactly, with case sensitivity;
                // duplicates after the first are never reached. Null when the list is empty or was
                // never created.
                int index = properties.FindIndex(delegate(BIGComponentGUIProperty property)
                    {
                        return property.Code == Code;
                    }
                );
                if (index > -1)
                {
                    return properties[index];
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Sets the property value by the property code.
        /// </summary>
        /// <param name="PropertyCode">Property Code.</param>
        /// <param name="Value">Value to assign to the property.</param>
        public void SetPropertyValueByPropertyCode(string PropertyCode, string Value)
        {
            // Silently does nothing when no property has the code. A null Value throws when
            // Replace is called on it.
            if (properties != null && properties.Count > 0)
            {
                int index = properties.FindIndex(delegate(BIGComponentGUIProperty property)
                    {
                        return property.Code == PropertyCode;
                    }
                );
                if (index > -1)
                {
                    // Every CDATA opening and closing marker is stripped wherever it appears, not
                    // just at the ends: "<![CDATA[5]]>" is stored as "5".
                    properties[index].Value = Value.Replace("<![CDATA[", "").Replace("]]>", "");
                }
            }
        }

        /// <summary>
        /// Add a state image
        /// </summary>
        public void AddStateImage(BIGComponentGUIStateImage StateImage)
        {
            //Initialize the list
            if (stateImages == null)
            {
                // Created on first add, so StateImages stays null until then; StateImagesCount
                // reports 0 in that case.
                stateImages = new List<BIGComponentGUIStateImage>();
            }
            stateImages.Add(StateImage);
        }

        /// <summary>
        /// Number of image states in the component
        /// </summary>
        public int StateImagesCount
        {
            get
            {
                if (stateImages != null)
                {
                    return stateImages.Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the imagestate in this position
        /// </summary>
        /// <param name="Index">Index to properties index to get</param>
        /// <returns>Returns the property</returns>
        public BIGComponentGUIStateImage StateImageByIndex(int Index)
        {
            // Negative indexes are not guarded and throw; indexes at or beyond the count return
            // null.
            if (stateImages != null && Index < stateImages.Count)
            {
                return stateImages[Index];
            }
            return null;
        }

        /// <summary>
        /// Add a shape layout
        /// </summary>
        public void AddShapeLayout(BIGComponentGUIShapeLayout ShapeLayout)
        {
            //Initialize the list
            if (shapeLayouts == null)
            {
                // Created on first add; ShapeLayouts is null until then.
                shapeLayouts = new List<BIGComponentGUIShapeLayout>();
            }
            shapeLayouts.Add(ShapeLayout);
        }

        /// <summary>
        /// Number of shape layout in the component
        /// </summary>
        public int ShapeLayoutsCount
        {
            get
            {
                if (shapeLayouts != null)
                {
                    return shapeLayouts.Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the shape layout in this position
        /// </summary>
        /// <param name="Index">Index to shape layout index to get</param>
        /// <returns>Returns the property</returns>
        public BIGComponentGUIShapeLayout ShapeLayoutByIndex(int Index)
        {
            // Only the upper bound is checked; a negative index throws.
            if (shapeLayouts != null && Index < shapeLayouts.Count)
            {
                return shapeLayouts[Index];
            }
            return null;
        }

        /// <summary>
        /// Add a chart serie
        /// </summary>
        public void AddChartSerie(BIGComponentGUIChartSerie ChartSerie)
        {
            //Initialize the list
            if (chartSeries == null)
            {
                // Created on first add; ChartSeries is null until then.
                chartSeries = new List<BIGComponentGUIChartSerie>();
            }
            chartSeries.Add(ChartSerie);
        }

        /// <summary>
        /// Number of chart series in the component
        /// </summary>
        public int ChartSeriesCount
        {
            get
            {
                if (chartSeries != null)
                {
                    return chartSeries.Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the chart serie in this position
        /// </summary>
        /// <param name="Index">Index to chart serie index to get</param>
        /// <returns>Returns the chart serie</returns>
        public BIGComponentGUIChartSerie ChartSerieByIndex(int Index)
        {
            // Only the upper bound is checked; a negative index throws.
            if (chartSeries != null && Index < chartSeries.Count)
            {
                return chartSeries[Index];
            }
            return null;
        }
    }
}

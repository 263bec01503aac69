/*
 * Builds one chart's header (ID, name, description) from a data reader row and collects its
 * BIGChartProperty list from later rows. The reader constructor fills only the header and skips
 * DBNull columns. SetPropertyValue is then called once per property row. It either updates the
 * matching property's value or adds a new property built with the chart's current language and
 * grouping flag. Setting UserLanguage or ShowGroups pushes the new value to every property already
 * in the list, and ShowGroups also re-sorts the list with BIGChartProperty.CompareTo.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGChart
    {
        //---------------------------------------------
        #region Dati
        //---------------------------------------------
        private int id = 0;
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        private string name = "";
        public string Name
        {
            get { return this.name; }
            set { this.name = Conversion.DelphiValueToString(value); }
        }

        private string description = "";
        public string Description
        {
            get { return this.description; }
            set { this.description = Conversion.DelphiValueToString(value); }
        }

        private List<BIGChartProperty> properties = new List<BIGChartProperty>();
        public List<BIGChartProperty> Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// A DBNull PropertyCode becomes "", so it matches a property whose code is also "". On a
        /// match only Value changes, with CDATA markers stripped, so "&lt;![CDATA[12.5]]&gt;"
        /// becomes "12.5". An unmatched row goes to the BIGChartProperty constructor, which reads
        /// every column itself.
        /// </summary>
        public void SetPropertyValue(ref SqlDataReader Reader)
        {
            if (properties == null)
                properties = new List<BIGChartProperty>();

            string code = "";
            if (!DBNull.Value.Equals(Reader["PropertyCode"]))
                code = Conversion.SQLToStr(Reader["PropertyCode"].ToString());

            // FindIndex returns the first match, so with duplicate codes only the earliest
            // property is updated.
            int pos = properties.FindIndex((BIGChartProperty property) => property.Code == code);
            if (pos > -1)
            {
                string value = "";
                if (!DBNull.Value.Equals(Reader["PropertyValue"]))
                    value = Conversion.SQLToStr(Reader["PropertyValue"].ToString());

                properties[pos].Value = value.Replace("<![CDATA[", "").Replace("]]>", "");
            }
            else
                properties.Add(new BIGChartProperty(this.userLanguage, this.showGroups, ref Reader));
        }

        private string userLanguage = "";
        public string UserLanguage
        {
            get { return this.userLanguage; }
            set
            {
                this.userLanguage = Conversion.DelphiValueToString(value);
                // Properties added later get the language through their constructor, so both paths
                // keep each property in step with the chart.
                if (this.properties != null && this.properties.Count > 0)
                {
                    for (int i = 0; i < this.properties.Count; i++)
                        this.properties[i].UserLanguage = this.userLanguage;
                }
            }
        }

        private bool showGroups = false;
        public bool ShowGroups
        {
            get { return this.showGroups; }
            set
            {
                this.showGroups = value;
                if (this.properties != null && this.properties.Count > 0)
                {
                    for (int i = 0; i < this.properties.Count; i++)
                        this.properties[i].ShowGroups = this.showGroups;
                    // Sorting must come after the loop because CompareTo reads each property's own
                    // ShowGroups, so sorting first would order by the old flag.
                    this.properties.Sort();
                }
            }
        }
        //---------------------------------------------
        #endregion
        //---------------------------------------------

        public BIGChart()
        {
        }

        public BIGChart(string UserLanguage, bool ShowGroups, ref SqlDataReader Reader)
        {
            this.userLanguage = Conversion.DelphiValueToString(UserLanguage);
            this.showGroups = ShowGroups;

            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["NAME"]))
                this.name = Conversion.SQLToStr(Reader["NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                this.description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
        }
    }
}

/*
 * Builds one chart series from a data reader row: its ID, name and description, the data process
 * it draws on, and the address it belongs to with its instance GUID and full name. Each field
 * keeps its default when its column is DBNull. The property list follows the same flow as
 * BIGChart. SetPropertyValue is called once per property row and either updates the matching
 * property's value or adds a new BIGChartProperty that takes the series' current language and
 * grouping flag. The UserLanguage and ShowGroups setters push their values to the properties
 * already held, and ShowGroups also re-sorts them.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGChartSerie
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
        /// <summary>
        /// Unlike BIGChart, these setters store the text as given, without
        /// Conversion.DelphiValueToString.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private string description = "";
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Stays -1 when the ID_DataProcess column is DBNull or when the object is built with the
        /// parameterless constructor, while the string fields stay "".
        /// </summary>
        private int idDataProcess = -1;
        public int ID_DataProcess
        {
            get { return this.idDataProcess; }
            set { this.idDataProcess = value; }
        }

        private string dataProcessName = "";
        public string DataProcessName
        {
            get { return this.dataProcessName; }
            set { this.dataProcessName = value; }
        }

        private string address = "";
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

		private string instanceGUID = "";
		public string InstanceGUID
		{
			get { return this.instanceGUID; }
			set { this.instanceGUID = value; }
		}

        private string addressFullName = "";
        public string AddressFullName
        {
            get { return this.addressFullName; }
            set { this.addressFullName = value; }
        }

        private List<BIGChartProperty> properties = new List<BIGChartProperty>();
        public List<BIGChartProperty> Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// A DBNull PropertyCode is matched as "". A matching row only replaces Value, with CDATA
        /// markers removed, so "&lt;![CDATA[on]]&gt;" becomes "on". Otherwise the new
        /// BIGChartProperty reads the whole row itself.
        /// </summary>
        public void SetPropertyValue(ref SqlDataReader Reader)
        {
            if (properties == null)
                properties = new List<BIGChartProperty>();

            string code = "";
            if (!DBNull.Value.Equals(Reader["PropertyCode"]))
                code = Conversion.SQLToStr(Reader["PropertyCode"].ToString());

            // If codes repeat, only the first property with the code is updated.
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
                    // Runs after the loop because CompareTo uses each item's own ShowGroups flag,
                    // and an empty list is left unsorted.
                    this.properties.Sort();
                }
            }
        }
        //---------------------------------------------
        #endregion
        //---------------------------------------------

        public BIGChartSerie()
        {
        }

        /// <summary>
        /// The property list starts empty here and fills only through SetPropertyValue. Language
        /// and grouping must be set before those calls or pushed later through the setters.
        /// </summary>
        public BIGChartSerie(string UserLanguage, bool ShowGroups, ref SqlDataReader Reader)
        {
            this.userLanguage = Conversion.DelphiValueToString(UserLanguage);
            this.showGroups = ShowGroups;

            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["NAME"]))
                this.name = Conversion.SQLToStr(Reader["NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                this.description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());

            if (!DBNull.Value.Equals(Reader["ID_DataProcess"]))
                this.idDataProcess = Convert.ToInt32(Reader["ID_DataProcess"]);

            if (!DBNull.Value.Equals(Reader["DATAPROCESS_NAME"]))
                this.dataProcessName = Conversion.SQLToStr(Reader["DATAPROCESS_NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                this.address = Conversion.SQLToStr(Reader["ADDRESS"].ToString());

			if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
				this.instanceGUID = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());

            if (!DBNull.Value.Equals(Reader["FULL_NAME"]))
                this.addressFullName = Conversion.SQLToStr(Reader["FULL_NAME"].ToString());
        }
    }
}

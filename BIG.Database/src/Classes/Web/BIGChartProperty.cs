/*
 * Holds one chart property read from a data reader row: its code, kind, default and current value.
 * Names, descriptions, group names and select options are each stored in two variants, the 1040
 * fields and the 1033 fields. Each localized getter picks a variant by testing UserLanguage for
 * "it" and then "en", falling back to the 1040 variant. CompareTo orders properties by name, or by
 * group name then name when ShowGroups is set, and List.Sort uses it when the owning chart or
 * series changes its grouping flag.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Instances are created by BIGChart and BIGChartSerie, whose UserLanguage and ShowGroups
    /// setters overwrite the two flags here after construction.
    /// </summary>
    public class BIGChartProperty : IComparable
    {
        //---------------------------------------------
        #region IComparable Members
        //---------------------------------------------

        public int CompareTo(object obj)
        {
            // Any other argument, null included, falls through to the ArgumentException. With
            // ShowGroups on, group "A"/name "Z" sorts before group "B"/name "A"; with it off, the
            // second comes first because only names are compared. The comparison uses the caller's
            // ShowGroups flag, so a list sorts consistently only when every item carries the same
            // flag.
            if (obj is BIGChartProperty)
            {
                BIGChartProperty b = (BIGChartProperty)obj;

                if (this.showGroups)
                {
                    int gc = this.GroupName.CompareTo(b.GroupName);
                    if (gc == 0)
                        return this.Name.CompareTo(b.Name);
                    else
                        return gc;
                }
                else
                    return this.Name.CompareTo(b.Name);
            }
            throw new ArgumentException("Object is not a BIGChartProperty");
        }

        //---------------------------------------------
        #endregion
        //---------------------------------------------

        //---------------------------------------------
        #region Dati
        //---------------------------------------------
        private int id = 0;
        public int ID
        {
            get { return this.id; }
        }

        private int idGroup = 0;
        public int IDGroup
        {
            get { return this.idGroup; }
        }

        private string code = "";
        public string Code
        {
            get { return this.code; }
        }

        private string name1040 = "";
        private string name1033 = "";
        public string Name
        {
            get
            {
                // The test is a substring match on the lowered text: "it-IT" picks the 1040 name,
                // "en-US" the 1033 name, and anything else, such as "de-DE", the 1040 name. "it"
                // is tested first, so a value containing both picks 1040.
                if (userLanguage.ToLower().Contains("it"))
                    return this.name1040;
                else if (userLanguage.ToLower().Contains("en"))
                    return this.name1033;
                else
                    return this.name1040;
            }
        }

        private string description1040 = "";
        private string description1033 = "";
        public string Description
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                    return this.description1040;
                else if (userLanguage.ToLower().Contains("en"))
                    return this.description1033;
                else
                    return this.description1040;
            }
        }

        private Enum.GUIPropertyKind kind = Enum.GUIPropertyKind.STR;
        public Enum.GUIPropertyKind Kind
        {
            get { return this.kind; }
        }

        List<BIGGUIPropertySelectItem> propertySelectItems1040;
        List<BIGGUIPropertySelectItem> propertySelectItems1033;
        /// <summary>
        /// Both lists stay null unless Kind is SelectItem and the matching column is not DBNull, so
        /// callers may get null here.
        /// </summary>
        public List<BIGGUIPropertySelectItem> PropertySelectItems
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                    return this.propertySelectItems1040;
                else if (userLanguage.ToLower().Contains("en"))
                    return this.propertySelectItems1033;
                else
                    return this.propertySelectItems1040;
            }
        }

        private string defaultValue = "";
        public string DefaultValue
        {
            get { return this.defaultValue; }
        }

        private string groupName1040 = "";
        private string groupName1033 = "";
        public string GroupName
        {
            get
            {
                // Unlike Name, an empty result falls back across variants. With language "en", an
                // empty 1033 group name and a 1040 group name "Axes", the result is "Axes". The
                // result is "" only when both are empty.
                string result = "";
                if (userLanguage.ToLower().Contains("it"))
                    result = this.groupName1040;
                else if (userLanguage.ToLower().Contains("en"))
                    result = this.groupName1033;

                if (result == "")
                    result = this.groupName1040;
                if (result == "")
                    result = this.groupName1033;

                return result;
            }
        }

        private string _value = "";
        public string Value
        {
            get { return this._value; }
            set { this._value = Conversion.DelphiValueToString(value); }
        }

        private string userLanguage = "";
        public string UserLanguage
        {
            get { return this.userLanguage; }
            set { this.userLanguage = Conversion.DelphiValueToString(value); }
        }

        private bool showGroups = false;
        public bool ShowGroups
        {
            get { return this.showGroups; }
            set { this.showGroups = value; }
        }
        //---------------------------------------------
        #endregion
        //---------------------------------------------

        public BIGChartProperty(string UserLanguage, bool ShowGroups, ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["PropertyCode"]))
                this.code = Conversion.SQLToStr(Reader["PropertyCode"].ToString());

            if (!DBNull.Value.Equals(Reader["PropertyName1040"]))
                this.name1040 = Conversion.SQLToStr(Reader["PropertyName1040"].ToString());

            if (!DBNull.Value.Equals(Reader["PropertyName1033"]))
                this.name1033 = Conversion.SQLToStr(Reader["PropertyName1033"].ToString());

            if (!DBNull.Value.Equals(Reader["PropertyDescription1040"]))
                this.description1040 = Conversion.SQLToStr(Reader["PropertyDescription1040"].ToString());

            if (!DBNull.Value.Equals(Reader["PropertyDescription1033"]))
                this.description1033 = Conversion.SQLToStr(Reader["PropertyDescription1033"].ToString());

            // Kind is read before the select columns because it decides whether they are parsed at
            // all.
            if (!DBNull.Value.Equals(Reader["PropertyKind"]))
                this.kind = (Enum.GUIPropertyKind)Convert.ToInt32(Reader["PropertyKind"]);

            if (!DBNull.Value.Equals(Reader["GroupName1040"]))
                this.groupName1040 = Conversion.SQLToStr(Reader["GroupName1040"].ToString());

            if (!DBNull.Value.Equals(Reader["GroupName1033"]))
                this.groupName1033 = Conversion.SQLToStr(Reader["GroupName1033"].ToString());

            if (!DBNull.Value.Equals(Reader["IDGroup"]))
                this.idGroup = Convert.ToInt32(Reader["IDGroup"]);

            if (!DBNull.Value.Equals(Reader["PropertyDefaultValue"]))
                this.defaultValue = Conversion.SQLToStr(Reader["PropertyDefaultValue"].ToString());

            // The value is stored as read; CDATA markers are stripped only when a later row
            // updates it through the owner's SetPropertyValue.
            if (!DBNull.Value.Equals(Reader["PropertyValue"]))
                this._value = Conversion.SQLToStr(Reader["PropertyValue"].ToString());

            // Option text is split on ';' with empty entries dropped, then each entry is split on
            // ':' with both parts trimmed, so "1: Low;2: High;" gives ("1","Low") and
            // ("2","High"). Every entry must contain a colon, and text after a second colon is
            // dropped.
            if (kind == Enum.GUIPropertyKind.SelectItem)
            {
                if (!DBNull.Value.Equals(Reader["PropertySelect1040"]))
                {
                    propertySelectItems1040 = new List<BIGGUIPropertySelectItem>();
                    string[] propertySelectItems = Conversion.SQLToStr(Reader["PropertySelect1040"].ToString()).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i <= propertySelectItems.GetUpperBound(0); i++)
                        propertySelectItems1040.Add(new BIGGUIPropertySelectItem(propertySelectItems[i].Split(new char[] { ':' })[0].Trim(), propertySelectItems[i].Split(new char[] { ':' })[1].Trim()));
                }

                if (!DBNull.Value.Equals(Reader["PropertySelect1033"]))
                {
                    propertySelectItems1033 = new List<BIGGUIPropertySelectItem>();
                    string[] propertySelectItems = Conversion.SQLToStr(Reader["PropertySelect1033"].ToString()).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i <= propertySelectItems.GetUpperBound(0); i++)
                        propertySelectItems1033.Add(new BIGGUIPropertySelectItem(propertySelectItems[i].Split(new char[] { ':' })[0].Trim(), propertySelectItems[i].Split(new char[] { ':' })[1].Trim()));
                }
            }

            // The language is stored as passed, without the conversion the UserLanguage setter
            // applies, and the localized getters call ToLower on it.
            this.userLanguage = UserLanguage;
            this.showGroups = ShowGroups;
        }
    }
}

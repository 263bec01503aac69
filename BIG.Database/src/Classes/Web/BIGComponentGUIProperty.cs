/*
 * Builds one localized GUI property from the current row of a SqlDataReader and exposes it to COM
 * clients. The constructor copies the columns every row carries into Italian (1040) and English
 * (1033) field pairs, then reads extra columns that depend on the property kind: select options,
 * an image reference, or a scenario, supervision or chart name. Name, Description, GroupName and
 * the select-list getters choose between the pairs on each call by checking the user language
 * string. CompareTo orders properties by name, or by group then name when the ShowGroups flag is
 * set.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Collections.Generic;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;
using Enum = BIG.Static.Enum;


namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach these
    /// members only through the implemented interfaces, chiefly IBIGComponentGUIProperty.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGComponentGUIProperty : IBIGComponentGUIProperty, IComparable
    {
        private int idCustomIterfaceComponentProperty;
        private int idComponentProperty;
        private int idGroup;
        private string code = "";
        private string name1040 = "";
        private string name1033 = "";
        private string description1040 = "";
        private string description1033 = "";
        /// <summary>
        /// If the PropertyKind column is null, the kind stays IgkString, so the row is handled as a
        /// string property and none of the kind-specific columns are read.
        /// </summary>
        private Enum.GUIPropertyKind kind = Enum.GUIPropertyKind.IgkString;
        private string defaultValue = "";
        private string groupName1040 = "";
        private string groupName1033 = "";
        /// <summary>
        /// For image properties the constructor overwrites this with the image ID as text, so it
        /// does not keep the PropertyValue column for that kind.
        /// </summary>
        private string _value = "";
        private string base64Image = "";
        private string objectName = "";
        /// <summary>
        /// Both lists stay null unless the kind is IgkSelect and the matching column is non-null;
        /// PropertySelectItemsCount turns null into 0 and PropertySelectItemByIndex turns it into a
        /// null item.
        /// </summary>
        private List<BIGGUIPropertySelectItem> propertySelectItems1040 = null;
        private List<BIGGUIPropertySelectItem> propertySelectItems1033 = null;
        /// <summary>
        /// Every localized getter calls ToLower on this string, so it must not be null: a value
        /// containing "it" selects the 1040 fields, otherwise one containing "en" selects the 1033
        /// fields, and anything else falls back to 1040.
        /// </summary>
        private string userLanguage = "";
        private bool showGroups = false;
        private int idImage;
        private string formatImage = "";

        /// <summary>
        /// With showGroups set, the comparison is on GroupName and falls back to Name only when the
        /// groups compare equal; otherwise it is on Name alone. Both use culture-sensitive string
        /// comparison. Only this instance's showGroups is read, never the other object's.
        /// </summary>
        public int CompareTo(object obj)
        {
            BIGComponentGUIProperty a = obj as BIGComponentGUIProperty;
            if (a != null)
            {
                if (this.showGroups)
                {
                    int c = this.GroupName.CompareTo(a.GroupName);
                    if (c == 0)
                    {
                        c = this.Name.CompareTo(a.Name);
                    }
                    return c;
                }
                else
                {
                    return this.Name.CompareTo(a.Name);
                }
            }
            else
            {
                // A null argument also lands here, because the as-cast yields null for it.
                throw new ArgumentException("Object is not a BIGComponentGUIProperty");
            }
        }
        /// <summary>
        /// The reader must already be positioned on a row. The base columns are read for every row,
        /// so each must exist in the result set, because the SqlDataReader name indexer throws
        /// IndexOutOfRangeException for an unknown column. Kind-specific columns are read only when
        /// the kind matches. The UserLanguage argument must be non-null for the localized getters
        /// to work.
        /// </summary>
        public BIGComponentGUIProperty(string UserLanguage, bool ShowGroups, ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID_ComponentProperty"])) this.idComponentProperty = Convert.ToInt32(Reader["ID_ComponentProperty"]);
            if (!DBNull.Value.Equals(Reader["ID_CustomInterfaceComponentProperty"])) this.idCustomIterfaceComponentProperty = Convert.ToInt32(Reader["ID_CustomInterfaceComponentProperty"]);
            if (!DBNull.Value.Equals(Reader["PropertyCode"])) this.code = Conversion.SQLToStr(Reader["PropertyCode"].ToString());
            if (!DBNull.Value.Equals(Reader["PropertyName1040"])) this.name1040 = Conversion.SQLToStr(Reader["PropertyName1040"].ToString());
            if (!DBNull.Value.Equals(Reader["PropertyName1033"])) this.name1033 = Conversion.SQLToStr(Reader["PropertyName1033"].ToString());
            if (!DBNull.Value.Equals(Reader["PropertyDescription1040"])) this.description1040 = Conversion.SQLToStr(Reader["PropertyDescription1040"].ToString());
            if (!DBNull.Value.Equals(Reader["PropertyDescription1033"])) this.description1033 = Conversion.SQLToStr(Reader["PropertyDescription1033"].ToString());
            // The integer is cast without a range check, so a number matching no enum member is
            // still stored and simply takes none of the branches below.
            if (!DBNull.Value.Equals(Reader["PropertyKind"])) this.kind = (Enum.GUIPropertyKind)(Convert.ToInt32(Reader["PropertyKind"]));
            if (!DBNull.Value.Equals(Reader["GroupName1040"])) this.groupName1040 = Conversion.SQLToStr(Reader["GroupName1040"].ToString());
            if (!DBNull.Value.Equals(Reader["GroupName1033"])) this.groupName1033 = Conversion.SQLToStr(Reader["GroupName1033"].ToString());
            if (!DBNull.Value.Equals(Reader["IDGroup"])) this.idGroup = Convert.ToInt32(Reader["IDGroup"]);
            if (!DBNull.Value.Equals(Reader["PropertyDefaultValue"])) this.defaultValue = Conversion.SQLToStr(Reader["PropertyDefaultValue"].ToString());
            if (!DBNull.Value.Equals(Reader["PropertyValue"])) this._value = Conversion.SQLToStr(Reader["PropertyValue"].ToString());

            // This block runs after PropertyValue has been read, which lets the image branch
            // replace _value.
            if (kind == Enum.GUIPropertyKind.IgkSelect)
            {
                if (!DBNull.Value.Equals(Reader["PropertySelect1040"]))
                {
                    propertySelectItems1040 = new List<BIG.Database.Classes.Web.BIGGUIPropertySelectItem>();
                    // The column holds entries separated by ';', and each entry splits at ':' into
                    // the text before and after the first colon, both trimmed. For example "1:Red;
                    // 2:Blue;" gives ("1","Red") and ("2","Blue"), because the trailing empty
                    // entry is removed. Text after a second colon is dropped, and an entry with no
                    // colon makes index [1] throw IndexOutOfRangeException.
                    string[] PropertySelect1040Split = Conversion.SQLToStr(Reader["PropertySelect1040"].ToString()).Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // GetUpperBound(0) is Length - 1, so the inclusive bound visits every entry
                    // exactly once.
                    for (int i = 0; i <= PropertySelect1040Split.GetUpperBound(0); i++)
                    {
                        propertySelectItems1040.Add(new BIGGUIPropertySelectItem(PropertySelect1040Split[i].Split(new char[1] { ':' })[0].Trim(), PropertySelect1040Split[i].Split(new char[1] { ':' })[1].Trim()));
                    }
                }
                // The English list is parsed on its own, so its length and order need not match
                // the Italian one.
                if (!DBNull.Value.Equals(Reader["PropertySelect1033"]))
                {
                    propertySelectItems1033 = new List<BIG.Database.Classes.Web.BIGGUIPropertySelectItem>();
                    string[] PropertySelect1033Split = Conversion.SQLToStr(Reader["PropertySelect1033"].ToString()).Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i <= PropertySelect1033Split.GetUpperBound(0); i++)
                    {
                        propertySelectItems1033.Add(new BIGGUIPropertySelectItem(PropertySelect1033Split[i].Split(new char[1] { ':' })[0].Trim(), PropertySelect1033Split[i].Split(new char[1] { ':' })[1].Trim()));
                    }
                }

            }
            else if (kind == Enum.GUIPropertyKind.IgkImage)
            {
                // The image ID becomes the property value, so ID_Image 42 yields "42". A null ID
                // yields "" even if PropertyValue held something.
                if (!DBNull.Value.Equals(Reader["ID_Image"]))
                {
                    idImage = Convert.ToInt32(Reader["ID_Image"]);
                    _value = idImage.ToString();

                }
                else
                {
                    _value = "";
                }

                // FORMAT is stored through a plain ToString, without the SQLToStr conversion used
                // for the other text columns.
                if (!DBNull.Value.Equals(Reader["FORMAT"]))
                {
                    this.formatImage = Reader["FORMAT"].ToString();

                }
            }
            else if (kind == Enum.GUIPropertyKind.IgkScenario)
            {
                // Scenario, supervision and chart properties each fill objectName from their own
                // column, and every other kind leaves it empty.
                if (!DBNull.Value.Equals(Reader["ScenarioName"])) objectName = Conversion.SQLToStr(Reader["ScenarioName"].ToString());
            }
            else if (kind == Enum.GUIPropertyKind.IgkSupervision)
            {
                if (!DBNull.Value.Equals(Reader["SupervisionName"])) objectName = Conversion.SQLToStr(Reader["SupervisionName"].ToString());
            }
            else if (kind == Enum.GUIPropertyKind.IgkChart)
            {
                if (!DBNull.Value.Equals(Reader["ChartName"])) objectName = Conversion.SQLToStr(Reader["ChartName"].ToString());
            }
            // These two are assigned last. That is harmless because nothing earlier in the
            // constructor reads them.
            this.userLanguage = UserLanguage;
            this.showGroups = ShowGroups;
        }
        public int IDCustomIterfaceComponentProperty { get { return idCustomIterfaceComponentProperty; } }
        public int IDComponentProperty { get { return idComponentProperty; } }
        public int IDGroup { get { return idGroup; } }
        public string Code { get { return code; } }
        public int IDImage { get { return idImage; } set { idImage = value; } }
        public string FormatImage { get { return formatImage; } set { formatImage = value; } }
        /// <summary>
        /// Examples: "it-IT" returns name1040, "en-GB" returns name1033, "fr-FR" falls back to
        /// name1040. The "it" test comes first, so a string containing both "it" and "en" picks the
        /// Italian name.
        /// </summary>
        public string Name
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    return this.name1040;
                }
                else
                {
                    if (userLanguage.ToLower().Contains("en"))
                    {
                        return this.name1033;
                    }
                    else
                    {
                        return this.name1040;
                    }
                }
            }
        }
        public string Description
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    return this.description1040;
                }
                else
                {
                    if (userLanguage.ToLower().Contains("en"))
                    {
                        return this.description1033;
                    }
                    else
                    {
                        return this.description1040;
                    }
                }
            }
        }
        public Enum.GUIPropertyKind Kind { get { return kind; } }
        /// <summary>
        /// Returns the stored list instance itself, which may be null. Changes a caller makes to
        /// the list therefore change this object.
        /// </summary>
        public List<BIGGUIPropertySelectItem> PropertySelectItems
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    return propertySelectItems1040;
                }
                else
                {
                    if (userLanguage.ToLower().Contains("en"))
                    {
                        return propertySelectItems1033;
                    }
                    else
                    {
                        return propertySelectItems1040;
                    }
                }

            }
        }
        /// <summary>
        /// Follows the same language choice as PropertySelectItems, but reports 0 instead of
        /// failing when the chosen list is null.
        /// </summary>
        public int PropertySelectItemsCount
        {
            get
            {
                if (userLanguage.ToLower().Contains("it"))
                {
                    if (propertySelectItems1040 != null)
                    {
                        return propertySelectItems1040.Count();
                    }
                    else { return 0; }
                }
                else
                {
                    if (userLanguage.ToLower().Contains("en"))
                    {
                        if (propertySelectItems1033 != null)
                        {
                            return propertySelectItems1033.Count();
                        }
                        else { return 0; }

                    }
                    else
                    {
                        if (propertySelectItems1040 != null)
                        {
                            return propertySelectItems1040.Count();
                        }
                        else { return 0; }
                    }
                }

            }
        }
        /// <summary>
        /// Returns null when the chosen list is null or Index is at or past its Count. A negative
        /// Index is not checked here, so the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public BIGGUIPropertySelectItem PropertySelectItemByIndex(int Index)
        {
            if (userLanguage.ToLower().Contains("it"))
            {
                if (this.propertySelectItems1040 != null && Index < this.propertySelectItems1040.Count)
                {
                    return this.propertySelectItems1040[Index];
                }
                else { return null; }
            }
            else
            {
                if (userLanguage.ToLower().Contains("en"))
                {
                    if (this.propertySelectItems1033 != null && Index < this.propertySelectItems1033.Count)
                    {
                        return this.propertySelectItems1033[Index];
                    }
                    else { return null; }
                }
                else
                {
                    if (this.propertySelectItems1040 != null && Index < this.propertySelectItems1040.Count)
                    {
                        return this.propertySelectItems1040[Index];
                    }
                    else { return null; }
                }
            }
        }
        public string DefaultValue { get { return defaultValue; } }
        /// <summary>
        /// The localized name is tried first, then the Italian one, then the English one. For
        /// example, with language "en", an empty groupName1033 and groupName1040 "Layout", the
        /// result is "Layout". An unrecognized language starts with Group at "" and so goes
        /// straight to the fallbacks.
        /// </summary>
        public string GroupName
        {
            get
            {
                string Group = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    Group = this.groupName1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    Group = this.groupName1033;
                }
                if (Group == "") Group = this.groupName1040;
                if (Group == "") Group = this.groupName1033;
                return Group;
            }
        }
        /// <summary>
        /// Values assigned from outside pass through Conversion.DelphiValueToString, while the
        /// constructor stores reader values through SQLToStr only.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = Conversion.DelphiValueToString(value); }
        }
        public string Base64Image
        {
            get { return base64Image; }
            set { base64Image = Conversion.DelphiValueToString(value); }
        }
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = Conversion.DelphiValueToString(value); }
        }
        /// <summary>
        /// Changing this after construction switches every localized getter at once. When groups
        /// are shown, it also changes the sort keys CompareTo uses.
        /// </summary>
        public string UserLanguage
        {
            get { return userLanguage; }
            set { userLanguage = Conversion.DelphiValueToString(value); }
        }
        /// <summary>
        /// CompareTo reads this flag to decide whether the group name is the primary sort key.
        /// </summary>
        public bool ShowGroups
        {
            get { return showGroups; }
            set { showGroups = value; }
        }
    }
}

/*
 * Declares what a stored property value of a custom-interface component must expose: the shared
 * ID, edit-user, connection-string and delete-flag members with save and delete calls, links to
 * component, property and group, and read-only descriptive data such as Kind, Name, DefaultValue
 * and GroupName. Select items are reached by count plus index, from 0 to PropertySelectItemsCount
 * minus one.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGComponentGUIPropertyDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        /// <summary>
        /// Reports success as a bool and passes any failure text back through ExceptionMessage; the
        /// overload below gives only the bool.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        int IdCustominterfaceComponent { get; set; }

        int IdComponentProperty { get; set; }

        string Value { get; set; }

        int IdGroup { get; set; }

        GUIPropertyKind Kind { get; }
        string Code { get; set; }
        string Name { get; }
        string Description { get; }
        string UserLanguage { get; set; }
        string DefaultValue { get; }
        int PropertySelectItemsCount { get; }

        BIGGUIPropertySelectItem PropertySelectItemByIndex(int Index);
        string GroupName { get;  }
        bool ShowGroups { get; set; }

        string ObjectName { get; set; }
        int IDImage { get; set; }
        string FormatImage { get; set; }

        CustomInterfaceOperation Operation { get; set; }
    }
}

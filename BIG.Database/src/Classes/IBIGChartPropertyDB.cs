/*
 * Interface for one property value of a chart, tied to it by ID_Chart. The definition fields
 * (group, code, name, description, kind, default value and group name) are read-only, while the
 * value, the user language and the group display flag can be set.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGChartPropertyDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IDGroup { get; }
        string Code { get; }
        string Name { get; }
        string Description { get; }
        GUIPropertyKind Kind { get; }

        string DefaultValue { get; }

        string GroupName { get; }

        int ID_Chart { get; set; }
        /// <summary>
        /// Value is a string whatever the GUIPropertyKind is, so typed properties are held as text
        /// and must be converted by the caller.
        /// </summary>
        string Value { get; set; }

        string UserLanguage { get; set; }
        bool ShowGroups { get; set; }
    }
}

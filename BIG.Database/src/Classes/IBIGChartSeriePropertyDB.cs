/*
 * Same shape as the chart property interface but bound to a series through ID_ChartSerie. It has
 * read-only definition fields (group, code, name, description, kind, default, group name), a
 * settable string Value, a user language and a group display flag, plus the common persistence
 * members.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGChartSeriePropertyDB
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

        int ID_ChartSerie { get; set; }
        string Value { get; set; }

        string UserLanguage { get; set; }

        bool ShowGroups { get; set; }
    }
}

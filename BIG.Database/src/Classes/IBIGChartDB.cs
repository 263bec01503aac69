/*
 * Interface for a chart record with a name and description, placed in a folder by ID_Folder and
 * tied to an environment ID. It is typed by a plain int Kind rather than an enum and carries the
 * common persistence members.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGChartDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        string Name { get; set; }
        string Description { get; set; }

        int ID_Folder { get; set; }

        int IDEnvironment { get; set; }

        int Kind { get; set; }


    }
}

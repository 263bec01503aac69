/*
 * Interface for a chart folder that nests under ParentFolder and lists its child folders by index
 * together with FolderChildCount. It also has a settable DataProcessCount and the common
 * persistence members.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGChartFolderDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        string Name { get; set; }

        int ParentFolder { get; set; }

        int DataProcessCount { get; set; }

        /// <summary>
        /// FolderChildCount has only a getter, while DataProcessCount can be set from outside.
        /// </summary>
        int FolderChildCount { get;  }
        BIGChartFolderDB FolderChild(int Index);

    }
}

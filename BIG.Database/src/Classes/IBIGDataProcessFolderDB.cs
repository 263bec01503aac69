/*
 * Declares a stored data-process folder with a parent folder ID, a settable data process count, a
 * kind and child folders reached by index.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGDataProcessFolderDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);

        #endregion

        string Name { get; set; }

        int ParentFolder { get; set; }

        int DataProcessCount { get; set; }

        /// <summary>
        /// FolderChildCount is read-only and is the count that goes with FolderChild(Index).
        /// </summary>
        int FolderChildCount { get; }

        DataProcessKind Kind { get; set; }

        BIGDataProcessFolderDB FolderChild(int Index);
    }
}

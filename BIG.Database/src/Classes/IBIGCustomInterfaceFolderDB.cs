/*
 * Declares a stored folder of custom interfaces that points to its parent through ParentFolder and
 * lists child folders by index, next to the shared save and delete members.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGCustomInterfaceFolderDB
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

        /// <summary>
        /// CustomInterfaceCount can be set, while FolderChildCount is read-only and goes with
        /// FolderChild(Index).
        /// </summary>
        int CustomInterfaceCount { get; set; }

        int FolderChildCount { get; }

        BIGCustomInterfaceFolderDB FolderChild(int Index);
        
    }
}

/*
 * Interface for a category record that has only a name and a description. It also has the shared
 * member set: an integer ID, the editing user's name, a connection string, a ToDelete flag, and
 * SaveChanges and Delete calls that each take the current editing user.
 */
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGAddressFunctionCategoryDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        string Name { get; set; }
        string Description { get; set; }
    }
}

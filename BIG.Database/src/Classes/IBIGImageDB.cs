/*
 * Declares only the members shared by the record contracts in this namespace: an int key,
 * edit-user and connection-string fields, a ToDelete flag, and bool-returning save and delete
 * methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGImageDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
    }
}

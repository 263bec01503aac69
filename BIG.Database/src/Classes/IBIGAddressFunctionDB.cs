/*
 * Interface for a function record with a name, description, code, column number and an integer
 * IdCategory. It also has the common ID, editor name, connection string, delete flag and the save
 * and delete members.
 */
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGAddressFunctionDB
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
        string Code { get; set; }
        int IdCategory { get; set; }
        int Column { get; set; }
    }
}

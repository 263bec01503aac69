/*
 * Describes a saveable, deletable record that links an address, both by its integer key and as a
 * loaded BIGAddressDB object, to a size, a data format, an instance GUID, a parent tree node and a
 * notification flag.
 */
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public interface IBIGADSAdressesDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int Size { get; set; }
        string Hileveldataformat { get; set; }
        string Instanceguid { get; set; }
        int IdAddress { get; set; }
        BIGAddressDB Address { get; set; }
        int IDParentTreeNode { get; set; }
        bool RegisteredToNotify { get; set; }
    }
}

/*
 * Interface for a stored record that links an IDDevice to an IDAddress, with a description, an
 * address instance GUID, a property number and a send flag. It also has the editing and
 * persistence members that the other DB interfaces here share.
 */
using System.Data.SqlClient;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGAddressDeviceDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        /// <summary>
        /// This overload has the same shape as the one-argument save, but it also returns a string
        /// to the caller through the out parameter, next to the bool result.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        int IDDevice { get; set; }
        int IDAddress { get; set; }
        string DeviceDescription { get; set; }
        string InstanceGUID_Address { get; set; }
        int PropertyIdentification { get; set; }
        bool SendFlag { get; set; }
    }
}

/*
 * Declares a link between a MAC group and a time slot as two int keys, IDGroup and IDTimeSlot,
 * with a ToDelete flag and save and delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGMACGroupTimeSlotDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        /// <summary>
        /// Both keys are bare ints with no navigation members.
        /// </summary>
        int IDGroup { get; set; }

        int IDTimeSlot { get; set; }
    }
}

/*
 * Declares an import record with the shared record members (key, edit user, connection string,
 * ToDelete flag, save and delete) plus a single settable ImportName string.
 */
namespace BIG.Database.Classes
{
    public interface IBIGImportCardsDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
        #region Properties

        string ImportName { get; set; }

        #endregion
    }
}

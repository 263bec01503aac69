/*
 * Declares a logic group record with a settable Name and Description, plus a ToDelete flag and
 * bool-returning save and delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicGroupDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        string Name { get; set; }

        string Description { get; set; }

        #endregion
    }
}

/*
 * Declares a stored custom logic entry: an int kind, a name, a config string and Active, Updated
 * and Deleted flags on top of the shared members.
 */
namespace BIG.Database.Classes
{
    public interface IBIGCustomLogicDB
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

        int Kind { get; set; }

        string Name { get; set; }

        string Config { get; set; }

        bool Active { get; set; }

        bool Updated { get; set; }

        /// <summary>
        /// Deleted is declared separately from ToDelete, so the two flags can hold different
        /// values.
        /// </summary>
        bool Deleted { get; set; }
    }
}

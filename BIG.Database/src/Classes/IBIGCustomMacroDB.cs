/*
 * Declares a stored custom macro that wraps a base macro and sets its own name and description for
 * it.
 */
namespace BIG.Database.Classes
{
    public interface IBIGCustomMacroDB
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

        /// <summary>
        /// Base is typed as the IBIGMacroDB interface, so any implementer of it can be assigned.
        /// </summary>
        IBIGMacroDB Base { get; set; }

        string CustomName { get; set; }

        string CustomDescription { get; set; }

    }
}

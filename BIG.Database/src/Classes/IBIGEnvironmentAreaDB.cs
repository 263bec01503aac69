/*
 * Declares the contract for a link between an area and an environment, identified by two int keys.
 * It has a ToDelete flag, bool-returning save and delete methods, and three settable description
 * strings.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEnvironmentAreaDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        int IDArea { get; set; }

        int IDEnvironment { get; set; }

        #endregion

        #region External Properties

        /// <summary>
        /// The three description strings here are plain settable strings, not references to area or
        /// environment objects.
        /// </summary>
        string AreaDescription { get; set; }

        string EnvironmentDescription { get; set; }

        string EnvironmentRoom { get; set; }

        #endregion
    }
}

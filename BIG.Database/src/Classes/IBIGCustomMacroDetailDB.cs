/*
 * Declares one stored detail of a custom macro, joining a custom macro ID to a macro detail ID
 * with its own name and value.
 */
namespace BIG.Database.Classes
{
    public interface IBIGCustomMacroDetailDB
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

        int ID_CustomMacro { get; set; }

        int ID_MacroDetail { get; set; }

        string CustomName { get; set; }

        /// <summary>
        /// Value is a string, so values of any type are held as text.
        /// </summary>
        string Value { get; set; }
    }
}

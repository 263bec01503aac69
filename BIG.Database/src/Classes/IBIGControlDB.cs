/*
 * Declares a stored control that belongs to a control group through IdControlGroup and carries a
 * name, description, StateControl state, state address strings, on and off command strings, a
 * priority and a username, plus the shared save and delete members.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGControlDB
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

        int IdControlGroup { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        StateControl State { get; set; }

        string InstanceGUIDStateAddress { get; set; }
        string StateAddress { get; set; }
        string OnCommand { get; set; }

        string OffCommand { get; set; }

        /// <summary>
        /// Priority is a plain int; the interface sets no range on it.
        /// </summary>
        int Priority { get; set; }

        string Username { get; set; }

    }
}

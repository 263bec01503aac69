/*
 * Declares a stored action for a device: an enable flag, the card type, card direction and access
 * result it is tied to, and the commands and scenario it triggers.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGDevicesActionsDB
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

        int IdDevice { get; set; }

        bool Enabled { get; set; }
        CardType CardType { get; set; }
        /// <summary>
        /// CardDirection uses the same enum type as AccessResult.
        /// </summary>
        MelvetoWCS_AccessControlResult CardDirection { get; set; }

        MelvetoWCS_AccessControlResult AccessResult { get; set; }

        string TrueCommands { get; set; }

        int IdScenario { get; set; }
    }
}

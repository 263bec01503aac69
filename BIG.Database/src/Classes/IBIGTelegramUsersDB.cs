using System;
using BIG.Database.Classes.Web;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Contract for a stored Telegram user record, with the same ID, ConnectionString, ToDelete,
    /// SaveChanges and Delete members as the other record contracts. Chatid is a long, so copying
    /// it into an int field or column can lose values. CurrentUsernameEdit is the user name passed
    /// to SaveChanges and Delete, and the out overload of SaveChanges hands back an exception
    /// message. Status holds a TelegramUserStatus value, and FirstAccess is a DateTime, not a
    /// string.
    /// </summary>
    public interface IBIGTelegramUsersDB
    {
        #region (de)serialize

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToDelete.
        /// </summary>
        bool ToDelete { get; set; }

        /// <summary>
        /// SaveChanges
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <returns></returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// SaveChanges
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <param name="ExceptionMessage">ExceptionMessage</param>
        /// <returns></returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <returns></returns>
        bool Delete(string CurrentUsernameEdit);

        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the Instanceguid.
        /// </summary>
        string Instanceguid { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Surname.
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// Gets or sets the Chatid.
        /// </summary>
        long Chatid { get; set; }

        /// <summary>
        /// Gets or sets the TelegramName.
        /// </summary>
        string TelegramName { get; set; }

        /// <summary>
        /// Gets or sets the PhoneNumber.
        /// </summary>
        string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the FirstAccess.
        /// </summary>
        DateTime FirstAccess { get; set; }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        TelegramUserStatus Status { get; set; }

        #endregion properties
    }
}

using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IHistoryLogin" />.
    /// </summary>
    public interface IHistoryLogin
    {
        #region (de)serialize
        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="ExceptionMessage">The ExceptionMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }
        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the InstantLogin.
        /// </summary>
        DateTime InstantLogin { get; set; }

        /// <summary>
        /// Gets or sets the InstantLogout.
        /// </summary>
        DateTime InstantLogout { get; set; }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the IDUser.
        /// </summary>
        int IDUser { get; set; }

        /// <summary>
        /// Gets or sets the InstantLoginAsString.
        /// </summary>
        string InstantLoginAsString { get; set; }

        /// <summary>
        /// Gets or sets the InstantLogoutAsString.
        /// </summary>
        string InstantLogoutAsString { get; set; }

        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Surname.
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// Gets or sets the UserLevel_IT.
        /// </summary>
        string UserLevel_IT { get; set; }

        /// <summary>
        /// Gets or sets the UserLevel_DE.
        /// </summary>
        string UserLevel_DE { get; set; }

        /// <summary>
        /// Gets or sets the UserLevel_FR.
        /// </summary>
        string UserLevel_FR { get; set; }

        /// <summary>
        /// Gets or sets the UserLevel_EN.
        /// </summary>
        string UserLevel_EN { get; set; }

        /// <summary>
        /// Gets or sets the UserLevel_ES.
        /// </summary>
        string UserLevel_ES { get; set; }

        /// <summary>
        /// Gets or sets the PCName.
        /// </summary>
        string PCName { get; set; }

        /// <summary>
        /// Gets or sets the OperatingSystem.
        /// </summary>
        string OperatingSystem { get; set; }

        /// <summary>
        /// Gets or sets the BindIP.
        /// </summary>
        string BindIP { get; set; }

        /// <summary>
        /// Gets or sets the BindPort.
        /// </summary>
        int BindPort { get; set; }

        /// <summary>
        /// Gets or sets the Result.
        /// </summary>
        LoginResult Result { get; set; }

        /// <summary>
        /// Gets or sets the Notes.
        /// </summary>
        string Notes { get; set; }

        #endregion properties
    }
}

using BIG.Static.Enum;
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGUserDB" />.
    /// </summary>
    public interface IBIGUserDB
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
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);

        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Gets the SQLUsername.
        /// </summary>
        string SQLUsername { get; }

        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the Surname.
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Telephone1.
        /// </summary>
        string Telephone1 { get; set; }

        /// <summary>
        /// Gets or sets the Telephone2.
        /// </summary>
        string Telephone2 { get; set; }

        /// <summary>
        /// Gets or sets the Email.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets or sets the IDLevelProtection.
        /// </summary>
        int IDLevelProtection { get; set; }

        /// <summary>
        /// Gets or sets the DefaultLanguage.
        /// </summary>
        string DefaultLanguage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Deleted.
        /// </summary>
        bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets the StartValidity.
        /// </summary>
        DateTime StartValidity { get; set; }

        /// <summary>
        /// Gets or sets the EndValidity.
        /// </summary>
        DateTime EndValidity { get; set; }

        /// <summary>
        /// Gets or sets the UserKind.
        /// </summary>
        UserKind UserKind { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Integration.
        /// </summary>
        bool Integration { get; set; }

        /// <summary>
        /// Gets or sets the APICredential.
        /// </summary>
        string APICredential { get; set; }

        /// <summary>
        /// Gets or sets the IDCloudUser.
        /// </summary>
        int IDCloudUser { get; set; }

        #endregion properties

        #region methods

        /// <summary>
        /// The IsFunctionAllowed.
        /// </summary>
        /// <param name="FunctionName">The FunctionName<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool IsFunctionAllowed(string FunctionName);

        /// <summary>
        /// The AddUserIntoGroupID.
        /// </summary>
        /// <param name="IDGroup">The IDGroup<see cref="int"/>.</param>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool AddUserIntoGroupID(int IDGroup, string CurrentUsernameEdit);

        /// <summary>
        /// The RemoveUserFromGroupID.
        /// </summary>
        /// <param name="IDGroup">The IDGroup<see cref="int"/>.</param>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool RemoveUserFromGroupID(int IDGroup, string CurrentUsernameEdit);

        #endregion methods
    }
}

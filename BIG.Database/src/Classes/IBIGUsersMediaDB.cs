namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGUsersMediaDB" />.
    /// </summary>
    public interface IBIGUsersMediaDB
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
        /// Gets or sets the IDUser.
        /// </summary>
        int IDUser { get; set; }

        /// <summary>
        /// Gets or sets the IDMedia.
        /// </summary>
        int IDMedia { get; set; }

        /// <summary>
        /// Gets or sets the Permission.
        /// </summary>
        int Permission { get; set; }

        /// <summary>
        /// Gets or sets the Favourite.
        /// </summary>
        int Favourite { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ReadOnly.
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the User.
        /// </summary>
        IBIGUserDB User { get; set; }

        /// <summary>
        /// Gets or sets the Media.
        /// </summary>
        IBIGMediaDB Media { get; set; }

        #endregion properties
    }
}

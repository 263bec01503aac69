namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGSmartComponentPropertyDB" />.
    /// </summary>
    public interface IBIGSmartComponentPropertyDB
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
        /// Gets or sets the IdCapability.
        /// </summary>
        int IdCapability { get; set; }

        /// <summary>
        /// Gets or sets the IdComponent.
        /// </summary>
        int IdComponent { get; set; }

        /// <summary>
        /// Gets or sets the IdCommandAddress.
        /// </summary>
        int IdCommandAddress { get; set; }

        /// <summary>
        /// Gets or sets the IdStateAddress.
        /// </summary>
        int IdStateAddress { get; set; }

        string Username { get; set; }

        #endregion properties
    }
}

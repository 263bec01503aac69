using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGSmartComponentDB" />.
    /// </summary>
    public interface IBIGSmartComponentDB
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
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the FriendlyName.
        /// </summary>
        string FriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the ComponentType.
        /// </summary>
        SmartComponentType ComponentType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ControlFromAlexa.
        /// </summary>
        bool ControlFromAlexa { get; set; }

        string Username { get; set; }

        #endregion properties
    }
}

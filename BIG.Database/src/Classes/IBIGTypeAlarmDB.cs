namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTypeAlarmDB" />.
    /// </summary>
    public interface IBIGTypeAlarmDB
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
        /// Gets or sets the Description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets or sets the MessageSolution.
        /// </summary>
        string MessageSolution { get; set; }

        /// <summary>
        /// Gets or sets the Priority.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Gets or sets the IDImageOn.
        /// </summary>
        int IDImageOn { get; set; }

        /// <summary>
        /// Gets or sets the IDImageOff.
        /// </summary>
        int IDImageOff { get; set; }

        /// <summary>
        /// Gets or sets the BackColor.
        /// </summary>
        string BackColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDefaultType.
        /// </summary>
        bool IsDefaultType { get; set; }

        /// <summary>
        /// Gets or sets the UserLanguage.
        /// </summary>
        string UserLanguage { get; set; }

        /// <summary>
        /// Gets or sets the AddressesReadInterval.
        /// </summary>
        int AddressesReadInterval { get; set; }

        #endregion properties
    }
}

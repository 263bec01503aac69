namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGWeeklyPlanningActionsDB" />.
    /// </summary>
    public interface IBIGWeeklyPlanningActionsDB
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
        /// Gets or sets the Idweeklyplanning.
        /// </summary>
        int Idweeklyplanning { get; set; }

        /// <summary>
        /// Gets or sets the Day.
        /// </summary>
        int Day { get; set; }

        /// <summary>
        /// Gets or sets the Progressivetime.
        /// </summary>
        int Progressivetime { get; set; }

        /// <summary>
        /// Gets or sets the Commands.
        /// </summary>
        string Commands { get; set; }

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        string Username { get; set; }

        #endregion properties
    }
}

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGWeeklyPlanningCalendars" />.
    /// </summary>
    public interface IBIGWeeklyPlanningCalendars
    {
        #region properties

        /// <summary>
        /// Gets the WeeklyPlanningID.
        /// </summary>
        int WeeklyPlanningID { get; }

        /// <summary>
        /// Gets the CalendarID.
        /// </summary>
        int CalendarID { get; }

        /// <summary>
        /// Gets the CalendarName.
        /// </summary>
        string CalendarName { get; }

        #endregion properties
    }
}

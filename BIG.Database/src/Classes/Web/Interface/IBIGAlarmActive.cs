namespace BIG.Database.Classes.Web.Interface
{
    /// <summary>
    /// Defines the <see cref="IBIGAlarmActive" />.
    /// </summary>
    public interface IBIGAlarmActive
    {
        #region properties

        /// <summary>
        /// Gets the ID.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Gets the IDLogic.
        /// </summary>
        int IDLogic { get; }

        /// <summary>
        /// Gets the Priority.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Gets the FirstTimeStamp.
        /// </summary>
        string FirstTimeStamp { get; }

        /// <summary>
        /// Gets the Description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the EnvironmentDescription.
        /// </summary>
        string EnvironmentDescription { get; }

        /// <summary>
        /// Gets the Base64Image.
        /// </summary>
        string Base64Image { get; }

        /// <summary>
        /// Gets the BackColor.
        /// </summary>
        string BackColor { get; }

        /// <summary>
        /// Gets the Message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the SolutionProposed.
        /// </summary>
        string SolutionProposed { get; }

        /// <summary>
        /// Gets the State.
        /// </summary>
        int State { get; }

        /// <summary>
        /// Gets the SolveLaterTimeStamp.
        /// </summary>
        string SolveLaterTimeStamp { get; }

        /// <summary>
        /// Gets the SolveLaterNotes.
        /// </summary>
        string SolveLaterNotes { get; }

        /// <summary>
        /// Gets the SolveLaterUsername.
        /// </summary>
        string SolveLaterUsername { get; }

        #endregion properties
    }
}

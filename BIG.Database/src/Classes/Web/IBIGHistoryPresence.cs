using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGHistoryPresence" />.
    /// </summary>
    public interface IBIGHistoryPresence
    {
        #region properties

        /// <summary>
        /// Gets the InDay.
        /// </summary>
        string InDay { get; }

        /// <summary>
        /// Gets the InTime.
        /// </summary>
        string InTime { get; }

        /// <summary>
        /// Gets the OutDay.
        /// </summary>
        string OutDay { get; }

        /// <summary>
        /// Gets the OutTime.
        /// </summary>
        string OutTime { get; }

        /// <summary>
        /// Gets the EnvironmentDescription.
        /// </summary>
        string EnvironmentDescription { get; }

        /// <summary>
        /// Gets the RoomNumber.
        /// </summary>
        string RoomNumber { get; }

        /// <summary>
        /// Gets or sets the CardNumber.
        /// </summary>
        string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the CardCode.
        /// </summary>
        string CardCode { get; set; }

        /// <summary>
        /// Gets or sets the CardIdentification.
        /// </summary>
        string CardIdentification { get; set; }

        /// <summary>
        /// Gets or sets the CustomerName.
        /// </summary>
        string CustomerName { get; set; }

        /// <summary>
        /// Gets the DeviceDescription.
        /// </summary>
        string DeviceDescription { get; }

        /// <summary>
        /// Gets the DeviceDescriptionExit.
        /// </summary>
        string DeviceDescriptionExit { get; }

        /// <summary>
        /// Gets the Result.
        /// </summary>
        int Result { get; }

        /// <summary>
        /// Gets the CardType.
        /// </summary>
        int CardType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMyCard.
        /// </summary>
        bool IsMyCard { get; set; }

        /// <summary>
        /// Gets the DurationSeconds.
        /// </summary>
        int DurationSeconds { get; }

        #endregion properties
    }
}

using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGHistoryAccess" />.
    /// </summary>
    public interface IBIGHistoryAccess
    {
        #region properties

        /// <summary>
        /// Gets the Day.
        /// </summary>
        string Day { get; }

        /// <summary>
        /// Gets the Time.
        /// </summary>
        string Time { get; }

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
        /// Gets the CardType.
        /// </summary>
        int CardType { get; }

        /// <summary>
        /// Gets the CardKind.
        /// </summary>
        int CardKind { get; }

        /// <summary>
        /// Gets the CardUID.
        /// </summary>
        string CardUID { get; }

        /// <summary>
        /// Gets or sets the CustomerName.
        /// </summary>
        string CustomerName { get; set; }

        /// <summary>
        /// Gets the TimestampWelbeRiaFormat.
        /// </summary>
        string TimestampWelbeRiaFormat { get; }

        /// <summary>
        /// Gets the DeviceID.
        /// </summary>
        int DeviceID { get; }

        /// <summary>
        /// Gets the DeviceDescription.
        /// </summary>
        string DeviceDescription { get; }

        /// <summary>
        /// Gets the Result.
        /// </summary>
        int Result { get; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMyCard.
        /// </summary>
        bool IsMyCard { get; set; }

        #endregion properties
    }
}

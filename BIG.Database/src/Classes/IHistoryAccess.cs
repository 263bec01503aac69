using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IHistoryAccess" />.
    /// </summary>
    public interface IHistoryAccess
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the Instant.
        /// </summary>
        DateTime Instant { get; set; }

        /// <summary>
        /// Gets or sets the InstantAsString.
        /// </summary>
        string InstantAsString { get; set; }

        /// <summary>
        /// Gets or sets the EnvironmentDescription.
        /// </summary>
        string EnvironmentDescription { get; set; }

        /// <summary>
        /// Gets or sets the RoomNumber.
        /// </summary>
        string RoomNumber { get; set; }

        /// <summary>
        /// Gets or sets the DeviceDescription.
        /// </summary>
        string DeviceDescription { get; set; }

        /// <summary>
        /// Gets or sets the CardNumber.
        /// </summary>
        string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the CardIdentification.
        /// </summary>
        int CardIdentification { get; set; }

        /// <summary>
        /// Gets or sets the CardOwnerName.
        /// </summary>
        string CardOwnerName { get; set; }

        /// <summary>
        /// Gets or sets the OperationResult.
        /// </summary>
        int OperationResult { get; set; }

        #endregion properties
    }
}

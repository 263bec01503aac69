using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IHistoryPresence" />.
    /// </summary>
    public interface IHistoryPresence
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the InstantFrom.
        /// </summary>
        DateTime InstantFrom { get; set; }

        /// <summary>
        /// Gets or sets the InstantTo.
        /// </summary>
        DateTime InstantTo { get; set; }

        /// <summary>
        /// Gets or sets the InstantFromAsString.
        /// </summary>
        string InstantFromAsString { get; set; }

        /// <summary>
        /// Gets or sets the InstantToAsString.
        /// </summary>
        string InstantToAsString { get; set; }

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

        /// <summary>
        /// Gets or sets the IDDevice.
        /// </summary>
        int IDDevice { get; set; }

        /// <summary>
        /// Gets or sets the IDEnvironment.
        /// </summary>
        int IDEnvironment { get; set; }

        #endregion properties
    }
}

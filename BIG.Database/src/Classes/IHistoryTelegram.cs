using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IHistoryTelegram" />.
    /// </summary>
    public interface IHistoryTelegram
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the AddressDescriptionFull.
        /// </summary>
        string AddressDescriptionFull { get; set; }

        /// <summary>
        /// Gets or sets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; set; }

        /// <summary>
        /// Gets or sets the DescriptionGateway.
        /// </summary>
        string DescriptionGateway { get; set; }

        /// <summary>
        /// Gets or sets the UpdateCase.
        /// </summary>
        int UpdateCase { get; set; }

        /// <summary>
        /// Gets or sets the Instant.
        /// </summary>
        DateTime Instant { get; set; }

        /// <summary>
        /// Gets or sets the InstantAsString.
        /// </summary>
        string InstantAsString { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the AddressDescription.
        /// </summary>
        string AddressDescription { get; set; }

        /// <summary>
        /// Gets or sets the SourceAddress.
        /// </summary>
        string SourceAddress { get; set; }

        /// <summary>
        /// Gets or sets the DescriptionSourceAddress.
        /// </summary>
        string DescriptionSourceAddress { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        string State { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ManualInserted.
        /// </summary>
        bool ManualInserted { get; set; }

        #endregion properties
    }
}
